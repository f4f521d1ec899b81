/*
 * Orders DateTime values earliest first through DateTime.CompareTo, which compares ticks and
 * ignores the Kind property.
 */
using System;
using System.Collections.Generic;

namespace ComparerCollection
{
    public class ComparerTimeStampEarliestFirst : IComparer<DateTime>
    {
        public int              Compare (DateTime stTimeStampX, DateTime stTimeStampY)
            {
            return stTimeStampX.CompareTo(stTimeStampY);
            }
        }
}
