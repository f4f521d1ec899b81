using System.Runtime.InteropServices;
using System.IO;

namespace DeviceSettings
{
	/// <summary>
	/// Registeres Fonts
	/// </summary>
    internal static class FontHandler
	{
		/// <summary>
		/// AddFontResource returns 0 on failure; the error code is then read by GetLastError.
		/// </summary>
		[DllImport("coredll.dll")]
		private static extern int AddFontResource( string lpFileName);
		[DllImport("coredll.dll")]
		private static extern bool RemoveFontResource(string lpFileName);
        [DllImport("coredll.dll")]
		private static extern uint GetLastError();


		/// <summary>
		/// Install all fonts in a given directory
		/// <param name="strFontDirectory">Directory used to search WinFonts</param>
		/// </summary>
        public static void RegisterFonts(string strFontDirectory)
		{
			// look for font folder
			if (Directory.Exists(strFontDirectory))
			{
				// install all collected fonts in consumption directory
				foreach (string file in Directory.GetFiles(strFontDirectory, "*.ttc"))
				{
					// The first failing file throws and stops the loop, so later fonts in the
					// folder stay unregistered.
					sdwAddFont(file);
				}
				// .ttc collections are registered before single .ttf files; a missing folder is
				// skipped silently.
				foreach (string file in Directory.GetFiles(strFontDirectory, "*.ttf"))
				{
					sdwAddFont(file);
				}
			}
		}

        /// <summary>
        /// Add a font resource
        /// </summary>
        /// <param name="strFilePath">full qualified path to the 
        /// font file (*.ttf, *.ttc)</param>
        /// <returns>font name</returns>
        public static string strAddFont(string strFilePath)
        {
            int res = AddFontResource(strFilePath);
            if (res == 0)
            {
                uint lastError = GetLastError();
                throw new DeviceSettingsException("Error while registering font. WinAPI Error Code: " + lastError.ToString());
            }

            // The font name is read from the file after registration succeeds.
            FontFileHandling.FontFile filFile = new FontFileHandling.FontFile(strFilePath);
            
            return filFile.strFontName;
        }


        //-----------------------------------------------------------------------------
        // NAME:        RemoveFont
        // DESCRIPTION: remove a font, using the standard Windows CE API.
        // INPUT:       font file path
        // RETURN:      nothig
        //-----------------------------------------------------------------------------
        public static void RemoveFont(string strFilePath)
        {
            // Throws DeviceSettingsException carrying the error code; the font stays registered
            // when removal fails.
            if (!RemoveFontResource(strFilePath))
            {
                uint lastError = GetLastError();
                throw new DeviceSettingsException("Error while removing font. WinAPI Error Code: " + lastError.ToString());
            }
        }

        //-----------------------------------------------------------------------------
        // NAME:        sdwAddFont
        // DESCRIPTION: adds a TrueType font, using the standard Windows CE API.
        // INPUT:       font file name
        // RETURN:      the result of calling WindosCE AddFontResource function.
        //-----------------------------------------------------------------------------
        private static int sdwAddFont(string strFileName)
        {
            int iResult = AddFontResource(strFileName);
            if (iResult == 0)
            {
                uint lastError = GetLastError();
                throw new DeviceSettingsException("Error while registering font. WinAPI Error Code: " + lastError.ToString());
            }
            return (iResult);
        }    
	}
}
