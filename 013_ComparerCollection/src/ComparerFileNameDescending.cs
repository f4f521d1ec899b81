/*
 * Reverses the ascending file-name comparer by swapping its arguments, so names run from last to
 * first and nulls come last.
 */
using System;
using System.Collections.Generic;

namespace ComparerCollection
{
    public class ComparerFileNameDescending : IComparer<String>
    {
        public int                  Compare (String strFileX, String strFileY)
            {
            ComparerFileNameAscending   clCompare;
            clCompare = new ComparerFileNameAscending();

            return clCompare.Compare(strFileY, strFileX);
            }
        }
}
