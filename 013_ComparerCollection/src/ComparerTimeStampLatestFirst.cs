/*
 * Orders DateTime values latest first by handing the earliest-first comparer its arguments in
 * reverse, creating a new inner comparer on every call.
 */
using System;
using System.Collections.Generic;

namespace ComparerCollection
{
    public class ComparerTimeStampLatestFirst : IComparer<DateTime>
    {
        public int              Compare (DateTime stTimeStampX, DateTime stTimeStampY)
            {
            ComparerTimeStampEarliestFirst      clCompare;
            clCompare = new ComparerTimeStampEarliestFirst();

            return clCompare.Compare(stTimeStampY, stTimeStampX);
            }
        }
}
