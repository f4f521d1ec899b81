using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

namespace FileHandling.Logging
{
    /// <summary>
    /// Keeps an XML log file whose root holds at most a set number of entries. Every write loads,
    /// changes and saves the whole file under a lock that belongs to this instance, so it orders
    /// the writers of this instance only.
    /// </summary>
    public class FileLoggerXml
    {
        //! Maximum number of log file entries
        public const uint cdwLogFileEntryCountMax = 10000;
        //! Minimum number of log file entries
        public const uint cdwLogFileEntryCountMin = 1;
        //! Default number of log file entries
        public const uint cdwLogFileEntryCountDefault = 100;

        //! Log file entry delimiter
        public const string cstrDelimiter = "-------------------------------------------------";

        //! Log file version string in XML declaration
        private const string m_cstrXmlDeclarationVersionAttributeValue = "1.0";
        //! Log file version attribute name
        public const string cstrXmlFormatVersionAttributeName = "version";
        //! Log file version
        public const string cstrXmlFormatVersionAttributeValue = "1.0";
        //! Log entry XML element name
        public const string cstrXmlElementNameLogEntry = "Entry";
        //! Log entry time stamp XML element name
        public const string cstrXmlElementNameLogEntryTimeStamp = "TimeStamp";
        //! Log entry data XML element name
        public const string cstrXmlElementNameLogEntryData = "Data";

        private string m_strLogFile;
        private bool m_boTimeStampEnabled;
        private uint m_dwLogFileEntryCountMax;
        private object m_clLogFileAccessLock;

        /// <summary>
        /// Uses the defaults: time stamps on and 100 entries (cdwLogFileEntryCountDefault).
        /// </summary>
        public FileLoggerXml(string strLogFile)
        {
            const uint dwLogFileEntryCountMax = cdwLogFileEntryCountDefault;
            const bool boTimeStampEnabled = true;

            FileLoggerXmlConstructor(strLogFile, boTimeStampEnabled, dwLogFileEntryCountMax);
        }

        /// <summary>
        /// dwLogFileEntryCountMax must lie in 1..10000 inclusive, or construction throws.
        /// </summary>
        public FileLoggerXml(string strLogFile, bool boTimeStampEnabled, uint dwLogFileEntryCountMax)
        {
            FileLoggerXmlConstructor(strLogFile, boTimeStampEnabled, dwLogFileEntryCountMax);
        }

        private void FileLoggerXmlConstructor(string strLogFile, bool boTimeStampEnabled, uint dwLogFileEntryCountMax)
        {
            try
            {
                // Check if the log file is a null reference
                if (strLogFile == null)
                {
                    throw new Exceptions.FileLoggerXmlException("Logfile must not be a null reference.");
                }

                // Check if the log file contains any valid path or filename, first approach
                if (Path.GetFileName(strLogFile) == "")
                {
                    // Reached for paths that end in a directory separator, such as "logs\", which
                    // name no file.
                    throw new Exceptions.FileLoggerXmlException("Logfile contains no valid filename.");
                }
                // Set and get an absolute path of the log file, second approach
                m_strLogFile = Path.GetFullPath(strLogFile);

                // Get the path of the log file
                string strLogFilePath = Path.GetDirectoryName(m_strLogFile);
                // Check if the log file path does not exist
                if (Directory.Exists(strLogFilePath) == false)
                {
                    // Create the path of the log file
                    Directory.CreateDirectory(strLogFilePath);
                }

                m_boTimeStampEnabled = boTimeStampEnabled;

                // Check the maximum number of log file entries
                if (dwLogFileEntryCountMax < cdwLogFileEntryCountMin)
                {
                    throw new Exceptions.FileLoggerXmlException("Number of log file entries underflow " +
                        "(min. = " + cdwLogFileEntryCountMin + ").");
                }
                // Both limits are inclusive, so 1 and 10000 are accepted.
                if (dwLogFileEntryCountMax > cdwLogFileEntryCountMax)
                {
                    throw new Exceptions.FileLoggerXmlException("Number of log file entries overflow " +
                        "(max. = " + cdwLogFileEntryCountMax + ").");
                }
                m_dwLogFileEntryCountMax = dwLogFileEntryCountMax;

                // Initialize the log file access lock
                m_clLogFileAccessLock = new object();
            }
            // Check if any error occurred
            catch (Exception clException)
            {
                // Wraps every failure above, including this method's own FileLoggerXmlException,
                // so callers always see this message outermost.
                string strMessage = "Creating XML file logger failed.";
                throw new Exceptions.FileLoggerXmlException(strMessage, clException);
            }
        }

        /// <summary>
        /// Builds a document with no entries: the declaration, two comments, then a root named
        /// after this class in this class's namespace, with version="1.0". The name must stay in
        /// step with the root check in clLogFileLoad.
        /// </summary>
        private XmlDocument clLogFileCreate()
        {
            try
            {
                // Debug output
                Debug.WriteLine(this.ToString() + ".clLogFileCreate()");

                // Create a XML document like the internal representation of the XML file.
                XmlDocument clDocument = new XmlDocument();

                // Create a XML element as the document element.
                XmlElement clDocumentElement = clDocument.CreateElement(this.GetType().Name, this.GetType().Namespace);
                // The root is appended first because it serves as the reference node when the
                // declaration and comments are inserted before it.
                clDocument.AppendChild(clDocumentElement);

                // Set the XML format version as an attribute of the document element.
                clDocumentElement.SetAttribute(cstrXmlFormatVersionAttributeName, cstrXmlFormatVersionAttributeValue);

                // Create a XML declaration and insert it the document before the document element.
                XmlDeclaration clDeclaration = clDocument.CreateXmlDeclaration(m_cstrXmlDeclarationVersionAttributeValue,
                    null, null);
                clDocument.InsertBefore(clDeclaration, clDocumentElement);

                // Create a comment node and insert it the document before the document element.
                XmlComment clComment = clDocument.CreateComment("Logging data.");
                // Inserting each node before the root keeps insertion order: declaration, "Logging
                // data.", then "File generated".
                clDocument.InsertBefore(clComment, clDocumentElement);

                // Create a comment node and insert it the document before the document element.
                clComment = clDocument.CreateComment("File generated: " + DateTime.Now.ToString());
                clDocument.InsertBefore(clComment, clDocumentElement);

                return clDocument;
            }
            // Check if any error occurred
            catch (Exception clException)
            {
                string strMessage = "Creating log file failed.";
                throw new Exceptions.FileLoggerXmlException(strMessage, clException);
            }
        }

        /// <summary>
        /// Returns the existing file only if its root name and version match. A missing file yields
        /// a fresh empty document instead of an error. A failed check throws
        /// FileLoggerXmlException, which WriteLine catches so it can start over.
        /// </summary>
        private XmlDocument clLogFileLoad()
        {
            // Check if log file does exist
            if (File.Exists(m_strLogFile) == true)
            {
                // Use a XML document like the internal representation of the log file
                XmlDocument clDocument = new XmlDocument();
                // With a null resolver, no external DTDs or entities are fetched while the file
                // loads.
                clDocument.XmlResolver = null;

                // Check if the log file is not well formed and cannot be loaded
                try
                {
                    // Load the log file into the internal representation
                    clDocument.Load(m_strLogFile);
                }
                catch (XmlException clException)
                {
                    string clMessage = "XML is not well formed.";
                    throw new Exceptions.FileLoggerXmlException(clMessage, clException);
                }

                // Read out the document element
                XmlElement clDocumentElement = clDocument.DocumentElement;
                // Check if the document does not exist trough a structural problem
                if (clDocumentElement == null)
                {
                    throw new Exceptions.FileLoggerXmlException("Root element does not exist.");
                }
                // Check if the document element name is not appropriate for log files
                if (clDocumentElement.Name != this.GetType().Name)
                {
                    throw new Exceptions.FileLoggerXmlException("Element not found: " + this.GetType().Name);
                }

                // Check if document element has the attribute log file version and is appropriate
                if (clDocumentElement.HasAttribute(cstrXmlFormatVersionAttributeName) == true)
                {
                    string strAttribute = clDocumentElement.GetAttribute(cstrXmlFormatVersionAttributeName);
                    if (strAttribute != cstrXmlFormatVersionAttributeValue)
                    {
                        throw new Exceptions.FileLoggerXmlException("Incompatible data format version: " + strAttribute);
                    }
                }
                else
                {
                    throw new Exceptions.FileLoggerXmlException("Attribute not found: " + cstrXmlFormatVersionAttributeName);
                }

                // Return the document if it is loaded sucessfully and is entirly valid
                return clDocument;
            }
            else
            {
                Debug.WriteLine("Log file does not exist: " + m_strLogFile);

                // This is used for automatic recovery when the specified log file does not exist
                return clLogFileCreate();
            }
        }

        /// <summary>
        /// Adds one Entry as the last child of the root, holding an optional TimeStamp and then
        /// Data.
        /// </summary>
        private void LogFileAppendEntry(XmlDocument clDocument, string strLogEntry)
        {
            try
            {
                // Set the XML document element
                XmlElement clElementDocument = clDocument.DocumentElement;
                // Set the XML namespace
                string strNamespace = this.GetType().Namespace;

                // Create a XML element representing the log file entry
                XmlElement clElement = clDocument.CreateElement(cstrXmlElementNameLogEntry, strNamespace);
                clElementDocument.AppendChild(clElement);
                XmlElement clElementLogEntry = clElement;

                // Check if time stamp is enabled
                if (m_boTimeStampEnabled == true)
                {
                    // Create a XML element representing the log file entry time stamp
                    clElement = clDocument.CreateElement(cstrXmlElementNameLogEntryTimeStamp, strNamespace);
                    // Local time in the current culture's default format, so the text form can
                    // differ between machines and does not sort chronologically.
                    XmlText clText = clDocument.CreateTextNode(DateTime.Now.ToString());
                    clElement.AppendChild(clText);
                    clElementLogEntry.AppendChild(clElement);
                }

                // Create a XML element representing the log file entry data
                clElement = clDocument.CreateElement(cstrXmlElementNameLogEntryData, strNamespace);
                // A text node is escaped on save, so markup characters in strLogEntry stay literal
                // text.
                XmlText clData = clDocument.CreateTextNode(strLogEntry);
                clElement.AppendChild(clData);
                clElementLogEntry.AppendChild(clElement);
            }
            // Check if any error occurred
            catch (Exception clException)
            {
                string strMessage = "Appending log file entry failed.";
                throw new Exceptions.FileLoggerXmlException(strMessage, clException);
            }
        }

        /// <summary>
        /// Drops the oldest children until at most m_dwLogFileEntryCountMax remain. For example,
        /// with a maximum of 100 and 101 children, only the first is removed. Every child node of
        /// the root counts, not only Entry elements.
        /// </summary>
        private void LogFileResize(XmlDocument clDocument)
        {
            try
            {
                // Set the XML document element
                XmlElement clDocumentElement = clDocument.DocumentElement;

                // Check if the log file exceeds the maximum number of entries
                while (clDocumentElement.ChildNodes.Count > m_dwLogFileEntryCountMax)
                {
                    // Remove pre-entries
                    clDocumentElement.RemoveChild(clDocumentElement.FirstChild);
                }
            }
            // Check if any error occurred
            catch (Exception clException)
            {
                string strMessage = "Resizing log file failed.";
                throw new Exceptions.FileLoggerXmlException(strMessage, clException);
            }
        }

        /// <summary>
        /// Rewrites the file in full, because the writer creates or truncates it on opening. new
        /// UTF8Encoding() writes no byte order mark.
        /// </summary>
        private void LogFileSave(XmlDocument clDocument)
        {
            try
            {
                // Create a XML text writer using UTF-8 format
                using (XmlTextWriter clWriter = new XmlTextWriter(m_strLogFile, new UTF8Encoding()))
                {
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
                        throw new Exceptions.FileLoggerXmlException(clMessage, clException);
                    }
                }
            }
            // Check if any error occurred
            catch (Exception clException)
            {
                string strMessage = "Saving log file failed.";
                throw new Exceptions.FileLoggerXmlException(strMessage, clException);
            }
        }

        /// <summary>
        /// Replaces the file with an empty document under the same lock as WriteLine, so a clear
        /// never interleaves with a write from this instance.
        /// </summary>
        public void Clear()
        {
            try
            {
                // Check if the logging file is occupied by another method first
                lock (m_clLogFileAccessLock)
                {
                    // Create an empty log file
                    XmlDocument clDocument = clLogFileCreate();
                    // Save changes to the log file
                    LogFileSave(clDocument);
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Clearing log file failed.";
                throw new Exceptions.FileLoggerXmlException(strMessage, clException);
            }
        }

        /// <summary>
        /// Each call rereads and rewrites the whole file, so its cost grows with the entry count,
        /// up to 10000. The order is load, append, trim, save, so the new entry counts toward the
        /// limit before the oldest is dropped. A null entry throws. Every failure surfaces as
        /// "Writing log file failed." with the cause inside.
        /// </summary>
        public void WriteLine(string strLogEntry)
        {
            try
            {
                // Check if the logging file is occupied by another method first
                lock (m_clLogFileAccessLock)
                {
                    // Check if the log file entry is empty (null)
                    if (strLogEntry == null)
                    {
                        throw new Exceptions.FileLoggerTxtException("Log file entry must not be a null reference.");
                    }

                    // Output log file entry to the user console
                    Debug.WriteLine(strLogEntry);

                    // Read log file
                    XmlDocument clDocument;
                    try
                    {
                        // A file that fails to load is replaced by a fresh document, and its old
                        // entries are lost at the next save.
                        clDocument = clLogFileLoad();
                    }
                    // Check if any error occurred within the above log access
                    catch (Exceptions.FileLoggerXmlException clException)
                    {
                        // This is used for automatic recovery from XML errors
                        string strMessage = "The log file was not loaded sucessfully.";
                        // Gathers the messages of the whole inner-exception chain, outermost
                        // first.
                        for (Exception clExceptionInner = clException; clExceptionInner != null; clExceptionInner = clExceptionInner.InnerException)
                        {
                            strMessage += "\n" + clExceptionInner.Message;
                        }
                        Debug.WriteLine(strMessage);

                        clDocument = clLogFileCreate();
                    }
                    // Write log file entry to the log file
                    LogFileAppendEntry(clDocument, strLogEntry);
                    // Resize the log file if necessary after new log entries are appended
                    LogFileResize(clDocument);
                    // Save changes to the log file
                    LogFileSave(clDocument);
                }
            }
            catch (Exception clException)
            {
                string strMessage = "Writing log file failed.";
                throw new Exceptions.FileLoggerXmlException(strMessage, clException);
            }
        }
    }
}
