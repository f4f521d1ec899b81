/*
 * Sorts directory entries so that nulls come first, then every DirectoryInfo before every
 * FileInfo, and entries of the same kind by name. Any other FileSystemInfo subtype throws
 * ComparerCollectionException instead of getting a place in the order. The descending comparer in
 * this namespace reuses this one by swapping its arguments.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UserExceptions;

using ComparerCollection.Exceptions;

namespace ComparerCollection
{
    public class ComparerDirectoryEntryAscending : IComparer<FileSystemInfo>
    {
        public int                  Compare (FileSystemInfo clDirectoryEntryX, FileSystemInfo clDirectoryEntryY)
            {
                //
                //  Check for nulls...
                if  (clDirectoryEntryX == null)
                    {
                    // Two nulls compare equal, and a null X sorts before any non-null Y.
                    if  (clDirectoryEntryY == null)
                        return 0;
                    else
                        return -1;
                    }
                else
                    {
                    if  (clDirectoryEntryY == null)
                        return 1;
                    }

                //
                //  If we've got the same type, then compare names...
                if  (clDirectoryEntryX.GetType() == typeof(DirectoryInfo))
                    {
                    // Y's exact runtime type is checked here, so a Y of neither kind throws even
                    // though X is a directory.
                    if  (clDirectoryEntryY.GetType() == typeof(DirectoryInfo))
                        {
                        // Name holds only the last path component, so entries with the same name
                        // in different folders compare equal. String CompareTo uses the current
                        // culture.
                        return clDirectoryEntryX.Name.CompareTo(clDirectoryEntryY.Name);
                        }
                    else if (clDirectoryEntryY.GetType() == typeof(FileInfo))
                        {
                        // A directory always precedes a file, whatever the names.
                        return -1;
                        }
                    else
                        throw new ComparerCollectionException("Unknown directory entry type.");
                    }
                else if (clDirectoryEntryX.GetType() == typeof(FileInfo))
                    {
                    if (clDirectoryEntryY.GetType() == typeof(DirectoryInfo))
                        {
                        return 1;
                        }
                    else if (clDirectoryEntryY.GetType() == typeof(FileInfo))
                        {
                        return clDirectoryEntryX.Name.CompareTo(clDirectoryEntryY.Name);
                        }
                    else
                        throw new ComparerCollectionException("Unknown directory entry type.");
                    }
                else
                    throw new ComparerCollectionException("Unknown directory entry type.");
                }
            }
}
