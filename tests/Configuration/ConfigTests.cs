/*
 * Each test writes a configuration image with ConfigImage into a temporary folder of its own,
 * reads it with Config, and checks either the result or the innermost error message. The
 * constructor only chooses the folder names, and Dispose removes the whole tree again. WriteImage
 * builds config.hex under the EtsPlugIn folder together with the text files of languages 1 and 2.
 * clRead reads from that folder and sends its output, such as the log file, to the Configuration
 * folder. To cause a failure, a test changes WriteImage's arguments or edits a written file before
 * the read, and strReadFailure then unwraps the ConfigurationException down to the message that
 * caused it.
 */
using System;
using System.IO;
using Configuration;
using Configuration.Exceptions;
using FileHandling.Logging;
using Xunit;

namespace Tests.Configuration
{
    /// <summary>
    /// The jobs of Config: read an image, change a text and write it back, language names, clear;
    /// and the faults that stop a read.
    /// </summary>
    public class ConfigTests : IDisposable
    {
        /// <summary>
        /// The caption references are shared by the blocks and the text file names, so 0x0010 is
        /// read from X0010.txt in the folder of the active language.
        /// </summary>
        const ushort cwPageCaption = 0x0010;
        const ushort cwButtonCaption = 0x0011;

        readonly string m_strDirectory;
        readonly string m_strEtsPlugIn;
        readonly string m_strBase;

        public ConfigTests()
        {
            // A new GUID in "N" form gives every test instance its own folder, so tests never see
            // each other's files.
            m_strDirectory = Path.Combine(Path.GetTempPath(), "ConfigTests" + Guid.NewGuid().ToString("N"));
            m_strEtsPlugIn = Path.Combine(m_strDirectory, "EtsPlugIn");
            m_strBase = Path.Combine(m_strDirectory, "Configuration");
        }

        public void Dispose()
        {
            // Some tests fail before anything is written, so the folder may not exist.
            if (Directory.Exists(m_strDirectory))
            {
                Directory.Delete(m_strDirectory, true);
            }
        }

        /// <summary>
        /// A page holding the general settings (language 1), then a function page with one button,
        /// and the texts of languages 1 and 2.
        /// </summary>
        void WriteImage(ushort wVersion = 0x0202, int iSizeCorrection = 0, bool boGeneralSettings = true)
        {
            // Page id 2 is the standard page that abGeneralSettings(1, 2) names.
            byte[] abFunctionPage = ConfigImage.abPage(0x21, cwPageCaption, 2, ConfigImage.abButton(cwButtonCaption));
            if (boGeneralSettings)
            {
                // The settings page has no caption, so it needs no text file of its own.
                ConfigImage.strWrite(m_strEtsPlugIn, wVersion, iSizeCorrection,
                    ConfigImage.abPage(0x20, ConfigImage.cwNoText, 1, ConfigImage.abGeneralSettings(1, 2)), abFunctionPage);
            }
            else
            {
                ConfigImage.strWrite(m_strEtsPlugIn, wVersion, iSizeCorrection, abFunctionPage);
            }
            // Reference 0x0000 holds the "code=name" line of a language, and strGetLanguageName
            // reads the name from it.
            ConfigImage.Text(m_strEtsPlugIn, 1, 0x0000, "en=English");
            ConfigImage.Text(m_strEtsPlugIn, 1, cwPageCaption, "Living room");
            // The read test expects the caption "Light", so the leading $Invisible$ part is not
            // kept in the caption.
            ConfigImage.Text(m_strEtsPlugIn, 1, cwButtonCaption, "$Invisible$Light");
            // The language 2 texts are read once the changed language is written and read back.
            ConfigImage.Text(m_strEtsPlugIn, 2, 0x0000, "de=Deutsch");
            ConfigImage.Text(m_strEtsPlugIn, 2, cwPageCaption, "Wohnzimmer");
            ConfigImage.Text(m_strEtsPlugIn, 2, cwButtonCaption, "Licht");
        }

        Config clRead()
        {
            Config clConfig = new Config(m_strEtsPlugIn, m_strBase, LogLevel.Verbose);
            clConfig.Read();
            return clConfig;
        }

        string strReadFailure()
        {
            // Assert.Throws passes only for exactly ConfigurationException, not for a type derived
            // from it.
            ConfigurationException clException = Assert.Throws<ConfigurationException>(() => clRead());
            return ConfigImage.strInnermostMessage(clException);
        }

        [Fact]
        public void ReadGivesPagesInteractionUnitsSettingsAndTextsOfTheConfiguredLanguage()
        {
            WriteImage();

            Config clConfig = clRead();

            // These two values come from the header words that ConfigImage.strWrite writes.
            Assert.Equal(0x00C8, clConfig.wManufacturerCode);
            Assert.Equal(0x1234, clConfig.wApplicaitonId);
            Assert.Equal(2, clConfig.clPages.Count);
            // Assert.Single fails unless the first page holds exactly one interaction unit.
            GeneralSettings clGeneralSettings = Assert.IsType<GeneralSettings>(Assert.Single(clConfig.clPages[0].clInteractionUnits));
            Assert.Equal(1, clGeneralSettings.wLanguageID);
            Assert.Equal(2, clGeneralSettings.wStandardPageID);
            Page clPage = clConfig.clPages[1];
            // Descriptor 0x21 from abPage is read as a function page.
            Assert.Equal(ParamDesc.PageFunction, clPage.enParamDesc);
            Assert.Equal(2, clPage.wPageID);
            Assert.Equal("Living room", clPage.strCaption);
            TButton clButton = Assert.IsType<TButton>(Assert.Single(clPage.clInteractionUnits));
            Assert.Equal("Light", clButton.strCaption);
            Assert.Equal(ButtonFunction.SwitchToggle, clButton.enFunction);
            Assert.Equal(ButtonControlPhilosophy.OneButton, clButton.enControlPhilosophy);
            // abButton's payload uses external object 0.
            Assert.Equal(0, clButton.wObjectReferenceExternal);
            Assert.True(File.Exists(Path.Combine(m_strBase, "LogFile.txt")));
        }

        [Fact]
        public void ChangedTextAndLanguageAreWrittenBackAndReadAgain()
        {
            WriteImage();
            Config clConfig = clRead();

            // The page caption is changed for language 2 only, so the language 1 file still says
            // "Living room".
            clConfig.ChangeText(cwPageCaption, "Küche", 2);
            // With language 255 the text reaches both languages: the second read, under language
            // 2, and the language 1 file both give "Lampe".
            clConfig.ChangeText(cwButtonCaption, "Lampe", 255);
            ((GeneralSettings)clConfig.clPages[0].clInteractionUnits[0]).wLanguageID = 2;
            clConfig.Write();

            Config clConfigAgain = clRead();
            Assert.Equal(2, ((GeneralSettings)clConfigAgain.clPages[0].clInteractionUnits[0]).wLanguageID);
            Assert.Equal("Küche", clConfigAgain.clPages[1].strCaption);
            Assert.Equal("Lampe", clConfigAgain.clPages[1].clInteractionUnits[0].strCaption);
            Assert.Equal("Lampe", File.ReadAllLines(Path.Combine(m_strEtsPlugIn, "txt", "X0001", "X0011.txt"))[0]);
            Assert.Equal("Living room", File.ReadAllLines(Path.Combine(m_strEtsPlugIn, "txt", "X0001", "X0010.txt"))[0]);
            // Write leaves no config.hex.tmp in the folder.
            Assert.False(File.Exists(Path.Combine(m_strEtsPlugIn, "config.hex.tmp")));
        }

        [Fact]
        public void ChangeTextOfAMissingTextFails()
        {
            WriteImage();
            Config clConfig = clRead();

            // Reference 0x0099 has no text file in any language folder.
            ConfigurationException clException = Assert.Throws<ConfigurationException>(() => clConfig.ChangeText(0x0099, "x", 1));
            Assert.StartsWith("File does not exist", ConfigImage.strInnermostMessage(clException));
        }

        [Fact]
        public void LanguageNameComesFromTheLanguageFolderAndIsNullForAnUnknownLanguage()
        {
            WriteImage();
            Config clConfig = clRead();

            Assert.Equal("Deutsch", clConfig.strGetLanguageName(2));
            // There is no X0003 folder, so the name is null and no exception is thrown.
            Assert.Null(clConfig.strGetLanguageName(3));
        }

        [Fact]
        public void ClearEmptiesTheConfigurationSoWriteNeedsAReadAgain()
        {
            WriteImage();
            Config clConfig = clRead();

            clConfig.Clear();

            Assert.Empty(clConfig.clPages);
            // After Clear, Write refuses to run until Read is called again.
            ConfigurationException clException = Assert.Throws<ConfigurationException>(() => clConfig.Write());
            Assert.Contains("Read() must be called before", ConfigImage.strInnermostMessage(clException));
        }

        [Fact]
        public void ReadRefusesAnotherFormatVersion()
        {
            // Version word 0x0201 is shown as "2.1": the high byte, then the low byte.
            WriteImage(0x0201);

            Assert.StartsWith("Invalid configuration version: 2.1", strReadFailure());
        }

        [Fact]
        public void ReadRefusesARecordWithABadChecksum()
        {
            WriteImage();
            string strFile = Path.Combine(m_strEtsPlugIn, "config.hex");
            string[] astrLines = File.ReadAllLines(strFile);
            // Line index 3 is the fourth data record, at address 0x4830, so the start of the image
            // is still read correctly.
            string strLine = astrLines[3];
            // The last two hex digits are the checksum; they are replaced with 01 or 00, whichever
            // differs from the current value.
            astrLines[3] = strLine.Substring(0, strLine.Length - 2) + (strLine.EndsWith("00") ? "01" : "00");
            File.WriteAllLines(strFile, astrLines);

            Assert.Contains("Invalid checksum", strReadFailure());
        }

        [Fact]
        public void ReadRefusesBlocksReachingPastTheDeclaredConfigurationSize()
        {
            // The declared size is one byte short, so the last block ends one byte past it.
            WriteImage(iSizeCorrection: -1);

            Assert.Equal("Configuration block size overflow.", strReadFailure());
        }

        [Fact]
        public void ReadRefusesAConfigurationWithoutGeneralSettings()
        {
            WriteImage(boGeneralSettings: false);
            // Without the language from the general settings, captions come from the X0000 folder.
            ConfigImage.Text(m_strEtsPlugIn, 0, cwPageCaption, "Living room");
            ConfigImage.Text(m_strEtsPlugIn, 0, cwButtonCaption, "Light");

            // Captions can be read from language 0, so the only remaining fault is the missing
            // settings block.
            Assert.Equal("GeneralSettings not found.", strReadFailure());
        }

        [Fact]
        public void ReadRefusesACaptionWithoutTextFile()
        {
            WriteImage();
            // Only the button caption's language 1 file is removed, and the page caption is still
            // readable.
            File.Delete(Path.Combine(m_strEtsPlugIn, "txt", "X0001", "X0011.txt"));

            Assert.StartsWith("File does not exist", strReadFailure());
        }

        [Fact]
        public void SampleImageReads()
        {
            // The search climbs from the test assembly's folder up to the first parent that holds
            // a "sample" folder.
            string strRoot = Path.GetDirectoryName(typeof(ConfigTests).Assembly.Location);
            while (!Directory.Exists(Path.Combine(strRoot, "sample")))
            {
                strRoot = Path.GetDirectoryName(strRoot);
            }

            Config clConfig = new Config(Path.Combine(strRoot, "sample", "EtsPlugIn"), m_strBase, LogLevel.Verbose);
            clConfig.Read();

            Assert.Equal(2, clConfig.clPages.Count);
            Assert.IsType<GeneralSettings>(Assert.Single(clConfig.clPages[0].clInteractionUnits));
            TButton clButton = Assert.IsType<TButton>(Assert.Single(clConfig.clPages[1].clInteractionUnits));
            Assert.Equal("Home", clConfig.clPages[1].strCaption);
            Assert.Equal("Light", clButton.strCaption);
        }
    }
}
