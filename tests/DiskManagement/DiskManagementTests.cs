/*
 * Checks DiskSpace and FileManager against real files in a fresh temporary folder for each test
 * instance. The constructor creates the folder, clWrite fills it with zero-filled files of chosen
 * sizes, and Dispose removes the folder again. Disk figures are compared with DriveInfo for the
 * same drive. Directory sizes are compared with the bytes written, and copy, delete and attribute
 * calls with the tree they leave behind.
 */
using System;
using System.IO;
using DiskManagement;
using DiskManagement.Exceptions;
using Xunit;

namespace Tests.DiskManagement
{
    public class DiskManagementTests : IDisposable
    {
        /// <summary>
        /// Unique temporary root for this instance. xUnit builds one instance per test, so tests
        /// never share a tree.
        /// </summary>
        private readonly DirectoryInfo m_clRoot;

        public DiskManagementTests()
        {
            m_clRoot = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "disk-" + Guid.NewGuid().ToString("N")));
        }

        public void Dispose()
        {
            // Attributes are reset to Normal first, so a read-only file left by a failed copy test
            // does not stop the recursive delete.
            foreach (FileInfo clFile in m_clRoot.GetFiles("*", SearchOption.AllDirectories))
            {
                clFile.Attributes = FileAttributes.Normal;
            }
            m_clRoot.Delete(true);
        }

        /// <summary>
        /// Creates any missing parent folders, writes iLength zero bytes at the path relative to
        /// the root and returns its FileInfo, so a length of 0 gives an empty file.
        /// </summary>
        private FileInfo clWrite(string strRelative, int iLength)
        {
            string strPath = Path.Combine(m_clRoot.FullName, strRelative);
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.WriteAllBytes(strPath, new byte[iLength]);
            return new FileInfo(strPath);
        }

        [Fact]
        public void DiskSpaceInfoGivesTheFileSystemsNumbersAndClusterSize()
        {
            DiskSpaceInfo clInfo = DiskSpace.clGetDiskSpaceInfo(m_clRoot);
            DriveInfo clDrive = new DriveInfo(Path.GetPathRoot(m_clRoot.FullName));

            Assert.Equal((ulong)clDrive.TotalSize, clInfo.qwGetTotalSpaceInBytes());
            // Free space can change between the two reads, so it only has to match within 64 MiB.
            Assert.True(Math.Abs((double)clInfo.qwGetFreeSpaceInBytes() - clDrive.AvailableFreeSpace) < 64.0 * 1024 * 1024);
            Assert.InRange(clInfo.dwGetClusterSizeInBytes(), DiskSpaceInfo.cdwClusterSizeMin, DiskSpaceInfo.cdwClusterSizeMax);
            // The two rounded percentages must add up to exactly 100.
            Assert.Equal(100, clInfo.bGetFreeSpaceInPercentage() + clInfo.bGetUsedSpaceInPercentage());

            // A 10-byte file always fits on the drive that holds it.
            Assert.True(DiskSpace.boHasEnoughSpaceOnDisk(clWrite("a.bin", 10), m_clRoot));
            // A directory that does not exist has no disk figures, and the call throws
            // DiskSpaceException.
            Assert.Throws<DiskSpaceException>(() => DiskSpace.clGetDiskSpaceInfo(new DirectoryInfo(Path.Combine(m_clRoot.FullName, "missing"))));
        }

        [Fact]
        public void DirectorySizeCountsFilesOfTheWholeTree()
        {
            clWrite("a.bin", 5000);
            clWrite(Path.Combine("sub", "b.bin"), 0);
            clWrite(Path.Combine("sub", "deeper", "c.bin"), 1);
            // An empty folder adds neither bytes nor files to the totals.
            Directory.CreateDirectory(Path.Combine(m_clRoot.FullName, "empty"));

            uint dwCluster = DiskSpace.dwGetClusterSize(m_clRoot);
            Assert.Equal(5001UL, DiskSpace.qwGetSizeDirectory(m_clRoot));
            Assert.Equal(3U, DiskSpace.dwGetNumberOfFiles(m_clRoot));
            // Size on disk rounds each file up to whole clusters. The empty b.bin adds nothing,
            // and the 1-byte c.bin takes one cluster. With 4096-byte clusters, (5000 + 4095) /
            // 4096 = 2 clusters give 8192, plus 4096, which is 12288.
            Assert.Equal((ulong)(((5000 + dwCluster - 1) / dwCluster) * dwCluster + dwCluster), DiskSpace.qwGetSizeOnDiskDirectory(m_clRoot));
        }

        [Fact]
        public void CopyDeleteAndAttributesHandleTreesAndReadOnlyFiles()
        {
            clWrite(Path.Combine("src", "a.txt"), 3);
            clWrite(Path.Combine("src", "sub", "b.txt"), 4);
            DirectoryInfo clSource = new DirectoryInfo(Path.Combine(m_clRoot.FullName, "src"));
            DirectoryInfo clDestination = new DirectoryInfo(Path.Combine(m_clRoot.FullName, "dst"));

            // The destination does not exist yet; the copy creates it together with the nested sub
            // folder.
            FileManager.Copy(clSource, clDestination);
            Assert.Equal(4, new FileInfo(Path.Combine(clDestination.FullName, "sub", "b.txt")).Length);

            // a read-only destination is only overwritten when read-only is ignored
            FileInfo clTarget = new FileInfo(Path.Combine(clDestination.FullName, "a.txt"));
            FileManager.SetAttributes(clTarget, FileAttributes.ReadOnly);
            Assert.True(FileManager.boCheckAttributes(clTarget, FileAttributes.ReadOnly));
            // The source is rewritten with 7 bytes, so the length shows whether the 3-byte target
            // was replaced.
            File.WriteAllBytes(Path.Combine(clSource.FullName, "a.txt"), new byte[7]);
            Assert.Throws<FileManagerException>(() => FileManager.Copy(clSource, clDestination, false));
            FileManager.Copy(clSource, clDestination, true, true);
            // FileInfo caches its Length, so it is refreshed before the check.
            clTarget.Refresh();
            Assert.Equal(7, clTarget.Length);

            FileManager.SetAttributes(clTarget, FileAttributes.ReadOnly);
            FileManager.ClearAttributes(clTarget, FileAttributes.ReadOnly);
            clTarget.Refresh();
            Assert.False(FileManager.boCheckAttributes(clTarget, FileAttributes.ReadOnly));

            // Marking the target read-only again makes the plain Delete below fail on it.
            FileManager.SetAttributes(clTarget, FileAttributes.ReadOnly);
            clDestination.Refresh();
            Assert.Throws<FileManagerException>(() => FileManager.Delete(clDestination));
            // With both flags set, the tree is removed despite the read-only file, and the source
            // stays untouched.
            FileManager.Delete(clDestination, true, true);
            clDestination.Refresh();
            Assert.False(clDestination.Exists);
            Assert.True(clSource.Exists);
        }
    }
}
