using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using FileHandling.Logging;

namespace TemperatureControl
{
	/// <summary>
	/// This static class reads and writes the thermostat settings from/to file.
	/// </summary>
    public static class ThermostatSettings
    {
        /// <summary>
        /// Written into the XML declaration of each file; only the format version below is checked
        /// on read.
        /// </summary>
        private const string m_cstrXmlXmlDeclarationVersion = "1.0";
        private const string m_cstrXmlFormatVersionAttributeName = "version";
        /// <summary>
        /// Read accepts only a root whose version attribute equals this value exactly, so changing
        /// it makes existing files unreadable.
        /// </summary>
        private const string m_cstrXmlFormatVersionLogLevelSettings = "1.0";

        /// <summary>
		/// This function reads the thermostat settings from file.
		/// </summary>
		/// <returns>This function returns a dictionary containing the value per setting, or a null reference
		/// if the settings file contains no settings.</returns>
		/// <param name="strFileThermostatSettings">This parameter must contain the path and the name of the settings file.</param>
		public static Dictionary<string, string> clRead(string strFileThermostatSettings)
        {
            // Every failure below, including the ones thrown here, ends up wrapped once more by
            // the outer catch, so callers always see a ThermostatSettingsException.
            try
            {
                if (false == File.Exists(strFileThermostatSettings))
                {
                    throw new ThermostatSettingsException("Thermostat settings file does not exist: " + strFileThermostatSettings);
                }

                // Create the thermostat settings dictionary.
                Dictionary<string, string> clThermostatSettings = new Dictionary<string, string>();

                // Load the file.
                XmlDocument clDocument = new XmlDocument();
                try
                {
                    // Load throws XmlException for malformed text; other errors such as IO go
                    // straight to the outer catch.
                    clDocument.Load(strFileThermostatSettings);
                }
                catch (XmlException clException)
                {
                    string strMessage = "XML is not well formed.";
                    throw new ThermostatSettingsException(strMessage, clException);
                }

                // Get the document root element.
                XmlElement clDocumentRootElement = clDocument.DocumentElement;
                if (clDocumentRootElement == null)
                {
                    throw new ThermostatSettingsException("Root element does not exist.");
                }
                // Check the document root element name.
                if (clDocumentRootElement.Name != typeof(ThermostatSettings).Name)
                {
                    // The root must be named after this class, which is also the name Write gives
                    // it.
                    throw new ThermostatSettingsException("Element not found: " + typeof(LogLevelManager).Name);
                }
                // Check the version attribute.
                if (clDocumentRootElement.HasAttribute(m_cstrXmlFormatVersionAttributeName))
                {
                    string version = clDocumentRootElement.GetAttribute(m_cstrXmlFormatVersionAttributeName);
                    if (version != m_cstrXmlFormatVersionLogLevelSettings)
                    {
                        throw new ThermostatSettingsException("Incompatible data format version: " + version);
                    }
                }
                else
                {
                    throw new ThermostatSettingsException("Attribute not found: " + m_cstrXmlFormatVersionAttributeName);
                }

                // Now read the thermostats settings.
                foreach (XmlNode clChildNode in clDocumentRootElement.ChildNodes)
                {
                    // Read the setting name.
                    string strSetting = clChildNode.Name;
                    string strValue;
                    // Read the setting value.
                    if (true == clChildNode.HasChildNodes)
                    {
                        // Only the first child's value is taken, so a setting holding nested
                        // elements or a comment before its text yields a null or partial value.
                        strValue = clChildNode.FirstChild.Value;
                    }
                    else
                    {
                        // An element with no children, such as an empty tag, is rejected rather
                        // than read as an empty string.
                        throw new ThermostatSettingsException("Log level is empty for module: " + strSetting);
                    }
                    // Add the setting and its value to the dictionary.
                    try
                    {
                        // Element names are case sensitive, so "Mode" and "mode" are two different
                        // keys; an exact repeat throws.
                        clThermostatSettings.Add(strSetting, strValue);
                    }
                    catch (ArgumentException clException)
                    {
                        string strMessage = "Module: " + strSetting + " already exists in the dictionary: clLogLevelSettings.";
                        throw new ThermostatSettingsException(strMessage, clException);
                    }
                }

                // Return the list of settings read from file.
                // Return null if no settings have been read from file.
                if (clThermostatSettings.Count > 0)
                {
                    return clThermostatSettings;
                }
                else
                {
                    // An existing, valid file with no settings gives null, not an empty
                    // dictionary, so callers must check for null.
                    return null;
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Reading log level settings failed.";
                throw new ThermostatSettingsException(strMessage, clException);
            }
        }

        /// <summary>
		/// This function writes the thermostat settings to file.
		/// </summary>
		/// <param name="strFileThermostatSettings">This parameter must contain the path and the name of the settings file.</param>
		/// <param name="clThermostatSettings">This parameter must contain a valid dictionary.</param>
		public static void Write(string strFileThermostatSettings, Dictionary<string, string> clThermostatSettings)
        {
            // The checks below reject null or empty input before the file is opened, so a bad call
            // never truncates an existing file.
            try
            {
                if (null == strFileThermostatSettings)
                {
                    throw new ThermostatSettingsException("Thermostat settings file is a null reference.");
                }
                if ("" == strFileThermostatSettings)
                {
                    throw new ThermostatSettingsException("Thermostat settings file name is empty.");
                }
                if (null == clThermostatSettings)
                {
                    throw new ThermostatSettingsException("Thermostat settings dictionary is a null reference.");
                }
                if (0 == clThermostatSettings.Count)
                {
                    throw new ThermostatSettingsException("Thermostat settings dictionary is empty.");
                }

                // Build the XML document before the file is opened.
                {
                    // Create the XML document.
                    XmlDocument clDocument = new XmlDocument();
                    // Setting elements get the same namespace as the root; Read compares names
                    // only, so the namespace is not checked on load.
                    string strNamespace = typeof(LogLevelManager).Namespace;

                    // Create the document root element.
                    XmlElement clDocumentRootElement = clDocument.CreateElement(typeof(ThermostatSettings).Name, strNamespace);
                    clDocument.AppendChild(clDocumentRootElement);

                    // Add the format version attribute to the document root element.
                    clDocumentRootElement.SetAttribute(m_cstrXmlFormatVersionAttributeName, m_cstrXmlFormatVersionLogLevelSettings);

                    // Create the XML declaration.
                    XmlDeclaration clDeclaration = clDocument.CreateXmlDeclaration(m_cstrXmlXmlDeclarationVersion, null, null);
                    // The declaration, and then the two comments, go before the root, so the file
                    // starts with the declaration.
                    clDocument.InsertBefore(clDeclaration, clDocumentRootElement);

                    // Insert comments at the beginning of the document.
                    XmlComment clComment = clDocument.CreateComment("Thermostat settings.");
                    clDocument.InsertBefore(clComment, clDocumentRootElement);

                    // The timestamp uses the current culture's format and is for people only; Read
                    // skips it.
                    clComment = clDocument.CreateComment("File generated: " + DateTime.Now.ToString());
                    clDocument.InsertBefore(clComment, clDocumentRootElement);

                    // Add the thermostat settings to the document.
                    foreach (string strSection in clThermostatSettings.Keys)
                    {
                        // Get the setting name.
                        string strSetting = strSection;

                        // Add the setting element.
                        string strValue = clThermostatSettings[strSection].ToString();
                        // Each key becomes an element name, so a key that is not a valid XML name
                        // throws here and stops the write.
                        XmlElement clSetting = clDocument.CreateElement(strSetting, strNamespace);

                        // Add the setting value.
                        XmlText clValue = clDocument.CreateTextNode(strValue);
                        clSetting.AppendChild(clValue);

                        // Add the setting to the root element.
                        clDocumentRootElement.AppendChild(clSetting);
                    }

                    // Write the document.
                    try
                    {
                        // Create the XML text writer.
                        using (XmlTextWriter clTextWriter = new XmlTextWriter(strFileThermostatSettings, new UTF8Encoding()))
                        {
                            // Formatting must be set before Save writes anything.
                            clTextWriter.Formatting = Formatting.Indented;
                            clDocument.Save(clTextWriter);
                        }
                    }
                    catch (XmlException clException)
                    {
                        string strMessage = "XML is not well formed.";
                        throw new ThermostatSettingsException(strMessage, clException);
                    }
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Writing log level settings failed.";
                throw new ThermostatSettingsException(strMessage, clException);
            }
        }
    }
}
