/*
 * Orders file paths by last write time, oldest first, after placing nulls ahead of any non-null
 * path.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace ComparerCollection
{
    public class ComparerFileDateOldestFirst : IComparer<String>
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

            // Each comparison queries the file system for both paths, and no times are cached
            // between calls.
            return File.GetLastWriteTime(strFileX).CompareTo(File.GetLastWriteTime(strFileY));
            }
        }
}
