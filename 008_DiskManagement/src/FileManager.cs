using System;
using System.IO;
using DiskManagement.Exceptions;

namespace DiskManagement
{
    /// <summary>
    /// Provides static methods for file management.
    /// </summary>
    public static class FileManager
    {
        /* ------------------------------------------------------------ *
         *               Public methods - Copying                       *
         * ------------------------------------------------------------ */

        /// <summary>
        /// Copies a file or directory to another directory.
        /// </summary>
        /// <param name="clSourceItem">File or directory to copy.</param>
        /// <param name="clDestinationDirectory">The directory where the item should be placed.</param>
        public static void Copy(FileSystemInfo clSourceItem, DirectoryInfo clDestinationDirectory)
        {
            bool boOverwrite = false;
            bool boIgnoreReadOnly = false;

            Copy(clSourceItem, clDestinationDirectory, boOverwrite, boIgnoreReadOnly);
        }

        /// <summary>
        /// Copies a file or directory to another directory and overwrites if the specifired file or directory already exist.
        /// </summary>
        /// <param name="clSourceItem">File or directory to copy.</param>
        /// <param name="clDestinationDirectory">The directory where the item should be placed.</param>
        /// <param name="boOverwrite">true if the destination file should be overwritten; otherwise, false.</param>
        public static void Copy(FileSystemInfo clSourceItem, DirectoryInfo clDestinationDirectory, bool boOverwrite)
        {
            bool boIgnoreReadOnly = false;

            Copy(clSourceItem, clDestinationDirectory, boOverwrite, boIgnoreReadOnly);
        }

        /// <summary>
        /// Copies a file to a destination file, optionaly overwrites the existing file and optionaly ignores the read-only attribute.
        /// </summary>
        /// <param name="clSourceFile">File to copy.</param>
        /// <param name="clDestinationFile">The destination file.</param>
        /// <param name="boOverwrite">true if the destination file should be overwritten; otherwise, false.</param>
        /// <param name="boIgnoreReadOnly">true if the read-only flag of the destination file should be cleared before copy.</param>
        public static void Copy(FileInfo clSourceFile, FileInfo clDestinationFile, bool boOverwrite, bool boIgnoreReadOnly)
        {
            try
            {
                if (!clSourceFile.Exists)
                {
                    throw new FileManagerException("File does not exist: " + clSourceFile.FullName);
                }

                CopySingleFile(clSourceFile, clDestinationFile, boOverwrite, boIgnoreReadOnly);
            }
            catch (Exception ex)
            {
                string strMessage = "Copying item failed: " + clSourceFile.FullName;

                throw new FileManagerException(strMessage, ex);
            }
        }

        /// <summary>
        /// Copies a file or directory to another directory, optionaly overwrites the existing file or directory and optionaly ignores the read-only attribute.
        /// </summary>
        /// <param name="clSourceItem">File or directory to copy.</param>
        /// <param name="clDestinationDirectory">The directory where the item should be placed.</param>
        /// <param name="boOverwrite">true if the destination file or directory should be overwritten; otherwise, false.</param>
        /// <param name="boIgnoreReadOnly">true if the read-only flag of the destination files should be cleared before copy.</param>
        public static void Copy(FileSystemInfo clSourceItem, DirectoryInfo clDestinationDirectory, bool boOverwrite, bool boIgnoreReadOnly)
        {
            try
            {
                if (!clSourceItem.Exists)
                {
                    throw new FileManagerException("Item does not exist: " + clSourceItem.FullName);
                }

                // Dispatch compares exact runtime types, not "is", so a subclass of DirectoryInfo
                // or FileInfo would fall to the invalid-type branch. In practice both are sealed,
                // so only these two types arrive here.
                if (clSourceItem.GetType() == typeof(DirectoryInfo))
                {
                    // A directory source is copied into the destination directory itself, not into
                    // a subfolder named after the source. For example, copying "\A" to "\B" puts
                    // the contents of A straight into B.
                    Copy((DirectoryInfo)clSourceItem, clDestinationDirectory, boOverwrite, boIgnoreReadOnly);
                }
                else if (clSourceItem.GetType() == typeof(FileInfo))
                {
                    Copy((FileInfo)clSourceItem, clDestinationDirectory, boOverwrite, boIgnoreReadOnly);
                }
                else
                {
                    throw new FileManagerException("Invalid type of item: " + clSourceItem.GetType());
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the ones thrown just above, is wrapped again here.
                // Callers therefore always receive a FileManagerException whose inner chain holds
                // the real cause.
                string strMessage = "Copying item failed: " + clSourceItem.FullName;

                throw new FileManagerException(strMessage, ex);
            }
        }



        /// <summary>
        /// This walks the tree depth-first, creating destination folders as it goes. The first
        /// failing entry aborts the whole copy, and entries already copied are left in place.
        /// </summary>
        private static void Copy(DirectoryInfo clSourceDirectory, DirectoryInfo clDestinationDirectory, bool boOverwrite, bool boIgnoreReadOnly)
        {
            try
            {
                if (!clSourceDirectory.Exists)
                {
                    throw new FileManagerException("Directory does not exist: " + clSourceDirectory.FullName);
                }

                if (!clDestinationDirectory.Exists)
                {
                    // The destination is created before enumeration, so copying an empty source
                    // directory still yields an empty destination directory.
                    clDestinationDirectory.Create();
                }

                FileSystemInfo[] arFiles = clSourceDirectory.GetFileSystemInfos();
                foreach (FileSystemInfo clSystemInfo in arFiles)
                {

                    if (clSystemInfo.GetType() == typeof(DirectoryInfo))
                    {
                        // The entry is rebuilt from its full name, which yields a fresh object
                        // describing the same subdirectory.
                        DirectoryInfo clSubDirectory = new DirectoryInfo(clSystemInfo.FullName);

                        // The subdirectory keeps its own name under the destination. For example,
                        // "\A\X" copied to "\B" becomes "\B\X".
                        DirectoryInfo clDestinationSubdirectory = new DirectoryInfo(Path.Combine(clDestinationDirectory.FullName, clSubDirectory.Name));
                        Copy(clSubDirectory, clDestinationSubdirectory, boOverwrite, boIgnoreReadOnly);
                    }
                    else if (clSystemInfo.GetType() == typeof(FileInfo))
                    {
                        FileInfo clFile = (FileInfo)clSystemInfo;

                        Copy(clFile, clDestinationDirectory, boOverwrite, boIgnoreReadOnly);
                    }
                    else
                    {
                        throw new FileManagerException("Invalid directory entry type: " + clSystemInfo.GetType());
                    }
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Copying directory failed: " + clSourceDirectory.FullName;

                throw new FileManagerException(strMessage, ex);
            }
        }

        /// <summary>
        /// This copies to an exact destination path rather than into a directory. Its checks mirror
        /// the directory variant below.
        /// </summary>
        private static void CopySingleFile(FileInfo clSourceFile, FileInfo clDestinationFile, bool boOverwrite, bool boIgnoreReadOnly)
        {
            try
            {
                if (!clSourceFile.Exists)
                {
                    throw new FileManagerException("File does not exist: " + clSourceFile.FullName);
                }

                if (!clDestinationFile.Directory.Exists)
                {
                    // The parent folder of the target is created first, so a copy to a new path
                    // such as "\New\f.txt" does not fail on a missing folder.
                    clDestinationFile.Directory.Create();
                }

                // The comparison is case-insensitive because the file system ignores case. Without
                // it, copying a file onto itself with overwrite would reach CopyTo with identical
                // paths.
                if (clSourceFile.FullName.ToLower() == clDestinationFile.FullName.ToLower())
                {
                    throw new FileManagerException("Source file and destination file are equal.");
                }

                // The read-only flag must be cleared before CopyTo, because CopyTo with overwrite
                // still fails on a read-only target. The flag is cleared even when boOverwrite is
                // false, and the copy then fails because the file already exists.
                if (boIgnoreReadOnly && clDestinationFile.Exists)
                {
                    ClearAttributes(clDestinationFile, FileAttributes.ReadOnly);
                }

                // Each known exception from CopyTo is given its own readable message. The outer
                // catch then wraps that message with the file name.
                try
                {
                    clSourceFile.CopyTo(clDestinationFile.FullName, boOverwrite);
                }
                catch (ArgumentException ex)
                {
                    string strMessage = "The file name is empty, contains only white spaces, or contains invalid characters.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (PathTooLongException ex)
                {
                    string strMessage = "The specified path, file name, or both exceed the system-defined maximum length. For example, on Windows-based platforms, paths must be less than 248 characters, and file names must be less than 260 characters.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (IOException ex)
                {
                    string strMessage = "The file already exists and boOverwrite is false. -or- The file is open.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (System.Security.SecurityException ex)
                {
                    string strMessage = "The caller does not have the required permission.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    string strMessage = "The file already exists and is read-only and boIgnoreReadOnly is false. -or- A directory path is passed in, or the file is being moved to a different drive.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (NotSupportedException ex)
                {
                    string strMessage = "The file contains a colon (:) in the middle of the string.";
                    throw new FileManagerException(strMessage, ex);
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Copying file failed: " + clSourceFile.FullName;

                throw new FileManagerException(strMessage, ex);
            }
        }


        private static void Copy(FileInfo clSourceFile, DirectoryInfo clDestinationDirectory, bool boOverwrite, bool boIgnoreReadOnly)
        {
            try
            {
                if (!clSourceFile.Exists)
                {
                    throw new FileManagerException("File does not exist: " + clSourceFile.FullName);
                }

                if (!clDestinationDirectory.Exists)
                {
                    clDestinationDirectory.Create();
                }

                // The copied file keeps the source file's name inside the destination directory.
                FileInfo clNewFile = new FileInfo(Path.Combine(clDestinationDirectory.FullName, clSourceFile.Name));

                // This is the same self-copy guard as in CopySingleFile. It is reached when the
                // destination directory is the source file's own folder.
                if (clSourceFile.FullName.ToLower() == clNewFile.FullName.ToLower())
                {
                    throw new FileManagerException("Source file and destination file are equal.");
                }

                if (boIgnoreReadOnly && clNewFile.Exists)
                {
                    ClearAttributes(clNewFile, FileAttributes.ReadOnly);
                }

                try
                {
                    clSourceFile.CopyTo(clNewFile.FullName, boOverwrite);
                }
                catch (ArgumentException ex)
                {
                    string strMessage = "The file name is empty, contains only white spaces, or contains invalid characters.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (PathTooLongException ex)
                {
                    string strMessage = "The specified path, file name, or both exceed the system-defined maximum length. For example, on Windows-based platforms, paths must be less than 248 characters, and file names must be less than 260 characters.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (IOException ex)
                {
                    string strMessage = "The file already exists and boOverwrite is false. -or- The file is open.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (System.Security.SecurityException ex)
                {
                    string strMessage = "The caller does not have the required permission.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    string strMessage = "The file already exists and is read-only and boIgnoreReadOnly is false. -or- A directory path is passed in, or the file is being moved to a different drive.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (NotSupportedException ex)
                {
                    string strMessage = "The file contains a colon (:) in the middle of the string.";
                    throw new FileManagerException(strMessage, ex);
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Copying file failed: " + clSourceFile.FullName;

                throw new FileManagerException(strMessage, ex);
            }
        }

        #region Public - Deleting

        /// <summary>
        /// Deletes a file or directory.
        /// </summary>
        /// <param name="clItem">File or directory to delete.</param>
        public static void Delete(FileSystemInfo clItem)
        {
            // By default a directory is removed only when empty, and read-only items make the
            // delete fail.
            bool boRecursive = false;
            bool boIgnoreReadOnly = false;

            Delete(clItem, boRecursive, boIgnoreReadOnly);
        }

        /// <summary>
        /// Deletes a file or recursively an directory.
        /// </summary>
        /// <param name="clItem">File or directory to delete.</param>
        /// <param name="boRecursive">true to remove directories, subdirectories, and files in path; otherwise, false.</param>
        public static void Delete(FileSystemInfo clItem, bool boRecursive)
        {
            bool boIgnoreReadOnly = false;

            Delete(clItem, boRecursive, boIgnoreReadOnly);
        }

        /// <summary>
        /// Deletes a file or directory and optionaly ignores the read-only attribute.
        /// </summary>
        /// <param name="clItem">File or directory to delete.</param>
        /// <param name="boRecursive">true to remove directories, subdirectories, and files in path; otherwise, false.</param>
        /// <param name="boIgnoreReadOnly">true if the file or directory should be removed even if it has the read-only flag.</param>
        public static void Delete(FileSystemInfo clItem, bool boRecursive, bool boIgnoreReadOnly)
        {
            try
            {
                if (!clItem.Exists)
                {
                    throw new FileManagerException("Item does not exist: " + clItem.FullName);
                }

                if (clItem.GetType() == typeof(DirectoryInfo))
                {
                    // The file overload takes no recursive flag, because it only applies to
                    // directories.
                    Delete((DirectoryInfo)clItem, boRecursive, boIgnoreReadOnly);
                }
                else if (clItem.GetType() == typeof(FileInfo))
                {
                    Delete((FileInfo)clItem, boIgnoreReadOnly);
                }
                else
                {
                    throw new FileManagerException("Invalid type of item: " + clItem.GetType());
                }
            }
            catch (Exception e)
            {
                // As with copying, every inner failure is wrapped so that only
                // FileManagerException leaves the public API.
                string strMessage = "Deleting item failed: " + clItem.FullName;

                throw new FileManagerException(strMessage, e);
            }
        }



        private static void Delete(DirectoryInfo clDirectory, bool boRecursive, bool boIgnoreReadOnly)
        {
            try
            {
                if (!clDirectory.Exists)
                {
                    throw new FileManagerException("Directory does not exist: " + clDirectory.FullName);
                }

                // With boIgnoreReadOnly the children are deleted one by one, each after its
                // read-only flag is cleared. A recursive delete would otherwise stop on a
                // read-only file. The children are only visited when boRecursive is true.
                if (boIgnoreReadOnly)
                {
                    FileSystemInfo[] arFiles = boRecursive ? clDirectory.GetFileSystemInfos() : new FileSystemInfo[0];
                    foreach (FileSystemInfo clSystemInfo in arFiles)
                    {
                        if (clSystemInfo.GetType() == typeof(DirectoryInfo))
                        {
                            DirectoryInfo clSubDirectory = new DirectoryInfo(clSystemInfo.FullName);
                            Delete(clSubDirectory, boRecursive, boIgnoreReadOnly);
                        }
                        else if (clSystemInfo.GetType() == typeof(FileInfo))
                        {
                            FileInfo clFile = (FileInfo)clSystemInfo;
                            Delete(clFile, boIgnoreReadOnly);
                        }
                        else
                        {
                            throw new DiskSpaceException("Invalid directory entry type.");
                        }
                    }

                    // The directory's own read-only flag is cleared after its contents are gone
                    // and before it is removed itself.
                    ClearAttributes(clDirectory, FileAttributes.ReadOnly);
                }

                try
                {
                    // When the loop above has run, the directory is already empty, so boRecursive
                    // makes no difference here.
                    clDirectory.Delete(boRecursive);
                }
                catch (IOException ex)
                {
                    string strMessage = "The directory contains one or more files or subdirectories and boRecursive is false. -or- The directory or a subdirectory or a file is read-only and boIgnoreReadOnly is false. -or- The directory is the application's current working directory.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (System.Security.SecurityException ex)
                {
                    string strMessage = "The caller does not have the required permission.";
                    throw new FileManagerException(strMessage, ex);
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Deleting directory failed: " + clDirectory.FullName;

                throw new FileManagerException(strMessage, ex);
            }
        }


        private static void Delete(FileInfo clFile, bool boIgnoreReadOnly)
        {
            try
            {
                if (!clFile.Exists)
                {
                    throw new FileManagerException("File does not exist: " + clFile.FullName);
                }

                if (boIgnoreReadOnly)
                {
                    // The flag is cleared first because deleting a read-only file raises
                    // UnauthorizedAccessException.
                    ClearAttributes(clFile, FileAttributes.ReadOnly);
                }

                try
                {
                    clFile.Delete();
                }
                catch (IOException ex)
                {
                    string strMessage = "The file is open.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (System.Security.SecurityException ex)
                {
                    string strMessage = "The caller does not have the required permission.";
                    throw new FileManagerException(strMessage, ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    string strMessage = "The file is read-only and boIgnoreReadOnly is false. -or- The path is a directory.";
                    throw new FileManagerException(strMessage, ex);



                }
            }
            catch (Exception ex)
            {
                string strMessage = "Deleting file failed: " + clFile.FullName;

                throw new FileManagerException(strMessage, ex);
            }
        }

        #endregion





        #region Attributes

        /// <summary>
        /// Gets the attributes of the file or directory.
        /// </summary>
        /// <param name="clItem">File or directory to get attributes of.</param>
        public static FileAttributes enGetAttributes(FileSystemInfo clItem)
        {
            string strMess;

            try
            {
                if (!clItem.Exists)
                {
                    throw new FileManagerException("Item does not exist: " + clItem.FullName);
                }

                // The attributes come from the FileSystemInfo object and may reflect state cached
                // before the call. Call Refresh on the object when a fresh value is needed.
                return clItem.Attributes;
            }
            catch (Exception e)
            {
                strMess = "Getting attributes of item failed: " + clItem.FullName;
                
                throw new FileManagerException(strMess, e);
            }
        }


        /// <summary>
        /// Sets the attributes of the file or directory.
        /// </summary>
        /// <param name="clItem">File or directory to set attributes of.</param>
        /// <param name="enAttributes">New attributes of the file or directory.</param>
        public static void SetAttributes(FileSystemInfo clItem, FileAttributes enAttributes)
        {
            bool boClearOtherAttributes = false;

            SetAttributes(clItem, enAttributes, boClearOtherAttributes);
        }

        /// <summary>
        /// Sets the attributes of the file or directory and optionaly clears all other attributes.
        /// </summary>
        /// <param name="clItem">File or directory to set attributes of.</param>
        /// <param name="enAttributes">New attributes of the file or directory.</param>
        /// <param name="boClearOtherAttributes">true if the old attributes should be removed; otherwise, false.</param>
        public static void SetAttributes(FileSystemInfo clItem, FileAttributes enAttributes, bool boClearOtherAttributes)
        {
            try
            {
                if (!clItem.Exists)
                {
                    throw new FileManagerException("Item does not exist: " + clItem.FullName);
                }

                if (boClearOtherAttributes)
                {
                    // This replaces the attributes entirely. Passing 0 here clears every flag the
                    // system allows to be cleared.
                    clItem.Attributes = enAttributes;
                }
                else
                {
                    // This is a bitwise OR, so it only adds flags. For example, ReadOnly on a
                    // Hidden file results in Hidden|ReadOnly.
                    clItem.Attributes |= enAttributes;
                }
            }
            catch (Exception e)
            {
                string strMess = "Setting attributes of item failed: " + clItem.FullName;

                throw new FileManagerException(strMess, e);
            }
        }

        /// <summary>
        /// Clears the specified attributes of the file or directory.
        /// </summary>
        /// <param name="clItem">File or directory to clear attributes of.</param>
        /// <param name="enAttributes">Attributes to clear.</param>
        public static void ClearAttributes(FileSystemInfo clItem, FileAttributes enAttributes)
        {
            try
            {
                if (!clItem.Exists)
                {
                    throw new FileManagerException("Item does not exist: " + clItem.FullName);
                }

                // The mask keeps every bit except the requested ones. For example, clearing
                // ReadOnly (1) from Hidden|ReadOnly (3) leaves Hidden (2).
                FileAttributes enNewAttributes = ~enAttributes;
                clItem.Attributes &= enNewAttributes;
            }
            catch (Exception e)
            {
                string strMess = "Clearing attributes of item failed: " + clItem.FullName;
                
                throw new FileManagerException(strMess, e);
            }
        }

        /// <summary>
        /// Checks whether the file or directory has specific attributes set.
        /// </summary>
        /// <param name="clItem">File or directory to check attributes of.</param>
        /// <param name="enAttributes">Attributes to check.</param>
        public static bool boCheckAttributes(FileSystemInfo clItem, FileAttributes enAttributes)
        {
            try
            {
                if (!clItem.Exists)
                {
                    throw new FileManagerException("Item does not exist: " + clItem.FullName);
                }

                // The method returns true only when all requested flags are set, not merely one of
                // them. An empty mask (0) therefore always yields true.
                if ((clItem.Attributes & enAttributes) == enAttributes)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                string strMess = "Checking attributes of item failed: " + clItem.FullName;
                
                throw new FileManagerException(strMess, e);
            }
        }

        #endregion
    }
}
