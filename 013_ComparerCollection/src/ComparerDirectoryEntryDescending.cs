/*
 * Reverses the ascending directory-entry comparer by passing it the arguments swapped, so files
 * come before directories and nulls sort last.
 */
using System.IO;
using System.Collections.Generic;

namespace ComparerCollection
{
    public class ComparerDirectoryEntryDescending : IComparer<FileSystemInfo>
    {
        public int                  Compare (FileSystemInfo clDirectoryEntryX, FileSystemInfo clDirectoryEntryY)
            {
            ComparerDirectoryEntryAscending     clCompare;
            clCompare = new ComparerDirectoryEntryAscending();

            return clCompare.Compare(clDirectoryEntryY, clDirectoryEntryX);
            }
        }
}
