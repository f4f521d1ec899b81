using System;
using System.Collections.Generic;
namespace ComparerCollection
{
    /// <summary>
    /// Comparer for file date ascending sort.
    /// </summary>
    public class ComparerFileDateOldestFirst : IComparer<string>
    {
        #region IComparer<string> Members
        /// <summary>
        /// Compares two filenames and returns a value indicating whether one file was written later than the other.
        /// </summary>
        /// <param name="strFileX">Filename to compare</param>
        /// <param name="strFileY">Filename to compare</param>
        /// <returns>Int: X earlier than Y = -1, X and Y written the same time = 0, X later than Y = 1</returns>
        public int Compare(string strFileX, string strFileY)
        {
            // A null path sorts before any real path, and two nulls count as equal, so lists with
            // null entries sort without an exception. The descending comparer swaps the arguments,
            // which moves nulls to the end.
            if (strFileX == null)
            {
                if (strFileY == null)
                    return 0; // Set X equal to Y
                else
                    return -1; // Set X smaller than Y
            }
            else
            {
                // Each comparison reads both write times from the file system again, so sorting n
                // files costs about n log n reads. A file written during the sort can make the
                // order inconsistent. A path that does not exist raises no error here. It gets a
                // fixed early time and sorts before existing files.
                if (strFileY == null)
                    return 1; // Set X greater than Y
                else
                    return System.IO.File.GetLastWriteTime(strFileX).CompareTo(System.IO.File.GetLastWriteTime(strFileY));
            }
        }
        #endregion
    }
    /// <summary>
    /// Comparer for file date descending.
    /// </summary>
    public class ComparerFileDateNewestFirst : IComparer<string>
    {
        #region IComparer<string> Members
        /// <summary>
        /// Compares two filenames and returns a value indicating whether one file was written earlier than the other.
        /// </summary>
        /// <param name="strFileX">Filename to compare</param>
        /// <param name="strFileY">Filename to compare</param>
        /// <returns>Int: X later than Y = -1, X and Y written the same time = 0, X earlier than Y = 1</returns>
        public int Compare(string strFileX, string strFileY)
        {
            // Create instance of ascending comparer
            ComparerFileDateOldestFirst clComparer = new ComparerFileDateOldestFirst();
            // Compare parameter in reverse order
            return clComparer.Compare(strFileY, strFileX);
        }
        #endregion
    }
    /// <summary>
    /// Comparer for file name (full path) in ascending order.
    /// </summary>
    public class ComparerFileNameAscending : IComparer<string>
    {
        #region IComparer<string> Members
        /// <summary>
        /// Compares two filenames and returns a value indicating whether one filename is earlier in the alphabet than the other.
        /// </summary>
        /// <param name="strFileX">Filename to compare</param>
        /// <param name="strFileY">Filename to compare</param>
        /// <returns>Int: X before Y = -1, X and Y equal = 0, X after Y = 1</returns>
        public int Compare(string strFileX, string strFileY)
        {
            if (strFileX == null)
            {
                if (strFileY == null)
                    return 0; // Set X equal to Y
                else
                    return -1; // Set X smaller than Y
            }
            else
            {
                // CompareTo uses the current culture, not ordinal order, so the result can change
                // with the culture setting. Digits are compared character by character, so "log10"
                // sorts before "log2".
                if (strFileY == null)
                    return 1; // Set X greater than Y
                else
                    return strFileX.CompareTo(strFileY);
            }
        }
        #endregion
    }
    /// <summary>
    /// Comparer for filename descending.
    /// </summary>
    public class ComparerFileNameDescending : IComparer<string>
    {
        #region IComparer<string> Members
        /// <summary>
        /// Compares two filenames and returns a value indicating whether one filename is later in the alphabet than the other.
        /// </summary>
        /// <param name="strFileX">Filename to compare</param>
        /// <param name="strFileY">Filename to compare</param>
        /// <returns>Int: X after Y = -1, X and Y equal = 0, X before Y = 1</returns>
        public int Compare(string strFileX, string strFileY)
        {
            // Create instance of ascending comparer
            ComparerFileNameAscending clComparer = new ComparerFileNameAscending();
            // Compare parameter in reverse order
            return clComparer.Compare(strFileY, strFileX);
        }
        #endregion
    }
    /// <summary>
    /// Comparer for directory entry in ascending order (primary sub-directories)
    /// System.IO.DirectoryInfo and System.IO.FileInfo.
    /// </summary>
    public class ComparerDirectoryEntryAscending : IComparer<System.IO.FileSystemInfo>
    {
        #region IComparer<System.IO.FileSystemInfo> Members
        /// <summary>
        /// Compares two directory entries.
        /// </summary>
        /// <param name="clDirectoryEntryX">Directory entry to compare</param>
        /// <param name="clDirectoryEntryY">Directory entry to compare</param>
        /// <returns>Int: X before Y = -1, X and Y equal = 0, X after Y = 1</returns>
        public int Compare(System.IO.FileSystemInfo clDirectoryEntryX, System.IO.FileSystemInfo clDirectoryEntryY)
        {
            if (clDirectoryEntryX == null)
            {
                if (clDirectoryEntryY == null)
                    return 0; // Set X equal to Y
                else
                    return -1; // Set X smaller than Y
            }
            else
            {
                if (clDirectoryEntryY == null)
                    return 1; // Set X greater than Y
                else
                {
                    // Types are matched exactly with GetType, so only DirectoryInfo and FileInfo
                    // are accepted. Any other FileSystemInfo type throws
                    // ComparerCollectionException. Directories always come before files here. The
                    // descending comparer swaps the arguments, which puts files first there.
                    if (clDirectoryEntryX.GetType() == typeof(System.IO.DirectoryInfo)) // Entry of type directory, list first in ascending order
                    {
                        // Only Name is compared, not the full path, so entries with the same name
                        // from different folders compare as equal.
                        if (clDirectoryEntryY.GetType() == typeof(System.IO.DirectoryInfo)) // If Y is also directory, compare filename
                            return clDirectoryEntryX.Name.CompareTo(clDirectoryEntryY.Name);
                        else if (clDirectoryEntryY.GetType() == typeof(System.IO.FileInfo))
                            return -1; // Directory (X) is smaller than file (Y)
                        else
                            throw new ComparerCollection.Exceptions.ComparerCollectionException("Unknown directory entry type.");
                    }
                    else if (clDirectoryEntryX.GetType() == typeof(System.IO.FileInfo))
                    {
                        // Returning 1 here mirrors the -1 returned for the swapped pair. This
                        // keeps the comparer consistent in both directions, as List.Sort and
                        // Array.Sort require.
                        if (clDirectoryEntryY.GetType() == typeof(System.IO.DirectoryInfo)) // Directory y list first
                            return 1; // File (X) is greater then directory (Y)
                        else if (clDirectoryEntryY.GetType() == typeof(System.IO.FileInfo)) // If Y is also file, compare filename
                            return clDirectoryEntryX.Name.CompareTo(clDirectoryEntryY.Name);
                        else
                            throw new ComparerCollection.Exceptions.ComparerCollectionException("Unknown directory entry type.");
                    }
                    else
                        throw new ComparerCollection.Exceptions.ComparerCollectionException("Unknown directory entry type.");
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Comparer for directory entry in descending order (primary sub-directories)
    /// System.IO.DirectoryInfo and System.IO.FileInfo.
    /// </summary>
    public class ComparerDirectoryEntryDescending : IComparer<System.IO.FileSystemInfo>
    {
        #region IComparer<System.IO.FileSystemInfo> Members
        /// <summary>
        /// Compares two directory entries.
        /// </summary>
        /// <param name="clDirectoryEntryX">Directory entry to compare</param>
        /// <param name="clDirectoryEntryY">Directory entry to compare</param>
        /// <returns>Int: X after Y = -1, X and Y equal = 0, X before Y = 1</returns>
        public int Compare(System.IO.FileSystemInfo clDirectoryEntryX, System.IO.FileSystemInfo clDirectoryEntryY)
        {
            // Create instance of ascending comparer
            ComparerDirectoryEntryAscending clComparer = new ComparerDirectoryEntryAscending();
            // Compare parameter in reverse order
            return clComparer.Compare(clDirectoryEntryY, clDirectoryEntryX);
        }
        #endregion
    }
    /// <summary>
    /// Comparer for date time stamp in ascending.
    /// </summary>
    public class ComparerTimeStampEarliestFirst : IComparer<System.DateTime>
    {
        #region IComparer<System.DateTime> Members
        /// <summary>
        /// Compares two time stamps.
        /// </summary>
        /// <param name="stTimeStampX">Time stamp to compare</param>
        /// <param name="stTimeStampY">Time stamp to compare</param>
        /// <returns>Int: X earlier than Y = -1, X and Y equal = 0, X later than Y = 1</returns>
        public int Compare(DateTime stTimeStampX, DateTime stTimeStampY)
        {
            // DateTime.CompareTo compares ticks only and ignores Kind. A UTC stamp and a local
            // stamp with the same clock value therefore compare equal, even though they mean
            // different moments.
            return stTimeStampX.CompareTo(stTimeStampY);
        }
        #endregion
    }
    /// <summary>
    /// Comparer for date time stamp in descending.
    /// </summary>
    public class ComparerTimeStampLatestFirst : IComparer<System.DateTime>
    {
        #region IComparer<System.DateTime> Members
        /// <summary>
        /// Compares two time stamps.
        /// </summary>
        /// <param name="stTimeStampX">Time stamp to compare</param>
        /// <param name="stTimeStampY">Time stamp to compare</param>
        /// <returns>Int: X later than Y = -1, X and Y equal = 0, X earlier than Y = 1</returns>
        public int Compare(DateTime stTimeStampX, DateTime stTimeStampY)
        {
            // Create instance of ascending comparer
            ComparerTimeStampEarliestFirst clComparer = new ComparerTimeStampEarliestFirst();
            // Compare parameter in reverse order
            return clComparer.Compare(stTimeStampY, stTimeStampX);
        }
        #endregion
    }
}
