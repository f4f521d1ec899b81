/*
 * Keeps a capped XML log file. Every WriteLine call runs under a per-instance lock. It loads the
 * whole file, or starts a new document if the file is missing or unreadable, then appends one
 * Entry element, drops the oldest root children beyond the configured maximum and rewrites the
 * file. The root element carries the class name, its namespace and a version attribute, and
 * loading rejects files whose root name or version differ. Clear replaces the file with an empty
 * document. Failures surface as FileLoggerXmlException wrapping the cause.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

using FileHandling.Logging.Exceptions;

namespace FileHandling.Logging
{
/// <summary>
/// Writes log entries to an XML log file with a limited number of entries.
/// </summary>
public class FileLoggerXml
{
  #region Constant Data

  /// <summary>
  /// Allowed range for the entry cap, checked in the constructor; the one-argument constructor uses
  /// the default of 100.
  /// </summary>
  public const uint cdwLogFileEntryCountMax     = 10000;
  public const uint cdwLogFileEntryCountMin     = 1;
  public const uint cdwLogFileEntryCountDefault = 100;

  /// <summary>
  /// XML delimiter to separate log file entry areas.
  /// </summary>
  public const string cstrDelimiter                             = "-------------------------------------------------";
  /// <summary>
  /// Version written in the XML declaration, separate from the log format version in the root
  /// attribute that loading checks.
  /// </summary>
  private const string m_cstrXmlDeclarationVersionAttributeValue = "1.0";
  public  const string cstrXmlFormatVersionAttributeName         = "version";
  public  const string cstrXmlFormatVersionAttributeValue        = "1.0";
  public  const string cstrXmlElementNameLogEntry                = "Entry";
  public  const string cstrXmlElementNameLogEntryTimeStamp       = "TimeStamp";
  public  const string cstrXmlElementNameLogEntryData            = "Data";

  #endregion Constant Data
  
  #region Member Data
  
  /// <summary>
  /// Absolute path, resolved against the current directory once at construction.
  /// </summary>
  private             string           m_strLogFile;
  private             bool             m_boTimeStampEnabled;
  /// <summary>
  /// Upper bound on root children kept after each write, between 1 and 10000.
  /// </summary>
  private             uint             m_dwLogFileEntryCountMax;
  /// <summary>
  /// Per-instance lock; it serializes Clear and WriteLine only among calls made through this
  /// object.
  /// </summary>
  private             object           m_clLogFileAccessLock;

  #endregion Member Data
  
  #region Public Methods
  
  /// <summary>
  /// Initializes a new instance of the FileLoggerXml class.
  /// </summary>
  /// <param name="strLogFile"></param>
  public FileLoggerXml(string strLogFile)
  {
    // Intialize default parameters.
    uint dwLogFileEntryCountMax = cdwLogFileEntryCountDefault;
    // Defaults: time stamps on and a cap of 100 entries.
    bool boTimeStampEnabled     = true;
    
    // Both constructors share one validating body, so the checks stay in one place.
    FileLoggerXmlConstructor(strLogFile, boTimeStampEnabled, dwLogFileEntryCountMax);
  }


  /// <summary>
  /// Initializes a new instance of the FileLoggerXml class.
  /// </summary>
  public FileLoggerXml(string strLogFile, bool boTimeStampEnabled, uint dwLogFileEntryCountMax)
  {
    FileLoggerXmlConstructor(strLogFile, boTimeStampEnabled, dwLogFileEntryCountMax);
  }


  /// <param name="strLogFile"></param>
  private void FileLoggerXmlConstructor(string strLogFile, bool boTimeStampEnabled, uint dwLogFileEntryCountMax)
  {
    // Every failure below, including the validation exceptions, leaves as the inner exception of a
    // new FileLoggerXmlException.
    try
    {
      if (strLogFile == null)
      {
        throw new FileLoggerXmlException("Logfile must not be a null reference.");
      }
      
      // Contains no filename if it is empty or ends with a directory separator.
      if (Path.GetFileName(strLogFile) == "")
      {
        throw new FileLoggerXmlException("Logfile contains no valid filename.");
      }

      // Resolving here fixes the location, so later changes of the working directory do not move
      // the log.
      m_strLogFile = Path.GetFullPath(strLogFile);
      string strDirectory = Path.GetDirectoryName(m_strLogFile);
      // Creating the directory here lets the first save open the file without a missing-path
      // error.
      if (!Directory.Exists(strDirectory))
      {
        Directory.CreateDirectory(strDirectory);
      }

      m_boTimeStampEnabled     = boTimeStampEnabled;
      // Example: 0 is below the minimum of 1 and 10001 is above the maximum of 10000; both throw.
      if (dwLogFileEntryCountMax < cdwLogFileEntryCountMin)
      {
        throw new FileLoggerXmlException("Number of log file entries underflow (min. = " + cdwLogFileEntryCountMin + ").");
      }
      if (dwLogFileEntryCountMax > cdwLogFileEntryCountMax)
      {
        throw new FileLoggerXmlException("Number of log file entries overflow (max. = " + cdwLogFileEntryCountMax + ").");
      }
      m_dwLogFileEntryCountMax = dwLogFileEntryCountMax;
      // The lock object is created last, only after every check has passed.
      m_clLogFileAccessLock    = new object();
    }
    catch (Exception clException)
    {
      string strMessage = "Creating XML file logger failed.";
      
      throw new FileLoggerXmlException(strMessage, clException);
    }
  }


  /// <returns></returns>
  private XmlDocument clLogFileCreate()
  {
    try
    {
      Debug.WriteLine(ToString() + ".clLogFileCreate()");
      
      // Builds an in-memory document only; nothing is written until LogFileSave. Resulting order:
      // declaration, two comments, then the root element.
      XmlDocument clDocument = new XmlDocument();

      // The root takes the runtime type's name and namespace, and clLogFileLoad compares by that
      // name, so a subclass writes and expects its own root name.
      XmlElement clElement = clDocument.CreateElement(
        GetType().Name,GetType().Namespace);
      clDocument.AppendChild(clElement);
      clElement.SetAttribute(cstrXmlFormatVersionAttributeName,cstrXmlFormatVersionAttributeValue);

      XmlDeclaration clDeclaration = clDocument.CreateXmlDeclaration(
        m_cstrXmlDeclarationVersionAttributeValue,null,null);
      // The root is appended first so the declaration and comments can be inserted ahead of it;
      // each InsertBefore places its node directly before the root, which keeps the declaration
      // first.
      clDocument.InsertBefore(clDeclaration,clElement);

      // Create tool description comments and add them with file generation info to document.
      XmlComment clComment = clDocument.CreateComment("Logging data.");
      clDocument.InsertBefore(clComment,clElement);
      clComment = clDocument.CreateComment("File generated: " + System.DateTime.Now.ToString());
      clDocument.InsertBefore(clComment,clElement);

      return clDocument;
    }
    catch (Exception clException)
    {
      string strMessage = "Creating log file failed.";
      
      throw new FileLoggerXmlException(strMessage, clException);
    }
  }


  /// <returns></returns>
  private XmlDocument clLogFileLoad()
  {
    // Loads and validates the existing log, or returns a new document if the file does not exist;
    // any rejection throws so WriteLine can start over.
    if (File.Exists(m_strLogFile))
    {
      XmlDocument clDocument = new XmlDocument();
      // No resolver, so external DTDs or entities referenced by the file are not fetched.
      clDocument.XmlResolver = null;
      try
      {
        clDocument.Load(m_strLogFile);
      }
      catch (XmlException clException)
      {
        string strMessage = "XML is not well formed.";

        throw new FileLoggerXmlException(strMessage, clException);
      }

      XmlElement clRootElement = clDocument.DocumentElement;

      // No document element.
      if (clRootElement == null)
      {
        throw new FileLoggerXmlException("Root element does not exist.");
      }
      
      // No matching document element found.
      if (clRootElement.Name != GetType().Name)
      {
        throw new FileLoggerXmlException("Element not found: " + GetType().Name);
      }
      
      // The version attribute is required and must equal 1.0 exactly; a missing or different value
      // is rejected.
      if (clRootElement.HasAttribute(cstrXmlFormatVersionAttributeName))
      {
        string strVersion = clRootElement.GetAttribute(cstrXmlFormatVersionAttributeName);
        if (strVersion != cstrXmlFormatVersionAttributeValue)
        {
          throw new FileLoggerXmlException(
          "Incompatible data format version: " + strVersion);
        }
      }
      else
      {
        throw new FileLoggerXmlException("Attribute not found: " + cstrXmlFormatVersionAttributeName);
      }

      return clDocument;
    }
    else
    {
      Debug.WriteLine("Log file does not exist: " + m_strLogFile);

      return (clLogFileCreate());
    }
  }


  /// <summary>
  /// Adds one Entry element as the last child of the root, holding an optional TimeStamp child and
  /// then a Data child.
  /// </summary>
  private void LogFileAppendEntry(XmlDocument clDocument,string strLogEntry)
  {
    try
    {
      XmlElement clRootElement = clDocument.DocumentElement;

      // Add empty log entry element to root element.
      string   strNamespace         = GetType().Namespace;
      XmlElement clElementLogEntry = clDocument.CreateElement(
      cstrXmlElementNameLogEntry,strNamespace);
      clRootElement.AppendChild(clElementLogEntry);
    
      // Add log entry data to empty log entry element.
      XmlElement clElementLogEntryTimeStamp;
      // The time stamp uses the local clock and the current culture's format, so its text varies
      // with system settings.
      if (m_boTimeStampEnabled)
      {
        clElementLogEntryTimeStamp = clDocument.CreateElement(
        cstrXmlElementNameLogEntryTimeStamp,strNamespace);
        XmlText clElementTextNodeLogEntryTimeStamp = clDocument.CreateTextNode(
        System.DateTime.Now.ToString());
        clElementLogEntryTimeStamp.AppendChild(clElementTextNodeLogEntryTimeStamp);
        clElementLogEntry.AppendChild(clElementLogEntryTimeStamp);
      }

      XmlElement clElementLogEntryData = clDocument.CreateElement(
      cstrXmlElementNameLogEntryData,strNamespace);
      // As a text node the entry is escaped on save, so characters such as < or & in the message
      // keep the XML well formed.
      XmlText clElementTextNodeLogEntryData = clDocument.CreateTextNode(
      strLogEntry);
      clElementLogEntryData.AppendChild(clElementTextNodeLogEntryData);
      clElementLogEntry.AppendChild(clElementLogEntryData);
    }
    catch (Exception clException)
    {
      string strMessage = "Appending log file entry failed.";
      
      throw new FileLoggerXmlException(strMessage, clException);
    }
  }


  /// <summary>
  /// Trims from the front, where the oldest entries are. Example with a cap of 100: after the 101st
  /// entry is appended, one first child is removed, leaving 100.
  /// </summary>
  private void LogFileResize(XmlDocument clDocument)
  {
    try
    {
      XmlElement clRootElement = clDocument.DocumentElement;
    
      // Counts every child node of the root, so any non-Entry node inside it, such as a comment in
      // a loaded file, uses up a slot.
      while (clRootElement.ChildNodes.Count > m_dwLogFileEntryCountMax)
      {
        clRootElement.RemoveChild(clRootElement.FirstChild);
      }
    }
    catch (Exception clException)
    {
      string strMessage = "Resizing log file failed.";
      
      throw new FileLoggerXmlException(strMessage, clException);
    }
  }


  /// <summary>
  /// Overwrites the whole file with the document, indented, as UTF-8 without a byte order mark.
  /// </summary>
  private void LogFileSave(XmlDocument clDocument)
  {
    try
    {
      // Create XML file save task.
      using (XmlTextWriter clFile = new XmlTextWriter(m_strLogFile,new UTF8Encoding()))
      {
        try
        {
          clFile.Formatting = Formatting.Indented;
          clDocument.Save(clFile);
        }
        catch (XmlException clException)
		{
			string strMessage = "XML is not well formed.";

			throw new FileLoggerXmlException(strMessage, clException);
        }
      }
    }
    catch (Exception clException)
    {
      string strMessage = "Saving log file failed.";
      
      throw new FileLoggerXmlException(strMessage, clException);
    }
  }


  /// <summary>
  /// Replaces the file with an empty log containing only the declaration, comments and root,
  /// discarding all entries.
  /// </summary>
  public void Clear()
  {
    try
    {
      lock(m_clLogFileAccessLock)
      {
        XmlDocument clDocument;

        clDocument = clLogFileCreate();

        LogFileSave(clDocument);
      }
    }
    catch (Exception clException)
    {
      string strMessage = "Clearing log file failed.";

      throw new FileLoggerXmlException(strMessage, clException);
    }
  }


  /// <summary>
  /// Performs the full read-modify-write cycle inside the lock, so two calls through the same
  /// instance cannot interleave and lose an entry.
  /// </summary>
  public void WriteLine(string strLogEntry)
  {
    try
    {
      lock(m_clLogFileAccessLock)
      {
        // A null entry is rejected before any file access; the outer catch wraps it in a
        // FileLoggerXmlException.
        if (strLogEntry == null)
        {
          throw new FileLoggerTxtException("Log file entry must not be a null reference.");
        }

        Debug.WriteLine(strLogEntry);

        XmlDocument clDocument;
        // Only FileLoggerXmlException from loading is caught: an unreadable or mismatching file is
        // reported to debug output and replaced by a new document holding just this entry.
        try
        {
          clDocument = clLogFileLoad();
        }
        catch (FileLoggerXmlException clException)
        {
          string strException = "The log file was not loaded sucessfully.";
          // Walks the inner exception chain, appending each message on its own line, so the root
          // cause shows in the debug output.
          for(Exception clExceptionWalker = clException; clExceptionWalker != null; clExceptionWalker = clExceptionWalker.InnerException)
          {
            strException += "\n" + clExceptionWalker.Message;
          }
          Debug.WriteLine(strException);

          clDocument = clLogFileCreate();
        }
          
        // Appending before resizing lets the cap count the new entry, and saving last writes the
        // trimmed result.
        LogFileAppendEntry(clDocument,strLogEntry);

        LogFileResize(clDocument);

        LogFileSave(clDocument);
      }
    }
    catch (Exception clException)
    {
      string strMessage = "Writing log file failed.";

      throw new FileLoggerXmlException(strMessage, clException);
    }
  }

  #endregion Public Methods
}
}
