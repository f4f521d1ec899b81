using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace FileHandling.Logging
{
    /// <summary>
    /// Reads and writes a flat map from module name to LogLevel. The root is LogLevelManager with
    /// version="1.0", and it holds one child element per module whose text is the level name.
    /// </summary>
    public static class LogLevelManager
    {
        private const string m_cstrXmlXmlDeclarationVersion = "1.0";
        private const string m_cstrXmlFormatVersionAttributeName = "version";
        private const string m_cstrXmlFormatVersionLogLevelSettings = "1.0";

        /// <summary>
        /// Returns one dictionary entry per child of the root, or null when the root has none,
        /// never an empty dictionary. Every failure, including a missing file, surfaces as "Reading
        /// log level settings failed." with the cause inside.
        /// </summary>
        public static Dictionary<string, LogLevel> clRead(string strFileLogLevelSettings)
        {
            try
            {
                // Check if the log level file does not exist
                if (!File.Exists(strFileLogLevelSettings))
                {
                    throw new Exceptions.LogLevelManagerException("Log level file does not exist: " + strFileLogLevelSettings);
                }

                // Create a dictionary to read in log level settings
                Dictionary<string, LogLevel> clLogLevelSettings = new Dictionary<string, LogLevel>();

                // Using a XML document like the internal representation of the log level file
                XmlDocument clDocument = new XmlDocument();
                // With a null resolver, no external DTDs or entities are fetched while the file
                // loads.
                clDocument.XmlResolver = null;

                // Check if the log level file is not well formed and cannot be loaded
                try
                {
                    // Load the log level file into the internal representation
                    clDocument.Load(strFileLogLevelSettings);
                }
                catch (XmlException clException)
                {
                    string clMessage = "XML is not well formed.";
                    throw new Exceptions.LogLevelManagerException(clMessage, clException);
                }

                // Read out the document element
                XmlElement clDocumentElement = clDocument.DocumentElement;
                // Check if the document does not exist trough a structural problem
                if (clDocumentElement == null)
                {
                    throw new Exceptions.LogLevelManagerException("Root element does not exist.");
                }
                // Check if the document element name is not appropriate for log level files
                if (clDocumentElement.Name != typeof(LogLevelManager).Name)
                {
                    throw new Exceptions.LogLevelManagerException("Element not found: " + typeof(LogLevelManager).Name);
                }

                // Check if document element has the attribute log file version and is appropriate
                if (clDocumentElement.HasAttribute(m_cstrXmlFormatVersionAttributeName) == true)
                {
                    string strAttribute = clDocumentElement.GetAttribute(m_cstrXmlFormatVersionAttributeName);
                    if (strAttribute != m_cstrXmlFormatVersionLogLevelSettings)
                    {
                        throw new Exceptions.LogLevelManagerException("Incompatible data format version: " + strAttribute);
                    }
                }
                else
                {
                    throw new Exceptions.LogLevelManagerException("Attribute not found: " + m_cstrXmlFormatVersionAttributeName);
                }

                // Read the log level settings
                foreach (XmlNode clNode in clDocumentElement.ChildNodes)
                {
                    // Get the name of the log file from the XML element
                    string strFileLog = clNode.Name;

                    // Check if the element contains a log level entry of the log file
                    if (clNode.HasChildNodes == false)
                    {
                        throw new Exceptions.LogLevelManagerException("Log level is empty for module: " + strFileLog);
                    }

                    // Get the log level of the log file from the XML element
                    LogLevel eLogLevel;
                    // Check if a string is used to set a equivalent log level enumeration constant
                    try
                    {
                        // The parse ignores case, so "debug" and "Debug" both match. Enum.Parse
                        // also accepts numeric strings.
                        eLogLevel = (LogLevel)Enum.Parse(typeof(LogLevel), clNode.FirstChild.Value, true);
                    }
                    catch (ArgumentException clException)
                    {
                        string strMessage = "Log level can not be converted: " + clNode.FirstChild.Value;
                        throw new Exceptions.LogLevelManagerException(strMessage, clException);
                    }

                    // Check if log level already exist for the log file
                    try
                    {
                        // Add throws on a duplicate key, so a module listed twice fails the whole
                        // read instead of the last entry winning. Keys compare case-sensitively,
                        // like XML names.
                        clLogLevelSettings.Add(strFileLog, eLogLevel);
                    }
                    catch (ArgumentException clException)
                    {
                        string strMessage = "Module: " + strFileLog + " already exists in the dictionary: clLogLevelSettings.";
                        throw new Exceptions.LogLevelManagerException(strMessage, clException);
                    }
                }

                // An empty root gives null, so callers must check for null rather than for Count
                // == 0.
                if (clLogLevelSettings.Count > 0)
                {
                    // Return dictionary containing log level settings
                    return clLogLevelSettings;
                }
                else
                {
                    // Return null reference of no log level settings were available
                    return null;
                }
            }
            // Check if any error occurred
            catch (Exception clException)
            {
                string strMessage = "Reading log level settings failed.";
                throw new Exceptions.LogLevelManagerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Overwrites the whole file. A null or empty path, or a null or empty map, throws before
        /// the file is opened. Every failure surfaces as "Writing log level settings failed."
        /// </summary>
        public static void Write(string strFileLogLevelSettings, Dictionary<string, LogLevel> clLogLevelSettings)
        {
            try
            {
                // Check if the log level settings file is not a null reference
                if (strFileLogLevelSettings == null)
                {
                    throw new Exceptions.LogLevelManagerException("Log level settings file is a null reference.");
                }
                // Check if the log level settings file name is not empty
                if (strFileLogLevelSettings == "")
                {
                    throw new Exceptions.LogLevelManagerException("Log level settings file name is empty.");
                }

                // Check if the log level settings dictionary is not a null reference
                if (clLogLevelSettings == null)
                {
                    throw new Exceptions.LogLevelManagerException("Log level settings dictionary is a null reference.");
                }
                // Check if the log level settings dictionary is not empty
                if (clLogLevelSettings.Count == 0)
                {
                    throw new Exceptions.LogLevelManagerException("Log level settings dictionary is empty.");
                }

                // Create a XML text writer using UTF-8 format; it writes to memory, so the file keeps its
                // previous settings until the whole document is written
                MemoryStream clStream = new MemoryStream();
                using (XmlTextWriter clWriter = new XmlTextWriter(clStream, new UTF8Encoding()))
                {
                    #region Create a XML document representing the log level settings

                    // Create a XML document like the internal representation of the XML file.
                    XmlDocument clDocument = new XmlDocument();

                    // Create a XML element as the document element
                    string strNamespace = typeof(LogLevelManager).Namespace;
                    XmlElement clDocumentElement = clDocument.CreateElement(typeof(LogLevelManager).Name, strNamespace);
                    clDocument.AppendChild(clDocumentElement);

                    // Set the XML format version as an attribute of the document element
                    clDocumentElement.SetAttribute(m_cstrXmlFormatVersionAttributeName, m_cstrXmlFormatVersionLogLevelSettings);

                    // Create a XML declaration and insert it into the document before the document element
                    XmlDeclaration clDeclaration = clDocument.CreateXmlDeclaration(m_cstrXmlXmlDeclarationVersion, null, null);
                    clDocument.InsertBefore(clDeclaration, clDocumentElement);

                    // Create a comment node and insert it into the document before the document element
                    XmlComment clComment = clDocument.CreateComment("Log level settings of dedicated log files.");
                    clDocument.InsertBefore(clComment, clDocumentElement);

                    // Create a comment node and insert it into the document before the document element
                    clComment = clDocument.CreateComment("File generated: " + DateTime.Now.ToString());
                    clDocument.InsertBefore(clComment, clDocumentElement);

                    // Create the log level settings XML document
                    foreach (string strKey in clLogLevelSettings.Keys)
                    {
                        // Create a XML element named after the log file
                        string strFileLog = strKey;
                        // The member name from ToString is the text that clRead parses back.
                        string strFileLogLevel = clLogLevelSettings[strKey].ToString();

                        // Each key becomes an element name, so keys must be valid XML names or the
                        // write fails.
                        XmlElement clElement = clDocument.CreateElement(strFileLog, strNamespace);
                        XmlText clText = clDocument.CreateTextNode(strFileLogLevel);
                        clElement.AppendChild(clText);
                        clDocumentElement.AppendChild(clElement);
                    }

                    #endregion

                    // Check if the XML document is not well formed and cannot be saved
                    try
                    {
                        // Use indentation for readability
                        clWriter.Formatting = Formatting.Indented;
                        // Save XML document
                        clDocument.Save(clWriter);
                    }
                    catch (XmlException clException)
                    {
                        string clMessage = "XML is not well formed.";
                        throw new Exceptions.LogLevelManagerException(clMessage, clException);
                    }
                }
                File.WriteAllBytes(strFileLogLevelSettings, clStream.ToArray());
            }
            // Check if any error occurred
            catch (Exception clException)
            {
                string strMessage = "Writing log level settings failed.";
                throw new Exceptions.LogLevelManagerException(strMessage, clException);
            }
        }
    }
}
