/*
 * Orders file path strings with nulls first, then by String.CompareTo, which follows the current
 * culture's rules for case and accents rather than ordinal code values.
 */
using System;
using System.Collections.Generic;

namespace ComparerCollection
{
    public class ComparerFileNameAscending : IComparer<String>
    {
        public int                  Compare (String strFileX, String strFileY)
            {
            //
            //  Check for nulls...
            if  (strFileX == null)
                {
                if  (strFileY == null)
                    return 0;
                else
                    return -1;
                }
            else
                {
                if  (strFileY == null)
                    return 1;
                }

            // The whole string is compared, so the directory part of a path takes part in the
            // order.
            return strFileX.CompareTo(strFileY);
            }
        }
}
