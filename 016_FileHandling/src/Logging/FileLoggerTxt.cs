#region Usings

using System;
using System.IO;
using System.Diagnostics;
using FileHandling.Coding;
using FileHandling.Logging.Exceptions;

#endregion


namespace FileHandling.Logging
{
	/// <summary>
	/// Class provides TXT file functionality.
	/// </summary>
	public class FileLoggerTxt
	{
		#region Constants

		public const uint cdwLogFileSize10kB = 10 * 1024;
		/// <summary>
		/// 10 * 10 * 1024 = 102400 bytes.
		/// </summary>
		public const uint cdwLogFileSize100kB = 10 * 10 * 1024;
		/// <summary>
		/// The indent level only sets Debug.IndentLevel. Lines in the file are never indented.
		/// </summary>
		public const uint cdwIndentLevelStage0 = 0;
		public const uint cdwIndentLevelStage1 = 1;
		public const uint cdwIndentLevelStage2 = 2;
		public const uint cdwIndentLevelStage3 = 3;
		public const string cstrDelimiter = "-------------------------------------------------";

		#endregion

		#region Fields

		/// <summary>
		/// Full path to log file containing filename.
		/// </summary>
		private string m_strLogFile;
		/// <summary>
		/// Log level.
		/// </summary>
		private LogLevel m_enLogLevel;
		/// <summary>
		/// Indent level (for log output). 0 means no indent.
		/// </summary>
		private uint m_dwIndentLevel;
		/// <summary>
		/// Enables timestamp for each entry into the log file.
		/// </summary>
		private bool m_boTimeStampEnabled;
		/// <summary>
		/// Maximum size of the log file.
		/// </summary>
		private uint m_dwLogFileSizeMax;
		/// <summary>
		/// How much in percent of the maximum log file size is resized if log file size reaches its maximum.
		/// </summary>
		private uint m_dwResizeBlock;
		/// <summary>
		/// File info object for access to file information (size).
		/// </summary>
		private FileInfo m_clLogFileInformation;
		/// <summary>
		/// Lock object used to control multi thread access.
		/// </summary>
		private object m_clLogFileAccessLock;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="strLogFile">Full path to the log file containing a filename.</param>
		public FileLoggerTxt(string strLogFile)
		{
			// Call constructor with default values.
			LogLevel enLogLevel = LogLevel.Verbose;
			uint dwIndentLevel = cdwIndentLevelStage0;
			bool boTimeStampEnabled = true;
			// Default maximum size is 102400 bytes.
			uint dwLogFileSizeMax = cdwLogFileSize100kB;
			ResizeBlock enResizeBlock = ResizeBlock.Percentage020;
			this.FileLoggerTxtConstructor(strLogFile, enLogLevel, dwIndentLevel, boTimeStampEnabled,
										  dwLogFileSizeMax, enResizeBlock);						  
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="strLogFile">Full path to the log file containing a filename.</param>
		/// <param name="enLogLevel">Logging level.</param>
		public FileLoggerTxt(string strLogFile, LogLevel enLogLevel)
		{
			// Call constructor with default values.
			uint dwIndentLevel = cdwIndentLevelStage0;
			bool boTimeStampEnabled = true;
			uint dwLogFileSizeMax = cdwLogFileSize100kB;
			ResizeBlock enResizeBlock = ResizeBlock.Percentage020;
			this.FileLoggerTxtConstructor(strLogFile, enLogLevel, dwIndentLevel, boTimeStampEnabled,
										  dwLogFileSizeMax, enResizeBlock);						  
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="strLogFile">Full path to the log file containing a filename.</param>
		/// <param name="enLogLevel">Logging level.</param>
		/// <param name="dwIndentLevel">Indenting of log entries.</param>
		public FileLoggerTxt(string strLogFile, LogLevel enLogLevel, uint dwIndentLevel)
		{
			// Call constructor with default values.
			bool boTimeStampEnabled = true;
			uint dwLogFileSizeMax = cdwLogFileSize100kB;
			ResizeBlock enResizeBlock = ResizeBlock.Percentage020;
			this.FileLoggerTxtConstructor(strLogFile, enLogLevel, dwIndentLevel, boTimeStampEnabled,
										  dwLogFileSizeMax, enResizeBlock);						  
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="strLogFile">Full path to the log file containing a filename.</param>
		/// <param name="enLogLevel">Logging level.</param>
		/// <param name="dwIndentLevel">Indenting of log entries.</param>
		/// <param name="boTimeStampEnabled">Enables automatic timestamp at begin of each log entry.</param>
		public FileLoggerTxt(string strLogFile, LogLevel enLogLevel, uint dwIndentLevel, bool boTimeStampEnabled)
		{
			// Call constructor with default values.
			uint dwLogFileSizeMax = cdwLogFileSize100kB;
			ResizeBlock enResizeBlock = ResizeBlock.Percentage020;
			this.FileLoggerTxtConstructor(strLogFile, enLogLevel, dwIndentLevel, boTimeStampEnabled,
										  dwLogFileSizeMax, enResizeBlock);						  
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="strLogFile">Full path to the log file containing a filename.</param>
		/// <param name="enLogLevel">Logging level.</param>
		/// <param name="dwIndentLevel">Indenting of log entries.</param>
		/// <param name="boTimeStampEnabled">Enables automatic timestamp at begin of each log entry.</param>
		/// <param name="dwLogFileSizeMax">Maximum size of the log file.</param>
		/// <param name="enResizeBlock">How much in percent of the maximum log file size is resized if log file size reaches its maximum (resize block for cut of head).</param>
		public FileLoggerTxt(string strLogFile, LogLevel enLogLevel, uint dwIndentLevel, bool boTimeStampEnabled,
							 uint dwLogFileSizeMax, ResizeBlock enResizeBlock)
		{
			// Call common constructor sub routine.
			this.FileLoggerTxtConstructor(strLogFile, enLogLevel, dwIndentLevel, boTimeStampEnabled,
										  dwLogFileSizeMax, enResizeBlock);
		}

		/// <summary>
		/// Persumed constructor for FileLoggerTxt objects and used subroutines.
		/// All constructors call this subroutine to do the class objects initalization.
		/// </summary>
		/// <param name="strLogFile">Full path to the log file containing a filename.</param>
		/// <param name="enLogLevel">Logging level.</param>
		/// <param name="dwIndentLevel">Indenting of log entries.</param>
		/// <param name="boTimeStampEnabled">Enables automatic timestamp at begin of each log entry.</param>
		/// <param name="dwLogFileSizeMax">Maximum size of the log file.</param>
		/// <param name="enResizeBlock">How much in percent of the maximum log file size is resized if log file size reaches its maximum.</param>
		private void FileLoggerTxtConstructor(string strLogFile, LogLevel enLogLevel, uint dwIndentLevel,
											  bool boTimeStampEnabled, uint dwLogFileSizeMax, ResizeBlock enResizeBlock)
		{
			// Try to handle exceptions.
			try
			{
				// Check if logfile is a null reference
				if (strLogFile == null)
				{
					// Path.GetFileName gives "" for "" and for a path ending in a directory
					// separator, so both are rejected below.
					string strVerbose = "Logfile must not be a null reference.";
					FileLoggerTxtException clBufferException = new FileLoggerTxtException(strVerbose);
					throw clBufferException;
				}

				// Check if logfile contains a valid filename.
				if (Path.GetFileName(strLogFile) == "")
				{
					string strVerbose = "Logfile contains no valid filename.";
					FileLoggerTxtException clBufferException = new FileLoggerTxtException(strVerbose);
					throw clBufferException;
				}

				// Get full and absolute path to log file.
				this.m_strLogFile = Path.GetFullPath(strLogFile);

				// Remove filename to get used path.
				string strDirectory = Path.GetDirectoryName(this.m_strLogFile);
				// Check if path already exists. If not, create it.
				if (!Directory.Exists(strDirectory))
				{
					// The log directory is created during construction. The file itself is only
					// created by the first WriteLine.
					Directory.CreateDirectory(strDirectory);
				}

				// Set fields.
				this.m_enLogLevel = enLogLevel;
				this.m_dwIndentLevel = dwIndentLevel;
				this.m_boTimeStampEnabled = boTimeStampEnabled;
				// Check if log file size is zero because this is not allowed.
				if (dwLogFileSizeMax == 0)
				{
					string strVerbose = "Max. log file size must not be zero.";
					FileLoggerTxtException clBufferException = new FileLoggerTxtException(strVerbose);
					throw clBufferException;
				}
				this.m_dwLogFileSizeMax = dwLogFileSizeMax;
				// The numeric value of enResizeBlock is used as a percentage. With a maximum of
				// 102400 and a value of 20, the head is cut by 20480 bytes.
				this.m_dwResizeBlock = this.m_dwLogFileSizeMax * ((byte)enResizeBlock) / 100;
				this.m_clLogFileInformation = new FileInfo(this.m_strLogFile);
				// The lock belongs to this instance only, so two loggers on the same path do not
				// share it.
				this.m_clLogFileAccessLock = new object();
			}
			catch (Exception clException)
			{
				// Create information major exception.
				string strVerbose = "Creating TXT file logger failed.";
				// Callers catching construction failures receive FileLoggerXmlException here, not
				// FileLoggerTxtException.
				FileLoggerXmlException clFileLoggerException = new FileLoggerXmlException(strVerbose, clException);

				// Throw exception to next level.
				throw clFileLoggerException;
			}
		}

		/// <summary>
		/// Subfunction to get log file size in smaller by resizing to particular percentage of maximum log file size.
		/// </summary>
		private void LogFileResize()
		{
			// Declared outside try so that finally can delete the temp file.
			string strTempLogFilename = "";
			try 
			{
				// Build new file name.
				strTempLogFilename = this.m_strLogFile + ".tmp";
				// Search for free temp. file name.
				while (File.Exists(strTempLogFilename))
				{
					// ".tmp" is appended until the name is unused, e.g. "app.log.tmp" and then
					// "app.log.tmp.tmp".
					strTempLogFilename += ".tmp";
				}

				// Rename current log file into temp. file name.
				File.Copy(this.m_strLogFile, strTempLogFilename, false);
				// From here until CreateText below, no log file exists under the original name.
				File.Delete(this.m_strLogFile);

				// Copy point and following of log file till end of log file into new created instance of file.
				using (StreamWriter clLogFileWriter = File.CreateText(this.m_strLogFile))
				{
					using (StreamReader clLogFileReader = File.OpenText(strTempLogFilename))
					{
						uint dwPosition = 0;
						while (!clLogFileReader.EndOfStream)
						{
							// Read line and build position information.
							string strLine = clLogFileReader.ReadLine();
							dwPosition += (uint)(strLine.Length + 2);

							// Copy rest into new file.
							if (dwPosition > this.m_dwResizeBlock)
							{
								clLogFileWriter.WriteLine(strLine);
								// ReadToEnd leaves the reader at the end, so the loop exits after
								// this single copy. A block larger than the file leaves the new
								// file empty.
								clLogFileWriter.Write(clLogFileReader.ReadToEnd());
							}
						}
					}
				}
			}
			catch (Exception clException)
			{
				// Create major exception.
				String strVerbose = "Resizing log file failed.";
				FileLoggerTxtException clNewException = new FileLoggerTxtException(strVerbose, clException);
				
				// Throw exception to next level.
				throw clNewException;
			}
			finally
			{
				// Delete temp. file.
				if (File.Exists(strTempLogFilename))
				{
					// Runs on success and on failure alike.
					File.Delete(strTempLogFilename);
				}
			}
		}

		#endregion

		#region Public_Functions

		/// <summary>
		/// Clears the complete log file.
		/// </summary>
		public void Clear()
		{
			// Try to handle exceptions.
			try
			{
				// Synchronize access to the log file.
				lock (this.m_clLogFileAccessLock)
				{
					// Check if log file exists.
					if (File.Exists(this.m_strLogFile))
					{
						// Delete file.
						File.Delete(this.m_strLogFile);

						// Store new and empty file.
						using (File.Create(this.m_strLogFile))
						{
						}
					}
				}
			}
			catch (Exception clException)
			{
				// Create information major exception.
				String strVerbose = "Clearing log file failed.";
				FileLoggerTxtException clNewException = new FileLoggerTxtException(strVerbose, clException);

				// Throw exception to next level.
				throw clNewException;
			}
		}

		/// <summary>
		/// Writes the passed string into the log file. LogCategory Info is the default setting.
		/// The log file will ensured to keep its maximum size.
		/// </summary>
		/// <param name="strLogEntry">A message to write.</param>
		public void WriteLine(string strLogEntry)
		{
			// Info is used as the default category.
			LogCategory enLogCategory = LogCategory.Info;
			this.WriteLine(strLogEntry, enLogCategory);
		}

		/// <summary>
		/// Writes the passed string into the log file.
		/// The log file will ensured to keep its maximum size.
		/// </summary>
		/// <param name="strLogEntry">A message to write.</param>
		/// <param name="enLogCategory">Logging category for logging level handling.</param>
		public void WriteLine(string strLogEntry, LogCategory enLogCategory)
		{
			// Try to handle exceptions.
			try
			{
				// Synchronize access to log file.
				lock (this.m_clLogFileAccessLock)
				{
					// Check if log entry really should be written.
					if ((byte)this.m_enLogLevel >= (byte)enLogCategory)
					{
						// Handle null reference for log entry.
						if (strLogEntry == null)
						{
							// Null is rejected only for entries that pass the level filter; a
							// filtered null returns silently. The timestamp added below goes into
							// the file only, not into the Debug output.
							String strVerbose = "Log file entry must not be a null reference.";
							FileLoggerTxtException clNewException = new FileLoggerTxtException(strVerbose);
							throw clNewException;
						}

						// Add category information to text line.
						strLogEntry = enLogCategory + ": " + strLogEntry;

						// Set indent level for debug output.
						Debug.IndentLevel = (int)this.m_dwIndentLevel;
						// Write the same string into Debug environment.
						Debug.WriteLine(strLogEntry);

						// Open log file for appending.
						using (StreamWriter clLogFileWriter = File.AppendText(this.m_strLogFile))
						{
							// Check if time stamp is enabled.
							if (this.m_boTimeStampEnabled == true)
							{
								// Add time stamp.
								strLogEntry = DateTime.Now.ToString() + " " + strLogEntry;
							}
							// Append log text to file.
							clLogFileWriter.WriteLine(strLogEntry);
						}

						// Check if log file has grown larger than defined.
						this.m_clLogFileInformation.Refresh();
						// Refresh is needed because FileInfo caches the length. The file can
						// exceed the maximum by the last entry before it is cut.
						if (this.m_clLogFileInformation.Length > this.m_dwLogFileSizeMax)
						{
							// Resize log file to equalize log file size.
							this.LogFileResize();
						}
					}
				}
			}
			catch (Exception clException)
			{
				// Create information major exception.
				String strVerbose = "Writing log file failed.";
				FileLoggerTxtException clNewException = new FileLoggerTxtException(strVerbose, clException);

				// Throw exception to next level.
				throw clNewException;
			}
		}

		#endregion
	}
}
