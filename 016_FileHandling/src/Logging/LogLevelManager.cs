using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using FileHandling.Logging.Exceptions;

using ConversionCollection;

namespace FileHandling.Logging
{
/// <summary>
/// Writes log level information as XML format:
/// <code>
/// 
/// Version: 1.0
/// 
/// <?xml version="1.0"?>
/// <!-- Log level settings of dedicated log files. -->
/// <!-- File generated: 12/13/2011 01:33:27 PM -->
/// <LogLevelManager xmlns="FileHandling.Logging" version="1.0">
///   <Main_Main>Info</Main_Main>
///   <Main_Core>Verbose</Main_Core>
///   <Main_Window>Warning</Main_Window>
///   <Event_Main>Warning</Event_Main>
///   <Event_Core>Error</Event_Core>
///   <Event_Window>Warning</Event_Window>
/// </LogLevelManager>
/// </code>
/// </summary>
public static class LogLevelManager
{
  #region Constant Data

  /// <summary>
  /// Declaration version of the XML itself, distinct from the data format version below.
  /// </summary>
  private const string m_cstrXmlXmlDeclarationVersion          = "1.0";
  private const string m_cstrXmlFormatVersionAttributeName     = "version";
  /// <summary>
  /// On any source file version update or modification the version number needs to be increased
  /// here.
  /// </summary>
  /// <remarks>
  /// The version number is not seamless to document the interface and file changes only in a coarse
  /// way. An increase on the left of the radix point does not indicate a whole new system version.
  /// </remarks>
  private const string m_cstrXmlFormatVersionLogLevelSettings  = "1.0";

  #endregion Constant Data


  #region Public Methods

  /// <summary>
  /// Reads data at every log level and creates a dictionary of it.
  /// </summary>
  /// <param name="strFileLogLevelSettings">
  /// File path that contains the log level settings.
  /// </param>
  /// <returns>
  /// A dictionary that contains log levels for every logger, or null if there are none.
  /// </returns>
  public static Dictionary<string, LogLevel> clRead(string strFileLogLevelSettings)
  {
    try
    {
      // A missing file is an error here, unlike the logger which creates one.
      if (!File.Exists(strFileLogLevelSettings))
      {
        throw new LogLevelManagerException("Log level file does not exist: " + strFileLogLevelSettings);
      }

      Dictionary<string, LogLevel> clLogLevelSettings = new Dictionary<string, LogLevel>();

      XmlDocument clDocument = new XmlDocument();
      // No resolver, so external DTDs or entities are not fetched while loading.
      clDocument.XmlResolver = null;
      try
      {
        clDocument.Load(strFileLogLevelSettings);
      }
      catch (XmlException clException)
      {
        string strMessage = "XML is not well formed.";

        throw new LogLevelManagerException(strMessage, clException);
      }

      XmlElement clRootElement = clDocument.DocumentElement;

      // No document element.
      if (clRootElement == null)
      {
        throw new LogLevelManagerException("Root element does not exist.");
      }

      // No matching document element found.
      if (clRootElement.Name != typeof(LogLevelManager).Name)
      {
        throw new LogLevelManagerException("Element not found: " + typeof(LogLevelManager).Name);
      }

      // Check data format version.
      if (clRootElement.HasAttribute(m_cstrXmlFormatVersionAttributeName))
      {
        string strVersion = clRootElement.GetAttribute(m_cstrXmlFormatVersionAttributeName);
        if (strVersion != m_cstrXmlFormatVersionLogLevelSettings)
        {
          throw new LogLevelManagerException(
            "Incompatible data format version: " + strVersion);
        }
      }
      else
      {
        throw new LogLevelManagerException("Attribute not found: " + m_cstrXmlFormatVersionAttributeName);
      }

      LogLevel clLogLevel;

      foreach (XmlNode clNode in clRootElement.ChildNodes)
      {
        // The element name is the module key, so module names must be valid XML element names for
        // a round trip through Write.
        string strModule = clNode.Name;

        // Comments or whitespace nodes at root level would also need child nodes to pass, and then
        // fail parsing below.
        if (!clNode.HasChildNodes)
        {
          throw new LogLevelManagerException("Log level is empty for module: " + strModule);
        }
        
        // Convert log level from string to enumeration.
        try
        {
          // Case-insensitive, so "info" and "Info" both map to LogLevel.Info. Numeric strings are
          // also accepted by Enum.Parse, even if outside the defined values.
          clLogLevel = (LogLevel) Enum.Parse(typeof(LogLevel), clNode.FirstChild.Value, true);
        }
        catch (ArgumentException clException)
        {
          string strMessage = "Log level can not be converted: " + clNode.FirstChild.Value;

          throw new LogLevelManagerException(strMessage, clException);
        }

        // Add log level module to dictionary.
        try
        {
          // Duplicate module elements are an error rather than last-one-wins.
          clLogLevelSettings.Add(strModule, clLogLevel);
        }
        catch (ArgumentException clException)
        {
          string strMessage = "Module: " + strModule + " already exists in the dictionary: clLogLevelSettings.";

          throw new LogLevelManagerException(strMessage, clException);
        }
      }

      // Return log levels if objects exist.
      if (clLogLevelSettings.Count > 0)
      {
        return clLogLevelSettings;
      }

      // An empty root yields null, not an empty dictionary, so callers must check for null.
      return null;
    }
    catch (Exception clException)
    {
      string strMessage = "Reading log level settings failed.";

      throw new LogLevelManagerException(strMessage, clException);
    }
  }


  /// <summary>
  /// Writes data of dictionary as XML format.
  /// </summary>
  /// <param name="strFileLogLevelSettings">
  /// File path that contains the log level settings.
  /// </param>
  /// <param name="clLogLevelSettings">
  /// Dictionary to write as XML format.
  /// </param>
  public static void Write(string strFileLogLevelSettings, Dictionary<string, LogLevel> clLogLevelSettings)
  {
    try
    {
      if (strFileLogLevelSettings == null)
      {
        throw new LogLevelManagerException("Log level settings file is a null reference.");
      }

      if (strFileLogLevelSettings == "")
      {
        throw new LogLevelManagerException("Log level settings file name is empty.");
      }

      if (clLogLevelSettings == null)
      {
        throw new LogLevelManagerException("Log level settings dictionary is a null reference.");
      }

      // Empty settings are refused so Write never produces a file that clRead would return as
      // null.
      if (clLogLevelSettings.Count == 0)
      {
        throw new LogLevelManagerException("Log level settings dictionary is empty.");
      }

      // Create XML file save task; it writes to memory, so the file keeps its previous settings until
      // the whole document is written.
      MemoryStream clStream = new MemoryStream();
      using (XmlTextWriter clFile = new XmlTextWriter(clStream, new UTF8Encoding()))
      {
        // Create XML document for setting of log levels.
        XmlDocument clDocument;
        clDocument = new XmlDocument();

        // Create root element and add to document.
        string strNamespace = typeof(LogLevelManager).Namespace;
        XmlElement clRootElement = clDocument.CreateElement(
          typeof(LogLevelManager).Name, strNamespace);
        clDocument.AppendChild(clRootElement);
        clRootElement.SetAttribute(m_cstrXmlFormatVersionAttributeName, m_cstrXmlFormatVersionLogLevelSettings);

        // Create XML declaration and add it before root element to document.
        XmlDeclaration clDeclaration = clDocument.CreateXmlDeclaration(
          m_cstrXmlXmlDeclarationVersion, null, null);
        clDocument.InsertBefore(clDeclaration, clRootElement);

        // Create tool description comments and add them with file generation info to document.
        XmlComment clComment = clDocument.CreateComment("Log level settings of dedicated log files.");
        clDocument.InsertBefore(clComment, clRootElement);
        clComment = clDocument.CreateComment("File generated: " + System.DateTime.Now.ToString());
        clDocument.InsertBefore(clComment, clRootElement);

        string    strLogLevelModule;
        string    strLogLevelValue;
        XmlElement clElementLogLevelModule;
        XmlText   clNodeLogLevelValue;

        foreach (string key in clLogLevelSettings.Keys)
        {
          strLogLevelModule = (string)key;
          strLogLevelValue = ((LogLevel)clLogLevelSettings[key]).ToString();

          // Create empty log file element and add log entry data to it.
          clElementLogLevelModule = clDocument.CreateElement(strLogLevelModule, strNamespace);
          clNodeLogLevelValue = clDocument.CreateTextNode(strLogLevelValue);
          clElementLogLevelModule.AppendChild(clNodeLogLevelValue);
          clRootElement.AppendChild(clElementLogLevelModule);
        }

        try
        {
          // Save document to file.
          clFile.Formatting = Formatting.Indented;
          clDocument.Save(clFile);
        }
        catch (XmlException clException)
        {
          string strMessage = "XML is not well formed.";

          throw new LogLevelManagerException(strMessage, clException);
        }
      }
      File.WriteAllBytes(strFileLogLevelSettings, clStream.ToArray());
    }
    catch (Exception clException)
    {
      string strMessage = "Writing log level settings failed.";
      
      throw new LogLevelManagerException(strMessage, clException);
    }
  }

  #endregion Public Methods
}
}
