/*
 * Orders file paths newest first by calling the oldest-first comparer with the arguments swapped,
 * so nulls end up last.
 */
using System;
using System.Collections.Generic;

namespace ComparerCollection
{
    public class ComparerFileDateNewestFirst : IComparer<String>
    {
        public int                  Compare (String strFileX, String strFileY)
            {
            ComparerFileDateOldestFirst clCompare;
            clCompare = new ComparerFileDateOldestFirst();

            return clCompare.Compare(strFileY, strFileX);
            }
        }
}
