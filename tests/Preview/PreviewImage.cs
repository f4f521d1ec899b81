using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Tests.Configuration;

namespace Tests.Preview
{
    /// <summary>
    /// Writes a configuration image for the preview: the sample's skin (sample/EtsPlugIn/System), general
    /// settings (landscape, no passwords, start page 1, navigation page 6 linking the others), a function page "Home" of 13 buttons (two sub pages)
    /// with a browser shortcut button, and the four predefined pages: thermostat (2), presence simulation (3),
    /// time switch (4, one channel with one switch time at 06:30 on Monday) and, when asked, alarms (5: its
    /// page polls for alarms on a timer as long as the process runs, so its window is left open). Texts in
    /// English (language 1) and German (language 2).
    /// </summary>
    internal static class PreviewImage
    {
        public const ushort cwHomePage = 1, cwThermostatPage = 2, cwPresencePage = 3, cwTimeSwitchPage = 4, cwAlarmPage = 5, cwMenuPage = 6;
        public const ushort cwTextHome = 1, cwTextLight = 2, cwTextWeather = 3, cwTextLink = 4, cwTextMenu = 5;

        public static string strWrite(string strDirectory, bool boGeneralSettings, bool boAlarmPage)
        {
            CopyDirectory(Path.Combine(strSampleDirectory(), "System"), Path.Combine(strDirectory, "System"));
            WriteTexts(strDirectory, 1, "en=English", "Home", "Light", "Weather", "http://127.0.0.1/weather", "Menu",
                "Thermostat", "Presence", "Time switch", "Alarms");
            WriteTexts(strDirectory, 2, "de=Deutsch", "Start", "Licht", "Wetter", "http://127.0.0.1/wetter", "Menü",
                "Thermostat", "Anwesenheit", "Zeitschaltuhr", "Alarme");

            // The shortcut button first, as the designer writes it: it stands on the first sub page's bar,
            // which every further sub page copies.
            List<byte[]> clHomeUnits = new List<byte[]>();
            clHomeUnits.Add(abButton(cwTextWeather, 224, cwTextLink, 0xFFFF));
            for (int i = 0; i < 13; i++)
            {
                clHomeUnits.Add(abButton(cwTextLight, 0, ConfigImage.cwNoText, (ushort)i));
            }

            List<byte[]> clPages = new List<byte[]>();
            if (boGeneralSettings)
            {
                clPages.Add(ConfigImage.abPage(0x20, ConfigImage.cwNoText, 0x10, abGeneralSettings()));
            }
            // Page with the shortcut bar visible (the browser button stands there).
            clPages.Add(ConfigImage.abBlock(0x21, cwTextHome, new byte[] { 1, 0, (byte)cwHomePage, 0xFF, 0xFF, 1, 0, 0xFF, 0xFF }, clHomeUnits.ToArray()));
            // The navigation page (the main bar's Home) links every other page.
            clPages.Add(ConfigImage.abPage(0x22, cwTextMenu, cwMenuPage, abButton(cwTextHome, 208, ConfigImage.cwNoText, 0xFFFF, cwHomePage),
                abButton(cwTextMenu + 1, 208, ConfigImage.cwNoText, 0xFFFF, cwThermostatPage),
                abButton(cwTextMenu + 2, 208, ConfigImage.cwNoText, 0xFFFF, cwPresencePage),
                abButton(cwTextMenu + 3, 208, ConfigImage.cwNoText, 0xFFFF, cwTimeSwitchPage),
                abButton(cwTextMenu + 4, 208, ConfigImage.cwNoText, 0xFFFF, cwAlarmPage)));
            clPages.Add(ConfigImage.abPage(0x23, ConfigImage.cwNoText, cwThermostatPage, ConfigImage.abBlock(0x40, ConfigImage.cwNoText, abThermostat())));
            clPages.Add(ConfigImage.abPage(0x23, ConfigImage.cwNoText, cwPresencePage,
                ConfigImage.abBlock(0x46, ConfigImage.cwNoText, new byte[] { 0, 0, 0, 0, 20, 0xFF, 0xFF },
                    ConfigImage.abBlock(0x47, cwTextLight, new byte[] { 0, 0, 1, 0xFF, 0xFF }))));
            clPages.Add(ConfigImage.abPage(0x23, ConfigImage.cwNoText, cwTimeSwitchPage,
                ConfigImage.abBlock(0x41, ConfigImage.cwNoText, new byte[] { 1, 0, 0xFF, 0xFF, 0, 30, 0xFF, 0xFF },
                    ConfigImage.abBlock(0x42, cwTextLight, new byte[] { 0, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0, 0, 0, 31, 0xFF, 0xFF },
                        ConfigImage.abBlock(0x43, ConfigImage.cwNoText, new byte[] { 0, 0, 0, 1, 6, 30, 0, 0x01 })))));
            if (boAlarmPage)
            {
                clPages.Add(ConfigImage.abPage(0x23, ConfigImage.cwNoText, cwAlarmPage,
                    ConfigImage.abBlock(0x44, ConfigImage.cwNoText, new byte[] { 0, 10, 0, 0xFF, 0xFF, 0 })));
            }
            return ConfigImage.strWrite(strDirectory, 0x0202, 0, clPages.ToArray());
        }

        /// <summary>
        /// Button (block size 39): caption, function (0 switch, 208 navigation, 224 browser), browser link text,
        /// external object, destination page.
        /// </summary>
        private static byte[] abButton(ushort wCaption, byte bFunction, ushort wLink, ushort wObject, ushort wDestination = 0xFFFF)
        {
            byte[] abPayload = { 1, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                0, 1, bFunction, 0, 0, (byte)(wDestination >> 8), (byte)wDestination, (byte)(wLink >> 8), (byte)wLink, 0, 0, 0xFF, 0xFF, 0, 0,
                (byte)(wObject >> 8), (byte)wObject, 0xFF, 0xFF };
            return ConfigImage.abBlock(0x30, wCaption, abPayload);
        }

        /// <summary>General settings of language 1, start page 1: fonts 11/13/14, landscape, no password.</summary>
        private static byte[] abGeneralSettings()
        {
            byte[] abBlock = ConfigImage.abGeneralSettings(1, cwHomePage);
            abBlock[5 + 1] = (byte)cwMenuPage;
            // Payload offsets (the block's header is 5 bytes): runtime language change, FTP, extended
            // character set, font sizes and styles, orientation, the scene, shutter, button settings and
            // every password flag.
            int[] aiZero = { 8, 9, 10, 19, 23, 25, 27, 28, 47, 54, 55, 56, 57, 58, 61, 64, 67, 70, 73, 76, 79, 82, 85, 88, 91 };
            foreach (int i in aiZero)
            {
                abBlock[5 + i] = 0;
            }
            abBlock[5 + 22] = 11;
            abBlock[5 + 24] = 13;
            abBlock[5 + 26] = 14;
            return abBlock;
        }

        /// <summary>Thermostat (68 bytes): heating, base set point 21 °C, the other values 0.</summary>
        private static byte[] abThermostat()
        {
            byte[] abPayload = new byte[68];
            abPayload[2] = 1;
            abPayload[11] = 21;
            abPayload[64] = 0;
            abPayload[65] = 40;
            abPayload[66] = 0xFF;
            abPayload[67] = 0xFF;
            return abPayload;
        }

        private static void WriteTexts(string strDirectory, ushort wLanguage, params string[] astrTexts)
        {
            string strFolder = Path.Combine(strDirectory, "txt", "X" + wLanguage.ToString("X4"));
            Directory.CreateDirectory(strFolder);
            for (int i = 0; i < astrTexts.Length; i++)
            {
                File.WriteAllText(Path.Combine(strFolder, "X" + i.ToString("X4") + ".txt"), astrTexts[i] + "\r\n", Encoding.UTF8);
            }
        }

        private static string strSampleDirectory()
        {
            string strRoot = Path.GetDirectoryName(typeof(PreviewImage).Assembly.Location);
            while (!Directory.Exists(Path.Combine(strRoot, "sample")))
            {
                strRoot = Path.GetDirectoryName(strRoot);
            }
            return Path.Combine(strRoot, "sample", "EtsPlugIn");
        }

        private static void CopyDirectory(string strSource, string strDestination)
        {
            Directory.CreateDirectory(strDestination);
            foreach (string strFile in Directory.GetFiles(strSource))
            {
                File.Copy(strFile, Path.Combine(strDestination, Path.GetFileName(strFile)));
            }
            foreach (string strFolder in Directory.GetDirectories(strSource))
            {
                CopyDirectory(strFolder, Path.Combine(strDestination, Path.GetFileName(strFolder)));
            }
        }
    }
}
