/*
 * Runs the Commissioner against temporary flash, storage card and base folders, which the
 * constructor fills with a BCU firmware image, tables, a panel program, fonts, alarm sounds and a
 * slide show. clCreate wires the commissioner's events into fields, because each job reports
 * failures through OnExceptionOccured instead of throwing and ends by raising a completion event
 * that the tests wait on. The tests cover the persisted update flags, upload and download through
 * an exchange folder, zip and unzip, the slide show, the system information and refused transfers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Threading;
using System.Xml;
using Commissioning;
using Commissioning.Exceptions;
using FileHandling.Logging;
using Ionic.Zip;
using Tests.Programming;
using Xunit;

namespace Tests.Commissioning
{
    /// <summary>
    /// The commissioning data folder ("flash"), the storage card and the exchange folders are temporary folders;
    /// the code's own "Storage Card" attribute check looks at the working directory, which holds no such folder here.
    /// </summary>
    public class CommissionerTests : IDisposable
    {
        private readonly string m_strRoot;
        private readonly string m_strFlash;
        private readonly string m_strCard;
        private readonly string m_strBase;
        /// <summary>
        /// Filled by OnExceptionOccured; each transfer test expects it empty, or holding a single
        /// entry for a refused transfer.
        /// </summary>
        private readonly List<Exception> m_aclExceptions = new List<Exception>();
        /// <summary>
        /// Values from OnCommissioningDataProgressIndication; the download test checks that the
        /// last one is cbProgressValueMax.
        /// </summary>
        private readonly List<byte> m_abProgress = new List<byte>();
        /// <summary>
        /// One auto-reset event per completion event: each Wait consumes one signal, so a test can
        /// start and await several jobs one after another.
        /// </summary>
        private readonly AutoResetEvent m_clDataCompleted = new AutoResetEvent(false);
        private readonly AutoResetEvent m_clDiaShowCompleted = new AutoResetEvent(false);
        private readonly AutoResetEvent m_clInformationCompleted = new AutoResetEvent(false);
        /// <summary>
        /// Set by OnSystemInformationCompleted before its event is signalled, so it can be read
        /// once Wait returns.
        /// </summary>
        private SystemInformation m_clSystemInformation;

        public CommissionerTests()
        {
            m_strRoot = Path.Combine(Path.GetTempPath(), "comm-" + Guid.NewGuid().ToString("N"));
            m_strFlash = Path.Combine(m_strRoot, "flash");
            m_strCard = Path.Combine(m_strRoot, "card");
            m_strBase = Path.Combine(m_strRoot, "base");

            // BCU firmware with its version text at 0xFF50, tables, XScale program files, fonts, alarm sounds, slide show
            byte[] abVersion = Encoding.ASCII.GetBytes("Touch2,BCU,MSP430,F149,V1.2, 2010-05-04,12:00\0\0");
            // The version text is comma-separated; its fifth field "V1.2" is what the system
            // information test expects to see reported as version 1.2.
            HexImage.Write(Path.Combine(m_strFlash, "msp", "TOUCH2.HEX"), new[] {
                new KeyValuePair<ushort, byte[]>(0xF000, new byte[] { 0x31, 0x40, 0x00, 0x0A }),
                new KeyValuePair<ushort, byte[]>(0xFF50, abVersion) });
            Write(Path.Combine(m_strFlash, "tables_e.hex"), "tables 1");
            Write(Path.Combine(m_strFlash, "xs", "programfiles", "applicationxscale", "panel.exe"), "not an assembly");
            // Alarm sounds, fonts and slide show pictures go to the storage card, not the flash
            // folder; upload and zip still gather them beside the flash files.
            Write(Path.Combine(m_strCard, "alarm", "bell.wav"), "bell");
            Write(Path.Combine(m_strCard, "font", "panel.ttf"), "font");
            Write(Path.Combine(m_strCard, "dia", "sunset.jpg"), "picture");
        }

        public void Dispose()
        {
            // All folders the tests write, exchange folders included, lie under m_strRoot, so one
            // recursive delete removes them.
            Directory.Delete(m_strRoot, true);
        }

        private static void Write(string strPath, string strText)
        {
            // Creates the parent folders first, so any nested path can be written.
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.WriteAllText(strPath, strText);
        }

        private Commissioner clCreate()
        {
            // Each call builds a fresh commissioner on the same three folders, which is how the
            // tests check what Init reads back from the base folder's Persistence.xml.
            Commissioner clCommissioner = new Commissioner(m_strFlash, m_strCard, m_strBase, LogLevel.Verbose);
            clCommissioner.OnExceptionOccured += delegate (Exception clException) { m_aclExceptions.Add(clException); };
            clCommissioner.OnCommissioningDataProgressIndication += delegate (byte bValue) { lock (m_abProgress) m_abProgress.Add(bValue); };
            clCommissioner.OnCommissioningDataCompleted += delegate { m_clDataCompleted.Set(); };
            clCommissioner.OnDiaShowCompleted += delegate { m_clDiaShowCompleted.Set(); };
            clCommissioner.OnSystemInformationCompleted += delegate (SystemInformation clInformation) { m_clSystemInformation = clInformation; m_clInformationCompleted.Set(); };
            clCommissioner.Init();
            return clCommissioner;
        }

        private static void Wait(AutoResetEvent clCompleted)
        {
            // Limits each wait to 60 seconds, so a job that never signals fails the test instead
            // of blocking it.
            Assert.True(clCompleted.WaitOne(60000), "job did not complete");
        }

        private string strFlags(Commissioner clCommissioner)
        {
            // Gives the XScale, MSP and tables update flags in that order, e.g. "True False
            // False".
            return clCommissioner.boCheckUpdateFirmwareXscaleIsRequired() + " " + clCommissioner.boCheckUpdateFirmwareMspIsRequired() + " " + clCommissioner.boCheckUpdateTablesIsRequired();
        }

        private Commissioner clCreateUpdated()
        {
            // Clears all three flags, so a following transfer shows exactly which flags it raises.
            Commissioner clCommissioner = clCreate();
            clCommissioner.UpdateFirmwareXscaleDone();
            clCommissioner.UpdateFirmwareMspDone();
            clCommissioner.UpdateTablesDone();
            return clCommissioner;
        }

        [Fact]
        public void InitKeepsTheUpdateFlagsInPersistenceXml()
        {
            Commissioner clCommissioner = clCreate();
            // A fresh base folder starts with every update required.
            Assert.Equal("True True True", strFlags(clCommissioner));
            clCommissioner.UpdateFirmwareMspDone();
            clCommissioner.UpdateTablesDone();

            // A second commissioner on the same base reads back the two cleared flags, so the Done
            // calls persist them.
            Assert.Equal("True False False", strFlags(clCreate()));
            string strPersistence = File.ReadAllText(Path.Combine(m_strBase, "Persistence.xml"));
            Assert.Contains(">False</m_boUpdateFirmwareMspIsRequired>", strPersistence);

            // A flag that is not a boolean makes creating the commissioner fail with
            // CommissioningException.
            File.WriteAllText(Path.Combine(m_strBase, "Persistence.xml"), strPersistence.Replace(">False<", ">maybe<"));
            Assert.Throws<CommissioningException>(() => clCreate());
        }

        [Fact]
        public void UploadThenDownloadRaisesOnlyTheChangedUpdateFlag()
        {
            string strExchange = Directory.CreateDirectory(Path.Combine(m_strRoot, "exchange")).FullName;
            Commissioner clCommissioner = clCreateUpdated();

            // Upload copies the flash files and the card's alarm, font and dia folders side by
            // side into the exchange folder and adds info.xml and hashtable.xml.
            clCommissioner.CommissioningDataUpload(strExchange);
            Wait(m_clDataCompleted);
            Assert.Empty(m_aclExceptions);
            foreach (string strFile in new[] { "tables_e.hex", "info.xml", "hashtable.xml", Path.Combine("msp", "TOUCH2.HEX"), Path.Combine("alarm", "bell.wav"), Path.Combine("font", "panel.ttf"), Path.Combine("dia", "sunset.jpg") })
                Assert.True(File.Exists(Path.Combine(strExchange, strFile)), strFile);
            Assert.Contains("<tables_e.hex>", File.ReadAllText(Path.Combine(strExchange, "hashtable.xml")));

            // new tables on the exchange folder, with their hash table made as the designer's export does
            File.WriteAllText(Path.Combine(strExchange, "tables_e.hex"), "tables 2");
            File.WriteAllText(Path.Combine(strExchange, "dia", "moon.jpg"), "moon");
            // A commissioner whose data folder is the exchange folder rebuilds hashtable.xml there
            // from its current files, which a download needs from its source.
            new Commissioner(strExchange, Path.Combine(m_strRoot, "card2"), Path.Combine(m_strRoot, "base2"), LogLevel.Off).CreateHashTable();
            // Only the download's progress is kept, so Last() below is its final value.
            m_abProgress.Clear();

            clCommissioner.CommissioningDataDownload(strExchange);
            Wait(m_clDataCompleted);
            Assert.Empty(m_aclExceptions);
            Assert.Equal("tables 2", File.ReadAllText(Path.Combine(m_strFlash, "tables_e.hex")));
            // The new picture lands in the card's dia folder; the flash folder gets no dia folder
            // of its own.
            Assert.True(File.Exists(Path.Combine(m_strCard, "dia", "moon.jpg")));
            Assert.False(Directory.Exists(Path.Combine(m_strFlash, "dia")));
            // Only the tables changed, so only their flag is raised, and a new commissioner reads
            // the same flags back.
            Assert.Equal("False False True", strFlags(clCommissioner));
            Assert.Equal("False False True", strFlags(clCreate()));
            Assert.Equal(Commissioner.cbProgressValueMax, m_abProgress.Last());
        }

        [Fact]
        public void ZipThenUnzipRestoresDataAndSlideShow()
        {
            string strExchange = Directory.CreateDirectory(Path.Combine(m_strRoot, "exchange")).FullName;
            Commissioner clCommissioner = clCreateUpdated();

            // Zip writes Config.zip with the same files as upload, under forward-slash entry
            // names, and an Update.txt beside it.
            clCommissioner.CommissioningDataZip(strExchange);
            Wait(m_clDataCompleted);
            Assert.Empty(m_aclExceptions);
            Assert.True(File.Exists(Path.Combine(strExchange, "Update.txt")));
            using (ZipFile clZip = ZipFile.Read(Path.Combine(strExchange, "Config.zip")))
            {
                foreach (string strEntry in new[] { "tables_e.hex", "hashtable.xml", "info.xml", "msp/TOUCH2.HEX", "dia/sunset.jpg", "alarm/bell.wav", "font/panel.ttf" })
                    Assert.True(clZip.ContainsEntry(strEntry), strEntry);
            }

            // the device's firmware changes and the slide show is lost; unzipping brings back the exported state
            HexImage.Write(Path.Combine(m_strFlash, "msp", "TOUCH2.HEX"), new[] { new KeyValuePair<ushort, byte[]>(0xFF50, Encoding.ASCII.GetBytes("a,b,c,d,V2.0,e,f\0")) });
            File.Delete(Path.Combine(m_strCard, "dia", "sunset.jpg"));

            clCommissioner.CommissioningDataUnzip(strExchange);
            Wait(m_clDataCompleted);
            Assert.Empty(m_aclExceptions);
            // The original version text coming back shows that the firmware image was restored.
            Assert.Contains("Touch2", Encoding.ASCII.GetString(HexImage.abRead(Path.Combine(m_strFlash, "msp", "TOUCH2.HEX"))));
            Assert.True(File.Exists(Path.Combine(m_strCard, "dia", "sunset.jpg")));
            // The firmware now differs from the image that was there before the unzip, so the MSP
            // flag is raised; the tables are unchanged and their flag stays cleared.
            Assert.Equal("False True False", strFlags(clCommissioner));
        }

        [Fact]
        public void UnzipKeepsEveryFileOfANewFolder()
        {
            string strExchange = Directory.CreateDirectory(Path.Combine(m_strRoot, "exchange")).FullName;
            using (ZipFile clZip = new ZipFile())
            {
                // Two entries in a folder the flash folder does not have yet.
                clZip.AddEntry("extra/one.txt", "one");
                clZip.AddEntry("extra/two.txt", "two");
                clZip.Save(Path.Combine(strExchange, "Config.zip"));
            }
            Commissioner clCommissioner = clCreateUpdated();

            clCommissioner.CommissioningDataUnzip(strExchange);
            Wait(m_clDataCompleted);
            Assert.Empty(m_aclExceptions);
            // Sorted ordinally so the check does not depend on the order in which the file system
            // lists the files.
            Assert.Equal(new[] { "one.txt", "two.txt" }, Directory.GetFiles(Path.Combine(m_strFlash, "extra")).Select(Path.GetFileName).OrderBy(s => s, StringComparer.Ordinal));
        }

        [Fact]
        public void DownloadWithAnEmptyFontFolderKeepsTheFont()
        {
            string strExchange = Directory.CreateDirectory(Path.Combine(m_strRoot, "exchange")).FullName;
            Commissioner clCommissioner = clCreateUpdated();
            clCommissioner.CommissioningDataUpload(strExchange);
            Wait(m_clDataCompleted);
            // The exchange folder keeps its font folder, only empty.
            File.Delete(Path.Combine(strExchange, "font", "panel.ttf"));

            clCommissioner.CommissioningDataDownload(strExchange);
            Wait(m_clDataCompleted);
            Assert.Empty(m_aclExceptions);
            // An empty source folder leaves the card's font in place.
            Assert.True(File.Exists(Path.Combine(m_strCard, "font", "panel.ttf")));
        }

        [Fact]
        public void DiaShowDownloadReplacesTheSlideShowAndUploadCopiesIt()
        {
            string strSource = Path.Combine(m_strRoot, "diasource");
            Write(Path.Combine(strSource, "01.jpg"), "one");
            Write(Path.Combine(strSource, "beach.jpg"), "beach");
            Commissioner clCommissioner = clCreate();

            clCommissioner.DiaShowDownload(strSource);
            Wait(m_clDiaShowCompleted);
            Assert.Empty(m_aclExceptions);
            // 01.jpg is stored as S_01.jpg while beach.jpg keeps its name, and nothing else
            // remains in the card's dia folder, not even the constructor's sunset.jpg.
            Assert.Equal(new[] { "S_01.jpg", "beach.jpg" }, Directory.GetFiles(Path.Combine(m_strCard, "dia")).Select(Path.GetFileName).OrderBy(s => s, StringComparer.Ordinal));

            string strDestination = Directory.CreateDirectory(Path.Combine(m_strRoot, "diaupload")).FullName;
            // A file already in the destination, which the upload does not keep.
            Write(Path.Combine(strDestination, "old.jpg"), "old");
            clCommissioner.DiaShowUpload(strDestination);
            Wait(m_clDiaShowCompleted);
            Assert.Empty(m_aclExceptions);
            Assert.Equal(new[] { "S_01.jpg", "beach.jpg" }, Directory.GetFiles(strDestination).Select(Path.GetFileName).OrderBy(s => s, StringComparer.Ordinal));
        }

        [Fact]
        public void SystemInformationReportsDiskSpaceAndFirmwareVersions()
        {
            Commissioner clCommissioner = clCreate();
            clCommissioner.GetSystemInformation();
            Wait(m_clInformationCompleted);
            Assert.Empty(m_aclExceptions);

            // Hard disk first, then flash card; the sizes shown are in megabytes.
            Assert.Equal(new[] { "harddisk", "flashcard" }, m_clSystemInformation.clHardwareEntries.Select(e => e.strType));
            Assert.EndsWith("MB", m_clSystemInformation.clHardwareEntries[0].strSizeTotal);
            // The BCU firmware is listed under its lower-case file name, with the version taken
            // from its version text.
            SystemInformation.SoftwareEntry clMsp = m_clSystemInformation.clSoftwareEntries.Single(e => e.strFile == "touch2.hex");
            Assert.Equal("1.2", clMsp.strVersion);
            Assert.Equal("BcuApplication", clMsp.strModule);
            // panel.exe is listed although it is not an assembly.
            Assert.Contains(m_clSystemInformation.clSoftwareEntries, e => e.strFile == "panel.exe");

            XmlDocument clInfo = new XmlDocument();
            clInfo.Load(Path.Combine(m_strFlash, "info.xml"));
            // info.xml, written into the flash folder, holds the hard disk's total in bytes, which
            // here is the size of the root file system.
            Assert.Equal(new DriveInfo("/").TotalSize.ToString(), clInfo.SelectSingleNode("/info/hw/diskspace/harddisk/total").InnerText);
        }

        [Fact]
        public void SystemInformationListsFirmwareFilesBesideASubfolder()
        {
            // A subfolder beside panel.exe must not stop the files of that folder from being
            // listed.
            Directory.CreateDirectory(Path.Combine(m_strFlash, "xs", "programfiles", "applicationxscale", "skins"));
            Commissioner clCommissioner = clCreate();
            clCommissioner.GetSystemInformation();
            Wait(m_clInformationCompleted);
            Assert.Empty(m_aclExceptions);

            Assert.Contains(m_clSystemInformation.clSoftwareEntries, e => e.strFile == "panel.exe");
            XmlDocument clInfo = new XmlDocument();
            clInfo.Load(Path.Combine(m_strFlash, "info.xml"));
            Assert.NotNull(clInfo.SelectSingleNode("/info/sw/xs/panel.exe"));
        }

        [Fact]
        public void SystemInformationReadsTheVersionOfAReplacedFirmwareFile()
        {
            string strApplication = Path.Combine(m_strFlash, "xs", "programfiles", "applicationxscale");
            Commissioner clCommissioner = clCreate();
            // The same commissioner is asked twice; the second answer must come from the file as
            // it is now, not from the first reading.
            foreach (string strVersion in new[] { "1.0.0.0", "2.0.0.0" })
            {
                // a download replaces the panel's assembly with a new version
                string strBuild = Directory.CreateDirectory(Path.Combine(m_strRoot, "build" + strVersion)).FullName;
                // A save-only dynamic assembly with a name, a version and an empty module is
                // enough to carry a version; each version is built in its own folder.
                AssemblyBuilder clBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("panelfirmware") { Version = new Version(strVersion) }, AssemblyBuilderAccess.Save, strBuild);
                clBuilder.DefineDynamicModule("panelfirmware", "panelfirmware.dll");
                clBuilder.Save("panelfirmware.dll");
                // Overwrites the previous version in the program folder.
                File.Copy(Path.Combine(strBuild, "panelfirmware.dll"), Path.Combine(strApplication, "panelfirmware.dll"), true);

                clCommissioner.GetSystemInformation();
                Wait(m_clInformationCompleted);
                Assert.Empty(m_aclExceptions);
                Assert.Equal(strVersion, m_clSystemInformation.clSoftwareEntries.Single(e => e.strFile == "panelfirmware.dll").strVersion);
            }
        }

        [Fact]
        public void TransfersReportMissingHashTableAndBadZips()
        {
            string strExchange = Directory.CreateDirectory(Path.Combine(m_strRoot, "exchange")).FullName;
            Write(Path.Combine(strExchange, "tables_e.hex"), "tables 3");
            Commissioner clCommissioner = clCreateUpdated();

            // a plain download needs the source's hash table
            clCommissioner.CommissioningDataDownload(strExchange);
            // The job signals completion even though it fails; the failure reaches the test only
            // as a single CommissioningException, and the flash tables stay as they were.
            Wait(m_clDataCompleted);
            Assert.IsType<CommissioningException>(Assert.Single(m_aclExceptions));
            Assert.Equal("tables 1", File.ReadAllText(Path.Combine(m_strFlash, "tables_e.hex")));
            m_aclExceptions.Clear();

            // an entry leaving the target folder is refused
            using (ZipFile clZip = new ZipFile())
            {
                clZip.AddEntry("tables_e.hex", "tables 4");
                // This entry would resolve beside the flash folder, in m_strRoot.
                clZip.AddEntry("../escaped.txt", "out");
                clZip.Save(Path.Combine(strExchange, "Config.zip"));
            }
            clCommissioner.CommissioningDataUnzip(strExchange);
            Wait(m_clDataCompleted);
            // One exception names the entry as invalid, and no file appears beside the flash
            // folder.
            Assert.Contains("Invalid zip entry name", Assert.Single(m_aclExceptions).ToString());
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(m_strFlash), "escaped.txt")));
            m_aclExceptions.Clear();

            // a zip without the BCU firmware leaves a commissioning folder the system information cannot describe
            Directory.Delete(Path.Combine(m_strFlash, "msp"), true);
            // The flash folder has lost its msp folder and this zip brings none back, so the unzip
            // reports a single exception that mentions msp.
            using (ZipFile clZip = new ZipFile())
            {
                clZip.AddEntry("tables_e.hex", "tables 5");
                clZip.Save(Path.Combine(strExchange, "Config.zip"));
            }
            clCommissioner.CommissioningDataUnzip(strExchange);
            Wait(m_clDataCompleted);
            Assert.Contains("msp", Assert.Single(m_aclExceptions).ToString());
        }
    }
}
