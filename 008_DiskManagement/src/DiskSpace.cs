/*
 * Static helpers that read a volume's free and total space, infer its cluster size, count files,
 * and compute both logical and cluster-rounded sizes of files and directory trees. Free and total
 * space come from NativeMemory.GetDiskFreeSpaceExW. The cluster size is not queried directly: it
 * is inferred by writing a temporary 32769-byte file into the given directory and measuring how
 * much free space that file consumed. Allocated size rounds each file's length up to whole
 * clusters and is summed recursively over directory trees. The space check compares that sum for a
 * set of items with the volume's free bytes. Any call that needs a cluster size creates and
 * deletes a file in the target directory, so it needs write access there.
 */
using System;
using System.IO;
using DiskManagement.Exceptions;




namespace DiskManagement
{
    public static class DiskSpace
    {

        #region Disk functions

        /// <summary>
        /// Builds a DiskSpaceInfo for the directory's volume from two sources: one native query for
        /// free and total bytes, then the cluster-size probe, which writes and deletes a file in
        /// this same directory. The free value is read before the probe runs, so the probe's
        /// temporary file is not reflected in it.
        /// </summary>
        public static DiskSpaceInfo clGetDiskSpaceInfo(DirectoryInfo clDiskVolume)
        {
            try
            {
                // check input
                if (!clDiskVolume.Exists)
                {
                    throw new DiskSpaceException("Directory does not exist: " + clDiskVolume.FullName);
                }

                // get disk space info from native memory
                UInt64 qwFreeSpace, qwTotalSpace, qwTotalFreeSpace;
                qwFreeSpace      = 0;
                qwTotalSpace     = 0;
                qwTotalFreeSpace = 0;
                // The first two out slots supply free and total space; the third is filled but not
                // passed on. A false return becomes an exception rather than a DiskSpaceInfo full
                // of zeros.
                if (!NativeMemory.GetDiskFreeSpaceExW(clDiskVolume.FullName, ref qwFreeSpace, ref qwTotalSpace, ref qwTotalFreeSpace))
                {
                    throw new DiskSpaceException("Native memory access failed.");
                }

                return new DiskSpaceInfo(clDiskVolume.FullName,
                    dwGetClusterSize(clDiskVolume),
                    qwFreeSpace, qwTotalSpace);
            }
            catch (Exception clException)
            {
                // Every failure is caught and rewrapped under a generic message, including the
                // DiskSpaceException thrown above for a missing directory, so the specific reason
                // sits in InnerException. The other public methods follow the same pattern, so
                // nested calls produce chains of wrapped exceptions.
                string strMessage = "Getting disk space info failed.";
                throw new DiskSpaceException(strMessage, clException);
            }
        } // func

        /// <summary>
        /// Runs the probe up to three times and stops as soon as it yields a value in the accepted
        /// 512 to 32768 byte range. Only out-of-range readings are retried; an exception from the
        /// probe leaves the loop at once and is wrapped by the catch below.
        /// </summary>
        public static UInt32 dwGetClusterSize(DirectoryInfo clDiskVolume)
        {
            try
            {
                // check input
                if (!clDiskVolume.Exists)
                {
                    throw new DiskSpaceException("Directory does not exist: " + clDiskVolume.FullName);
                }

                // get cluster size
                byte    bTryCount;
                UInt32  dwClusterSize;
                bTryCount      = 0;
                dwClusterSize  = 0;
                do
                {
                    dwClusterSize = dwGetClusterSize(clDiskVolume, true);
                    bTryCount++;
                } while ((!boValidateClusterSize(dwClusterSize)) && (bTryCount < 3));

                // If the third reading is still out of range, the method throws rather than return
                // that reading.
                if (!boValidateClusterSize(dwClusterSize))
                {
                    throw new DiskSpaceException("Cluster size could not be successfully validated within timeout.");
                }

                return dwClusterSize;
            }
            catch (Exception clException)
            {
                string strMessage = "Getting cluster size failed.";
                throw new DiskSpaceException(strMessage, clException);
            }
        } // func

        // generates dummy file to validate cluster size
        private static UInt32 dwGetClusterSize(DirectoryInfo clDiskVolume, bool boIsDummy)
        {
            // Starts as null so that, if Path.Combine fails before a path is set, the finally
            // block's File.Exists check returns false and nothing is deleted.
            string strFilePath = null;
            try
            {
                // The probe file always has the same name in the given directory. A leftover copy
                // is deleted before the first reading so the "before" value does not include space
                // still held by that old file.
                strFilePath = Path.Combine(clDiskVolume.FullName, "ClusterSizeTestFile.dmy");

                // delete previous previous dummy file if it exists
                if (File.Exists(strFilePath))
                {
                    File.Delete(strFilePath);
                }

                // get disk space info from native memory
                UInt64 qwMemoryBefore, qwMemoryAfter, qwDiskFreeSpace, qwDiskUsedSpace;
                qwMemoryBefore  = 0;
                qwMemoryAfter   = 0;
                qwDiskFreeSpace = 0;
                qwDiskUsedSpace = 0;
                // Only the first out value, the free space, is used in the measurement. The other
                // two slots are overwritten by the second call and never read.
                if (!NativeMemory.GetDiskFreeSpaceExW(clDiskVolume.FullName, ref qwMemoryBefore, ref qwDiskUsedSpace, ref qwDiskFreeSpace))
                {
                    throw new DiskSpaceException("Native memory access failed.");
                }

                // create dummy file and measure free space
                using (FileStream clNewFileH = File.Create(strFilePath))
                {
                    byte[] abBuffer = new byte[32769]; // one byte more than the largest valid cluster size, so it is never stored inside the file record
                    // Closing the stream at the end of the using block flushes the written data
                    // and releases the file before free space is read a second time.
                    clNewFileH.Write(abBuffer, 0, abBuffer.Length);
                }
                if (!NativeMemory.GetDiskFreeSpaceExW(clDiskVolume.FullName, ref qwMemoryAfter, ref qwDiskUsedSpace, ref qwDiskFreeSpace))
                {
                    throw new DiskSpaceException("Native memory access failed.");
                }

                // get cluster size
                // 32769 bytes take 32768 bytes plus exactly one more cluster for any valid cluster size
                UInt64 qwConsumed = qwMemoryBefore - qwMemoryAfter;
                // The drop in free space minus the 32768 bytes of full data is the one partial
                // cluster. Example: with 4096-byte clusters the file occupies 9 clusters, or 36864
                // bytes, and 36864 - 32768 = 4096. With 512-byte clusters it occupies 65 clusters,
                // or 33280 bytes, leaving 512. A drop of 32768 or less returns 0, which validation
                // rejects, so another attempt follows.
                return (qwConsumed > 32768) ? (UInt32)(qwConsumed - 32768) : 0;
            }
            finally
            {
                // delete temporary dummy file
                if (File.Exists(strFilePath))
                {
                    // Runs both on success and on any exception, so the probe file is removed
                    // whether or not the measurement worked. An exception raised here replaces any
                    // exception already propagating.
                    File.Delete(strFilePath);
                }
            }
        } // func

        /// <summary>
        /// Accepts 512 to 32768 bytes inclusive. Any other value counts as a failed reading,
        /// including the 0 the probe returns when free space did not drop by more than 32768 bytes.
        /// </summary>
        private static bool boValidateClusterSize(UInt32 dwClusterSize)
        {
            if ((dwClusterSize < 512) || (dwClusterSize > 32768))
            { // cluster size outside the expected range
                return false;
            }

            return true;
        } // func

        #endregion Disk functions

        #region File functions

        /// <summary>
        /// Counts files in the directory and recursively in every subdirectory. Directories
        /// themselves add nothing, so a tree with no files yields 0. A failure deep in the
        /// recursion is rewrapped once at each level on its way out.
        /// </summary>
        public static UInt32 dwGetNumberOfFiles(DirectoryInfo clDirectory)
        {
            try
            {
                // check input
                if (!clDirectory.Exists)
                {
                    throw new DiskSpaceException("Directory does not exist: " + clDirectory.FullName);
                }

                UInt32 dwNumberOfFiles; // number of files and not directories

                dwNumberOfFiles = 0;

                // iterate collection of directory containing files and directories
                FileSystemInfo[] aclItems;
                aclItems = clDirectory.GetFileSystemInfos();
                foreach (FileSystemInfo clItem in aclItems)
                {
                    // Compares exact types. An entry that is neither a DirectoryInfo nor a
                    // FileInfo aborts the whole count through the throw below.
                    if (clItem.GetType() == typeof(DirectoryInfo))
                    {
                        DirectoryInfo clSubDirectory = new DirectoryInfo(clItem.FullName);
                        // Each subdirectory gets a fresh DirectoryInfo, and the recursive call
                        // re-checks that the subdirectory exists before listing it.
                        dwNumberOfFiles += dwGetNumberOfFiles(clSubDirectory); // recursion
                    }
                    else if (clItem.GetType() == typeof(FileInfo))
                    {
                        FileInfo clFile = (FileInfo)clItem;
                        dwNumberOfFiles++; // only count files and not directories
                    }
                    else
                    {
                        throw new DiskSpaceException("Invalid directory entry type.");
                    }
                }

                return dwNumberOfFiles;
            }
            catch (Exception clException)
            {
                string strMessage = "Getting number of files failed.";
                throw new DiskSpaceException(strMessage, clException);
            }
        } // func

        #endregion File functions

        #region Space on disk functions

        /// <summary>
        /// Convenience overload that wraps the single item in a one-element array and discards the
        /// shortfall figure.
        /// </summary>
        public static bool boHasEnoughSpaceOnDisk(FileSystemInfo clItem,
            DirectoryInfo clDiskVolume)
        {
            UInt64 qwMissingSpace;
            FileSystemInfo[] aclItems = new FileSystemInfo[] { clItem };
            return boHasEnoughSpaceOnDisk(aclItems, clDiskVolume, out qwMissingSpace);
        } // func

        /// <summary>
        /// Checks several items together and discards how many bytes are missing.
        /// </summary>
        public static bool boHasEnoughSpaceOnDisk(FileSystemInfo[] aclItems,
            DirectoryInfo clDiskVolume)
        {
            UInt64 qwMissingSpace;
            return boHasEnoughSpaceOnDisk(aclItems, clDiskVolume, out qwMissingSpace);
        } // func

        /// <summary>
        /// Single-item form that still reports the shortfall through qwMissingSpace.
        /// </summary>
        public static bool boHasEnoughSpaceOnDisk(FileSystemInfo clItem,
            DirectoryInfo clDiskVolume,
            out UInt64 qwMissingSpace) // in bytes
        {
            FileSystemInfo[] aclItems = new FileSystemInfo[] { clItem };
            return boHasEnoughSpaceOnDisk(aclItems, clDiskVolume, out qwMissingSpace);
        } // func

        /// <summary>
        /// Decides whether all items together fit into the volume's free space. It sums each item's
        /// allocated size, rounded to the cluster size measured on clDiskVolume, and compares the
        /// sum with the free bytes. That one cluster size is applied to every item, wherever the
        /// item is stored. An empty array requires 0 bytes and therefore always fits.
        /// </summary>
        public static bool boHasEnoughSpaceOnDisk(FileSystemInfo[] aclItems,
            DirectoryInfo clDiskVolume,
            out UInt64 qwMissingSpace) // in bytes
        {
            try
            {
                // check input
                if (!clDiskVolume.Exists)
                {
                    throw new DiskSpaceException("Directory does not exist: " + clDiskVolume.FullName);
                }

                // get disk space info
                DiskSpaceInfo clDiskSpaceInfo;
                // This call also runs the cluster-size probe, so a temporary file is written to
                // clDiskVolume before any item is measured.
                clDiskSpaceInfo = clGetDiskSpaceInfo(clDiskVolume);

                // check whether items fit to free space
                UInt32 dwClusterSizeInBytes;
                UInt64 qwDiskFreeSpaceInBytes;
                UInt64 qwSizeOnDiskInBytesRequired;
                dwClusterSizeInBytes           = clDiskSpaceInfo.dwGetClusterSizeInBytes();
                qwDiskFreeSpaceInBytes         = clDiskSpaceInfo.qwGetFreeSpaceInBytes();
                qwSizeOnDiskInBytesRequired    = 0;

                // iterate items
                foreach (FileSystemInfo clItem in aclItems)
                {
                    // Existence is checked here because the private sizing overload used next
                    // performs no check of its own.
                    if (!clItem.Exists)
                    {
                        throw new DiskSpaceException("Item does not exist: " + clItem.FullName);
                    }

                    // A directory contributes the rounded sizes of all files beneath it,
                    // accumulated in a UInt64.
                    qwSizeOnDiskInBytesRequired += qwGetSizeOnDiskItem(clItem, dwClusterSizeInBytes);
                }

                // Equal values count as fitting. Example: 10000 free bytes against 12288 required
                // returns false with qwMissingSpace = 2288; against 10000 required it returns true
                // with 0.
                if (qwDiskFreeSpaceInBytes >= qwSizeOnDiskInBytesRequired) // free space fits required space
                {
                    qwMissingSpace = 0;
                    
                    return true; // has enough space
                }
                else
                {
                    qwMissingSpace = qwSizeOnDiskInBytesRequired - qwDiskFreeSpaceInBytes;
                    
                    return false; // does not have enough space
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Checking space on disk requirement failed.";
                throw new DiskSpaceException(strMessage, clException);
            }
        } // func

        #endregion Space on disk functions

        #region Size functions

        // unformatted size
        public static UInt64 qwGetSizeItem(FileSystemInfo clItem)
        {
            // Returns logical size with no cluster rounding: a file's Length, or for a directory
            // the sum of the Lengths of all files beneath it. Item types other than DirectoryInfo
            // and FileInfo are rejected.
            try
            {
                // check input
                if (!clItem.Exists)
                {
                    throw new DiskSpaceException("Item does not exist: " + clItem.FullName);
                }

                if (clItem.GetType() == typeof(DirectoryInfo))
                {
                    return qwGetSizeDirectory((DirectoryInfo)clItem);
                }
                else if (clItem.GetType() == typeof(FileInfo))
                {
                    return qwGetSizeFile((FileInfo)clItem);
                }
                else
                {
                    throw new DiskSpaceException("Invalid type of item: " + clItem.GetType());
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Getting item size failed.";
                throw new DiskSpaceException(strMessage, clException);
            }
        } // func

        // unformatted size
        public static UInt64 qwGetSizeDirectory(DirectoryInfo clDirectory)
        {
            try
            {
                // check input
                if (!clDirectory.Exists)
                {
                    throw new DiskSpaceException("Directory does not exist: " + clDirectory.FullName);
                }

                UInt64 qwSize; // unformatted size

                qwSize = 0;

                // iterate collection of directory containing files and directories
                FileSystemInfo[] aclItems;
                // Each subdirectory is measured by a recursive call, which checks its own
                // existence and wraps its own failures. An empty tree therefore sums to 0, and
                // directory entries add no bytes themselves.
                aclItems = clDirectory.GetFileSystemInfos();
                foreach (FileSystemInfo clItem in aclItems)
                {
                    if (clItem.GetType() == typeof(DirectoryInfo))
                    {
                        DirectoryInfo clSubDirectory = new DirectoryInfo(clItem.FullName);
                        qwSize += qwGetSizeDirectory(clSubDirectory); // recursion
                    }
                    else if (clItem.GetType() == typeof(FileInfo))
                    {
                        FileInfo clFile = (FileInfo)clItem;
                        qwSize += qwGetSizeFile(clFile);
                    }
                    else
                    {
                        throw new DiskSpaceException("Invalid directory entry type.");
                    }
                }

                return qwSize;
            }
            catch (Exception clException)
            {
                string strMessage = "Getting directory size failed.";
                throw new DiskSpaceException(strMessage, clException);
            }
        } // func

        // unformatted size
        public static UInt64 qwGetSizeFile(FileInfo clFile)
        {
            try
            {
                // check input
                if (!clFile.Exists)
                {
                    throw new DiskSpaceException("File does not exist: " + clFile.FullName);
                }

                // For an existing file, Length is never negative, so the cast to UInt64 keeps its
                // value.
                return (UInt64)clFile.Length;
            }
            catch (Exception clException)
            {
                string strMessage = "Getting file size failed.";
                throw new DiskSpaceException(strMessage, clException);
            }
        } // func

        #endregion Size functions

        #region Size on disk functions

        // for disk space allocation with clusters
        public static UInt64 qwGetSizeOnDiskItem(FileSystemInfo clItem)
        {
            // Measures a cluster size with the probe before computing allocated size. A directory
            // is probed inside itself and a file inside its parent directory, so either case needs
            // write access to that directory.
            try
            {
                // check input
                if (!clItem.Exists)
                {
                    throw new DiskSpaceException("Item does not exist: " + clItem.FullName);
                }

                if (clItem.GetType() == typeof(DirectoryInfo))
                {
                    UInt32 dwClusterSize;
                    dwClusterSize = dwGetClusterSize((DirectoryInfo)clItem); // actually for entire volume but used for entire directory
                    return qwGetSizeOnDiskDirectory((DirectoryInfo)clItem, dwClusterSize);
                }
                else if (clItem.GetType() == typeof(FileInfo))
                {
                    UInt32 dwClusterSize;
                    // Path.GetDirectoryName of the file's full path selects the folder where the
                    // probe file is written.
                    dwClusterSize = dwGetClusterSize(new DirectoryInfo(Path.GetDirectoryName(((FileInfo)clItem).FullName)));
                    return qwGetSizeOnDiskFile((FileInfo)clItem, dwClusterSize);
                }
                else
                {
                    throw new DiskSpaceException("Invalid type of item: " + clItem.GetType());
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Getting item size on disk failed.";
                throw new DiskSpaceException(strMessage, clException);
            }
        } // func

        /// <summary>
        /// Dispatches on exact type with no existence check and no exception wrapping. Callers pass
        /// a cluster size already validated to lie between 512 and 32768, which keeps the division
        /// in the file overload away from zero.
        /// </summary>
        private static UInt64 qwGetSizeOnDiskItem(FileSystemInfo clItem, UInt32 dwClusterSize)
        {
            if (clItem.GetType() == typeof(DirectoryInfo))
            {
                return qwGetSizeOnDiskDirectory((DirectoryInfo)clItem, dwClusterSize);
            }
            else if (clItem.GetType() == typeof(FileInfo))
            {
                return qwGetSizeOnDiskFile((FileInfo)clItem, dwClusterSize);
            }
            else
            {
                throw new DiskSpaceException("Invalid type of item: " + clItem.GetType());
            }
        } // func

        // for disk space allocation with clusters
        public static UInt64 qwGetSizeOnDiskDirectory(DirectoryInfo clDirectory)
        {
            try
            {
                // check input
                if (!clDirectory.Exists)
                {
                    throw new DiskSpaceException("Directory does not exist: " + clDirectory.FullName);
                }

                UInt32 dwClusterSize;
                dwClusterSize = dwGetClusterSize(clDirectory); // actually for entire volume but used for entire directory

                return qwGetSizeOnDiskDirectory(clDirectory, dwClusterSize);
            }
            catch (Exception clException)
            {
                string strMessage = "Getting directory size on disk failed.";
                throw new DiskSpaceException(strMessage, clException);
            }
        } // func
        /// <summary>
        /// Sums allocated sizes for every file in the tree using the single cluster size passed in,
        /// so the probe runs once per public call rather than once per file.
        /// </summary>
        private static UInt64 qwGetSizeOnDiskDirectory(DirectoryInfo clDirectory,
            UInt32 dwClusterSize)
        {
            UInt64 qwSizeOnDiskTotal = 0;

            // iterate collection of directory containing files and directories
            FileSystemInfo[] aclItems;
            aclItems = clDirectory.GetFileSystemInfos();
            foreach (FileSystemInfo clItem in aclItems)
            {
                if (clItem.GetType() == typeof(DirectoryInfo))
                {
                    DirectoryInfo clSubDirectory = new DirectoryInfo(clItem.FullName);
                    qwSizeOnDiskTotal += qwGetSizeOnDiskDirectory(clSubDirectory, dwClusterSize); // recursion
                }
                else if (clItem.GetType() == typeof(FileInfo))
                {
                    FileInfo clFile = (FileInfo)clItem;
                    qwSizeOnDiskTotal += qwGetSizeOnDiskFile(clFile, dwClusterSize);
                }
                else
                {
                    throw new DiskSpaceException("Invalid directory entry type.");
                }
            }

            return qwSizeOnDiskTotal;
        } // func

        // for disk space allocation with clusters
        public static UInt64 qwGetSizeOnDiskFile(FileInfo clFile)
        {
            try
            {
                // check input
                if (!clFile.Exists)
                {
                    throw new DiskSpaceException("File does not exist: " + clFile.FullName);
                }

                UInt32 dwClusterSize;
                dwClusterSize = dwGetClusterSize(new DirectoryInfo(Path.GetDirectoryName(clFile.FullName)));

                return qwGetSizeOnDiskFile(clFile, dwClusterSize);
            }
            catch (Exception clException)
            {
                string strMessage = "Getting file size on disk failed.";
                throw new DiskSpaceException(strMessage, clException);
            }
        } // func
        /// <summary>
        /// Rounds the file length up to whole clusters. Example: 5000 bytes with 4096-byte clusters
        /// gives 5000 / 4096 = 1 with remainder 904, hence 2 clusters and 8192 bytes. Exactly 8192
        /// bytes gives 2 clusters with no round-up, and a 0-byte file gives 0.
        /// </summary>
        private static UInt64 qwGetSizeOnDiskFile(FileInfo clFile,
            UInt32 dwClusterSize)
        {
            UInt64 qwClusters = (UInt64)(clFile.Length / dwClusterSize);
            // A nonzero remainder means the last cluster is only partly used, but it is still
            // counted as a whole cluster.
            if ((clFile.Length % dwClusterSize) != 0)
            {
                qwClusters++;
            }

            return qwClusters * dwClusterSize;
        } // func

        #endregion Size on disk functions
        
    } // class
} // namespace
