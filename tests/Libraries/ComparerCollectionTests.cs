/*
 * Sorts files, folders and time stamps with each comparer and checks the resulting order. File
 * names are chosen against their write times, so name order and date order disagree and each
 * comparer's result shows which key it used. A temporary folder is created in the constructor and
 * deleted recursively in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ComparerCollection;
using Xunit;

namespace Tests.Libraries
{
    /// <summary>013_ComparerCollection: ordering of files, folders and time stamps.</summary>
    public class ComparerCollectionTests : IDisposable
    {
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "ComparerCollectionTests_" + Guid.NewGuid().ToString("N"));

        public ComparerCollectionTests() { Directory.CreateDirectory(m_strDir); }

        public void Dispose() { Directory.Delete(m_strDir, true); }

        [Fact]
        public void FilesAndFoldersAreSorted()
        {
            string strOld = Path.Combine(m_strDir, "b.jpg");
            string strNew = Path.Combine(m_strDir, "a.jpg");
            File.WriteAllText(strOld, "");
            File.WriteAllText(strNew, "");
            // The file named b gets the older write time, so oldest first gives b then a, while
            // name ascending would give a then b.
            File.SetLastWriteTime(strOld, new DateTime(2020, 1, 1));
            File.SetLastWriteTime(strNew, new DateTime(2024, 1, 1));
            DirectoryInfo clFolder = Directory.CreateDirectory(Path.Combine(m_strDir, "z"));

            List<string> astrFiles = new List<string> { strNew, strOld };
            astrFiles.Sort(new ComparerFileDateOldestFirst());
            Assert.Equal(new[] { strOld, strNew }, astrFiles);
            astrFiles.Sort(new ComparerFileDateNewestFirst());
            Assert.Equal(new[] { strNew, strOld }, astrFiles);
            // Name descending puts b.jpg before a.jpg, the same order as oldest first, although
            // for a different reason.
            astrFiles.Sort(new ComparerFileNameDescending());
            Assert.Equal(new[] { strOld, strNew }, astrFiles);

            // The folder z sorts ahead of both files in ascending order although its name sorts
            // last, so folders come before files; descending reverses the whole list.
            List<FileSystemInfo> aclEntries = new List<FileSystemInfo> { new FileInfo(strOld), clFolder, new FileInfo(strNew) };
            aclEntries.Sort(new ComparerDirectoryEntryAscending());
            Assert.Equal(new[] { "z", "a.jpg", "b.jpg" }, aclEntries.ConvertAll(clEntry => clEntry.Name));
            aclEntries.Sort(new ComparerDirectoryEntryDescending());
            Assert.Equal(new[] { "b.jpg", "a.jpg", "z" }, aclEntries.ConvertAll(clEntry => clEntry.Name));
        }

        [Fact]
        public void TimeStampsAreSorted()
        {
            // Two stamps one minute apart, given latest first so the first sort has to swap them.
            DateTime stEarly = new DateTime(2026, 1, 1, 8, 0, 0);
            DateTime stLate = stEarly.AddMinutes(1);
            List<DateTime> astTimes = new List<DateTime> { stLate, stEarly };
            astTimes.Sort(new ComparerTimeStampEarliestFirst());
            Assert.Equal(new[] { stEarly, stLate }, astTimes);
            astTimes.Sort(new ComparerTimeStampLatestFirst());
            Assert.Equal(new[] { stLate, stEarly }, astTimes);
        }
    }
}
