/*
 * Appends categorized, optionally timestamped lines to a text log file and echoes each one to the
 * debug output, keeping the file near a maximum size by cutting its oldest lines. The constructors
 * funnel into one private initializer. It validates the path, creates the directory and derives
 * the trim block size from the size limit. WriteLine filters by level and appends under a
 * per-instance lock, then checks the refreshed file length and calls LogFileResize while still
 * holding the lock; Clear takes the same lock. The DEBUG define keeps this file's
 * System.Diagnostics.Debug calls compiled in every build configuration.
 */
#define DEBUG

using System;
using System.IO;
using FileHandling.Logging.Exceptions;
using System.Diagnostics;

namespace FileHandling.Logging
{
    public class FileLoggerTxt
    {
        #region Public Constants

        /// <summary>
        /// Sizes in bytes for dwLogFileSizeMax: 10 * 1024 and 100 * 1024.
        /// </summary>
        public const uint cdwLogFileSize10kB = 10240u;
        public const uint cdwLogFileSize100kB = 102400u;
        
        /// <summary>
        /// Values for dwIndentLevel, copied into Debug.IndentLevel before each debug echo. They
        /// affect only the debug output, not the file.
        /// </summary>
        public const uint cdwIndentLevelStage0 = 0;
        public const uint cdwIndentLevelStage1 = 1;
        public const uint cdwIndentLevelStage2 = 2;
        public const uint cdwIndentLevelStage3 = 3;

        public const string cstrDelimiter = "-------------------------------------------------";

        #endregion

        #region File Logger Txt Constructor and Attributes

        /// <summary>
        /// Constructs a txt logger using default values:
        /// LogLevel:       Verbose
        /// IndentLevel:    0
        /// LogfileSizeMax: 100kB (cdwLogFileSize100kB)
        /// ResizeBlock:    20%
        /// Date time stamps are enabled.
        /// </summary>
        /// <param name="strLogFile">Path of the log file.</param>
        public FileLoggerTxt(string strLogFile)
        {
            const LogLevel enLogLevel = LogLevel.Verbose;
            const uint dwIndentLevel = cdwIndentLevelStage0;
            const bool boTimeStampEnabled = true;
            const uint dwLogFileSizeMax = cdwLogFileSize100kB;
            const ResizeBlock enResizeBlock = ResizeBlock.Percentage020;

            // Each constructor delegates to this private method, so validation and field setup
            // live in one place.
            FileLoggerTxtConstructor(
                strLogFile,
                enLogLevel,
                dwIndentLevel,
                boTimeStampEnabled,
                dwLogFileSizeMax,
                enResizeBlock);
        }

        /// <summary>
        /// Constructs a txt logger using default values:
        /// IndentLevel:    0
        /// LogfileSizeMax: 100kB (cdwLogFileSize100kB)
        /// ResizeBlock:    20%
        /// Date time stamps are enabled.
        /// </summary>
        /// <param name="strLogFile">Path of the log file.</param>
        /// <param name="enLogLevel">Log level.</param>
        public FileLoggerTxt(string strLogFile, LogLevel enLogLevel)
        {
            const uint dwIndentLevel = 0;
            const bool boTimeStampEnabled = true;
            const uint dwLogFileSizeMax = cdwLogFileSize100kB;
            const ResizeBlock enResizeBlock = ResizeBlock.Percentage020;

            FileLoggerTxtConstructor(
                strLogFile,
                enLogLevel,
                dwIndentLevel,
                boTimeStampEnabled,
                dwLogFileSizeMax,
                enResizeBlock);
        }

        /// <summary>
        /// Constructs a txt logger using default values:
        /// LogfileSizeMax: 100kB (cdwLogFileSize100kB)
        /// ResizeBlock:    20%
        /// Date time stamps are enabled.
        /// </summary>
        /// <param name="strLogFile">Path of the log file.</param>
        /// <param name="enLogLevel">Log level.</param>
        /// <param name="dwIndentLevel">Indent level.</param>
        public FileLoggerTxt(string strLogFile, LogLevel enLogLevel, uint dwIndentLevel)
        {
            const bool boTimeStampEnabled = true;
            const uint dwLogFileSizeMax = cdwLogFileSize100kB;
            const ResizeBlock enResizeBlock = ResizeBlock.Percentage020;

            FileLoggerTxtConstructor(
                strLogFile,
                enLogLevel,
                dwIndentLevel,
                boTimeStampEnabled,
                dwLogFileSizeMax,
                enResizeBlock);
        }

        /// <summary>
        /// Constructs a txt logger using default values:
        /// LogfileSizeMax: 100kB (cdwLogFileSize100kB)
        /// ResizeBlock:    20%
        /// </summary>
        /// <param name="strLogFile">Path of the log file.</param>
        /// <param name="enLogLevel">Log level.</param>
        /// <param name="dwIndentLevel">Indent level.</param>
        /// <param name="boTimeStampEnabled">Date time stamps.</param>
        public FileLoggerTxt(
            string strLogFile, 
            LogLevel enLogLevel, 
            uint dwIndentLevel, 
            bool boTimeStampEnabled)
        {
            const uint dwLogFileSizeMax = cdwLogFileSize100kB;
            const ResizeBlock enResizeBlock = ResizeBlock.Percentage020;

            FileLoggerTxtConstructor(
                strLogFile,
                enLogLevel,
                dwIndentLevel,
                boTimeStampEnabled,
                dwLogFileSizeMax,
                enResizeBlock);
        }

        /// <summary>
        /// Constructs a txt logger.
        /// </summary>
        /// <param name="strLogFile">Path of the log file.</param>
        /// <param name="enLogLevel">Log level.</param>
        /// <param name="dwIndentLevel">Indent level.</param>
        /// <param name="boTimeStampEnabled">Date time stamps.</param>
        /// <param name="dwLogFileSizeMax">Max. log file size.</param>
        /// <param name="enResizeBlock">Resize block percentage.</param>
        public FileLoggerTxt(
            string strLogFile,
            LogLevel enLogLevel,
            uint dwIndentLevel,
            bool boTimeStampEnabled,
            uint dwLogFileSizeMax,
            ResizeBlock enResizeBlock)
        {
            // Constructor call delegation
            FileLoggerTxtConstructor(
                strLogFile,
                enLogLevel,
                dwIndentLevel,
                boTimeStampEnabled,
                dwLogFileSizeMax,
                enResizeBlock);
        }

        /// <summary>
        /// Constructs a file logger.
        /// </summary>
        /// <param name="strLogFile">Path of the log file.</param>
        /// <param name="enLogLevel">Log level.</param>
        /// <param name="dwIndentLevel">Log indention level.</param>
        /// <param name="boTimeStampEnabled">Date time stamps.</param>
        /// <param name="dwLogFileSizeMax">Max. log file size.</param>
        /// <param name="enResizeBlock">Resize block percentage.</param>
        private void FileLoggerTxtConstructor(
            string strLogFile,
            LogLevel enLogLevel,
            uint dwIndentLevel,
            bool boTimeStampEnabled,
            uint dwLogFileSizeMax,
            ResizeBlock enResizeBlock)
        {
            try
            {
                // This check and the ones below throw inside the try and reach the caller wrapped
                // by the catch at the end.
                if (strLogFile == null)
                {
                    throw new FileLoggerTxtException(
                        "Logfile must not be a null reference.");
                }

                // Check for valid name
                if (Path.GetFileName(strLogFile) == "")
                {
                    // Path.GetFileName returns an empty string for a path ending in a directory
                    // separator, such as "logs/", so such paths are rejected.
                    throw new FileLoggerTxtException(
                        "Logfile contains no valid filename.");
                }

                // Create fully qualified path of logger file
                m_strLogFile = Path.GetFullPath(strLogFile);

                // Create logger directory, if it does not exist
                string strLogFileDirectory = Path.GetDirectoryName(m_strLogFile);
                // The path was made absolute above, relative to the current working directory, so
                // the directory is fixed at construction time.
                if (!Directory.Exists(strLogFileDirectory))
                {
                    Directory.CreateDirectory(strLogFileDirectory);
                }

                m_enLogLevel = enLogLevel;

                m_dwIndentLevel = dwIndentLevel;

                m_boTimeStampEnabled = boTimeStampEnabled;

                // A zero limit is rejected, since every write would exceed it and trigger a
                // resize.
                if (dwLogFileSizeMax == 0)
                {
                    throw new FileLoggerTxtException(
                        "Max. log file size must not be zero.");
                }

                m_dwLogFileSizeMax = dwLogFileSizeMax;

                // The enum's numeric value is taken as a percentage of the limit. With a value of
                // 20 and 102400 bytes, this gives 20480 per resize; integer division rounds down.
                m_dwResizeBlock = m_dwLogFileSizeMax * ((byte)enResizeBlock) / 100;

                // Cached FileInfo; WriteLine refreshes it before reading Length, because FileInfo
                // keeps the size it last saw.
                m_clLogFileInformation = new FileInfo(m_strLogFile);

                // Per-instance lock shared by Clear and WriteLine; two logger instances on the
                // same file do not share it.
                m_clLogFileAccessLock = new object();
            }
            catch (Exception e)
            {
                // Every failure, including the validation throws above, reaches the caller as a
                // FileLoggerXmlException with the original as InnerException.
                String strMessage = "Creating TXT file logger failed.";
                throw new FileLoggerXmlException(strMessage, e);
            }
        }

        #endregion

        #region Private Instance Variables

        /// <summary>
        /// Absolute path of the log file, set once in the initializer.
        /// </summary>
        private string m_strLogFile;
        private LogLevel m_enLogLevel;
        private uint m_dwIndentLevel;
        private bool m_boTimeStampEnabled;
        private uint m_dwLogFileSizeMax;
        /// <summary>
        /// Upper bound on what one resize drops from the start of the file, counted in characters
        /// plus two per line break rather than in encoded bytes.
        /// </summary>
        private uint m_dwResizeBlock;
        private FileInfo m_clLogFileInformation;
        private object m_clLogFileAccessLock;

        #endregion

        #region Logger Methods

        /// <summary>
        /// Copies the log to a temporary file and recreates the log. It then skips whole lines of
        /// the copy until their counted size exceeds m_dwResizeBlock and writes that line and the
        /// rest back. Only WriteLine calls it, while holding the lock.
        /// </summary>
        private void LogFileResize()
        {
            string strTempFile = "";

            try
            {
                try
                {
                    // Appends ".tmp" until the name is free, so an existing file is never
                    // overwritten; Copy with overwrite set to false enforces the same.
                    strTempFile = m_strLogFile + ".tmp";
                    while (File.Exists(strTempFile))
                    {
                        strTempFile += ".tmp";
                    }

                    /* Backup log file */
                    File.Copy(m_strLogFile, strTempFile, false);

                    /* Delete old log file */
                    File.Delete(m_strLogFile);

                    /* Open logger file */
                    using (StreamWriter swLogFile = File.CreateText(m_strLogFile))
                    {
                        using (StreamReader srTemp = File.OpenText(strTempFile))
                        {
                            // Example: with m_dwResizeBlock at 20480 and lines of 98 characters
                            // (100 counted each), the first 204 lines total 20400. The 205th line
                            // brings the total to 20500, passes the test and becomes the new first
                            // line.
                            uint dwAccumulatedByteCount = 0;

                            /* Skip first lines, depending on desired block size. */
                            while (!srTemp.EndOfStream)
                            {
                                string strLine = srTemp.ReadLine();

                                /* Line break accounts for 2 characters (\r\n) */
                                dwAccumulatedByteCount += (uint)(strLine.Length + 2);

                                // The line that pushes the count past the block is kept, so the
                                // dropped lines total at most m_dwResizeBlock. ReadToEnd then
                                // copies everything after that line unchanged.
                                if (dwAccumulatedByteCount > m_dwResizeBlock)
                                {
                                    swLogFile.WriteLine(strLine);
                                    swLogFile.Write(srTemp.ReadToEnd());
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    String strMessage = "Resizing log file failed.";
                    throw new FileLoggerTxtException(strMessage, e);
                }
            }
            finally
            {
                // Runs on success and failure alike; the Exists check covers the case where the
                // copy was never made.
                if (File.Exists(strTempFile))
                {
                    File.Delete(strTempFile);
                }
            }
        }

        /// <summary>
        /// Empties an existing log by deleting and recreating it. If the file does not exist,
        /// nothing is created.
        /// </summary>
        public void Clear()
        {
            try
            {
                lock (m_clLogFileAccessLock)
                {
                    if (File.Exists(m_strLogFile))
                    {
                        File.Delete(m_strLogFile);
                        // File.Create returns an open FileStream; disposing it at once releases
                        // the handle so later appends can open the file.
                        using (File.Create(m_strLogFile))
                        {
                            // file stream destroyed automatically
                        }
                    }
                }
            }
            catch (Exception e)
            {
                String strMessage = "Clearing log file failed.";
                throw new FileLoggerTxtException(strMessage, e);
            }
        }

        /// <summary>
        /// Logs at LogCategory.Info.
        /// </summary>
        public void WriteLine(string strLogEntry)
        {
            LogCategory enLogCategory = LogCategory.Info;
            WriteLine(strLogEntry, enLogCategory);
        }

        public void WriteLine(string strLogEntry, LogCategory enLogCategory)
        {
            try
            {
                lock (m_clLogFileAccessLock)
                {
                    // Compares the numeric values of the level and the category; an entry whose
                    // category value exceeds the configured level is dropped silently.
                    if ((byte)m_enLogLevel >= (byte)enLogCategory)
                    {
                        // The null check runs only after the level filter, so a null entry in a
                        // filtered-out category is ignored without error.
                        if (strLogEntry == null)
                        {
                            throw new FileLoggerTxtException(
                                "Log file entry must not be a null reference.");
                        }

                        strLogEntry = enLogCategory.ToString() + ": " + strLogEntry;

                        // Debug.IndentLevel is process-wide, so this setting also indents debug
                        // output written elsewhere after this call.
                        System.Diagnostics.Debug.IndentLevel = (int)m_dwIndentLevel;
                        System.Diagnostics.Debug.WriteLine(strLogEntry);

                        // AppendText creates the file if it is missing, so logging continues after
                        // Clear or a deleted file. The writer is disposed before the size check,
                        // so the new line is on disk when Length is read.
                        using (StreamWriter swLogFile = File.AppendText(m_strLogFile))
                        {
                            if(m_boTimeStampEnabled)
                            {
                                // The timestamp goes only into the file, not the debug echo, and
                                // uses the current culture's date format.
                                strLogEntry = DateTime.Now.ToString() + " " + strLogEntry;
                            }

                            swLogFile.WriteLine(strLogEntry);
                        }

                        m_clLogFileInformation.Refresh();

                        // Each write that ends above the limit triggers one resize, which cuts one
                        // block, so a file far above the limit shrinks over several writes.
                        if (m_clLogFileInformation.Length > m_dwLogFileSizeMax)
                        {
                            LogFileResize();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // All failures, including a failed resize, surface as FileLoggerTxtException; the
                // lock is released as the exception leaves the lock block.
                String strMessage = "Writing log file failed.";
                throw new FileLoggerTxtException(strMessage, e);
            }
        }

        #endregion
    }
}
