using System;
using System.IO;
using System.Collections.Generic;
using FileHandling.Logging;
using FileHandling.Coding;

namespace Configuration
{
    /// <summary>
    /// One instance keeps the read position, the language path and the state machine counter in
    /// fields shared by all its methods, so these only mean something during and after a single
    /// Read; Read starts with Clear, so it can be called again on the same instance.
    /// </summary>
    public class Config
    {
        // Constants
        public static UInt16 cwExpectedConfigurationVersion = 0x0202;

        /// <summary>
        /// Text resource files may begin with this marker; strResolveStringResource removes it from
        /// the first line, so a line holding only the marker resolves to an empty string.
        /// </summary>
        private const string m_cstrEtsInvisiblePrefix = "$Invisible$";
        /// <summary>
        /// Address in the hex file's address space where the configuration header starts; Read
        /// moves the record reader here before anything else is parsed.
        /// </summary>
        private const UInt16 m_cwConfigurationStartAddress = 0x4800;

        /// <summary>
        /// Sub-directory under txt used to resolve texts, built from X, four hex digits of the
        /// language ID and a backslash, for example X0007\ for language 7. It stays null until the
        /// GeneralSettings block is read.
        /// </summary>
        private string m_strLanguagePath;

        /// <summary>
        /// Number of text lookups allowed while m_strLanguagePath is still null. Those lookups fall
        /// back to the X0000 folder; the limit of two covers the caption of the first page plus the
        /// caption of a GeneralSettings block placed as that page's first child, both of which are
        /// resolved before the language ID is known.
        /// </summary>
        private const Byte m_cbUnInitializedLanguagePathHitCountMax = 2;
        /// <summary>
        /// Counts those fallback lookups; it is reset by the constructor and by Clear and never
        /// decremented.
        /// </summary>
        private Byte m_bUnInitializedLanguagePathHitCount;

        /// <summary>
        /// Next free state machine instance number. Buttons read by ReadBlock and the hidden scene
        /// buttons built for the timer module take one number each, two-button buttons take two
        /// consecutive numbers, and no number may reach cwStateMachineInstancesMax (254), so valid
        /// numbers run from 0 to 253.
        /// </summary>
        private UInt16 m_wStateMachineInstance;

        /// <summary>
        /// Logical address of the next block, advanced by fixed byte counts in ReadBlock rather
        /// than taken from the reader. Read requires it to end exactly one past the configuration
        /// end, which is where a mismatch between those counts and the bytes actually consumed
        /// becomes visible.
        /// </summary>
        private UInt16 m_wCurrentBlockAddress;
        /// <summary>
        /// Hex record currently being consumed; bReadByte and wReadWord replace it with the next
        /// record from the stream once its data bytes are used up.
        /// </summary>
        private FileRecordHex m_clHexRecord;
        /// <summary>
        /// Index of the next unread data byte inside m_clHexRecord; it equals the record's data
        /// length when the record is exhausted.
        /// </summary>
        private UInt16 m_wHexRecordCurrentPosition;

        /// <summary>
        /// Stream of config.hex opened by Read inside a using block; it is only usable while Read
        /// runs, and Clear sets it back to null.
        /// </summary>
        private StreamReader m_clFileConfigurationDataStream;
        
        /// <summary>
        /// Candidate parents for top-level blocks. Read starts it with a dummy page and passes its
        /// last entry to ReadBlock for each block read from its loop; the Container,
        /// SceneConfiguration, LogicGate, TimerGeneral, TimerChannel, AlarmGeneral and
        /// PresenceSimulationGeneral cases append their parent if it is not already listed.
        /// </summary>
        private List<InteractionUnit> m_clParentList;

        // File information
        private const UInt16 cwStateMachineInstancesMax = 254;
        /// <summary>
        /// Bytes of the configuration header after the start address: size word 2, descriptor 1,
        /// start indicator text word 2, version word 2, manufacturer code 2 and application ID 2,
        /// giving 11.
        /// </summary>
        private const UInt16 m_cwBlockSizeStartIndicator = 11;
        /// <summary>
        /// Header size without its 2-byte size word, 9; ReadBlock uses it as the fixed part of an
        /// AlarmGeneral block (descriptor 1, caption 2, content 6).
        /// </summary>
        private const UInt16 m_cwBlockSizeStartIndicatorWithoutLength = 9;
        /// <summary>
        /// Header size minus 5, that is 6; ReadBlock uses it as the fixed part of a
        /// SceneConfiguration block (descriptor 1, caption 2, content 3).
        /// </summary>
        private const UInt16 m_cwBlockSizeStartIndicatorWithoutHeader = 6;

        /// <summary>
        /// Directory that receives LogFile.txt; the constructor creates it when it is missing.
        /// </summary>
        private string m_strDirectoryBase;
        /// <summary>
        /// Directory holding config.hex and the txt sub-directory with one folder of text resources
        /// per language.
        /// </summary>
        private string m_strDirectoryConfigurationData;
        /// <summary>
        /// Full path of config.hex, parsed by Read and rewritten in place by Write.
        /// </summary>
        private string m_strFileConfigurationData;
        private const string m_cstrFileNameConfigurationData = "config.hex";
        private const string m_cstrFileNameLogFile = "LogFile.txt";

        /// <summary>
        /// Log file opened by the constructor; Read, Write and Clear each write an INFO line on
        /// entry, and Read logs every block it decodes.
        /// </summary>
        private FileLoggerTxt m_clLogFile;

        // Structure of configuration data
        public UInt16 wManufacturerCode;
        /// <summary>
        /// Taken, together with wManufacturerCode, from the configuration header right after the
        /// version word; nothing in this class checks either value.
        /// </summary>
        public UInt16 wApplicaitonId;
        /// <summary>
        /// Pages in the order their blocks appear in the file; OldSceneConceptSupportForTimerModule
        /// may append one hidden internal page after all others. Write refuses to run while this
        /// list is empty.
        /// </summary>
        public List<Page> clPages;

        private bool m_boControlsAdded = false;

        // Creation
        public Config(string strDirectoryConfigurationData, string strDirectoryBase, LogLevel enLogLevel)
        {
            // A missing configuration directory or config.hex is reported before the base
            // directory is created or the log file opened. Every exception, including the
            // ConfigurationExceptions raised here, is wrapped again by the catch below, so the
            // specific message is found in the inner exception.
            try
            {
                #region Check directory of configuration data

                // The configuration directory must already exist; unlike the base directory it is
                // never created here.
                if (Directory.Exists(strDirectoryConfigurationData))
                {
                    m_strDirectoryConfigurationData = strDirectoryConfigurationData;
                }
                else
                {
                    throw new Exceptions.ConfigurationException("The directory of configuration data does not exist: " + strDirectoryConfigurationData);
                }

                #endregion

                #region Check file of configuration data

                // The data file name is fixed as config.hex inside the configuration directory.
                m_strFileConfigurationData = Path.Combine(m_strDirectoryConfigurationData, m_cstrFileNameConfigurationData);
                if (!File.Exists(m_strFileConfigurationData))
                {
                    throw new Exceptions.ConfigurationException("The file of configuration data does not exist: " + m_strFileConfigurationData);
                }

                #endregion

                #region Check directory of base path

                // A missing base directory is created, together with any missing parent
                // directories, so the log file can be opened in it.
                if (!Directory.Exists(strDirectoryBase))
                {
                    Directory.CreateDirectory(strDirectoryBase);
                }
                m_strDirectoryBase = strDirectoryBase;
                #endregion

                // Initialization
                m_strLanguagePath = null;
                // These values are the same ones Clear sets; Read calls Clear again before
                // parsing, so they only give a defined state between construction and the first
                // Read.
                m_bUnInitializedLanguagePathHitCount = 0;
                m_wStateMachineInstance = 0;
                m_wCurrentBlockAddress = 0;
                m_clHexRecord = new FileRecordHex();
                m_wHexRecordCurrentPosition = 0;
                m_clFileConfigurationDataStream = null;
                m_clParentList = new List<InteractionUnit>();
                clPages = new List<Page>();

                // Logging
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
                // A separator line is written first, so this instance's entries start after it in
                // the log.
                m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.INFO);
            }
            catch (Exception e)
            {
                string strException = "Creating configuration failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        #region Helpers

        /// <summary>
        /// Moves the reader forward to an absolute address by parsing records until one ends at or
        /// beyond the target, then points the position inside that record. It never rewinds the
        /// stream. Example: a record at 0x47F0 with 16 bytes ends at 0x4800; for target 0x4800 the
        /// loop stops, the position becomes 16, and the next bReadByte pulls the following record.
        /// </summary>
        private void MoveToAddress(UInt16 wAddress)
        {
            try
            {
                // The test uses the record's exclusive end, address plus data length, so a target
                // exactly at that end counts as reached and is left to the record switch in the
                // read helpers.
                while (m_clHexRecord.wAddress + m_clHexRecord.bDataLength < wAddress)
                {
                    FileCoder.ParseHexFileData(m_clFileConfigurationDataStream, ref m_clHexRecord);
                }
                // The offset of the target inside the current record, cast to 16 bits.
                m_wHexRecordCurrentPosition = (UInt16)(wAddress - m_clHexRecord.wAddress);
            }
            catch (Exception e)
            {
                string strException = "Moving to address failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Acts only when GeneralSettings selects the old scene concept and a TimerModule exists:
        /// for each timer channel with the Scene function it builds a hidden TButton carrying that
        /// channel's scene function and external object, gives it a state machine instance, and
        /// collects the buttons on a hidden internal page appended to clPages. The map from
        /// external object to instance is handed to the timer module. Read calls it once, after all
        /// blocks are parsed.
        /// </summary>
        private void OldSceneConceptSupportForTimerModule()
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".OldSceneConceptSupportForTimerModule()", LogCategory.INFO);

                #region Find elements

                // If several GeneralSettings or TimerModule units exist, the loops keep the last
                // one found in page order.
                GeneralSettings clGeneralSettings = null;
                TimerModule clTimerModule = null;
                foreach (Page clPage in clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(GeneralSettings))
                        {
                            clGeneralSettings = (GeneralSettings)clInteractionUnit;
                        }
                        else if (clInteractionUnit.GetType() == typeof(TimerModule))
                        {
                            clTimerModule = (TimerModule)clInteractionUnit;
                        }
                    }
                }

                // GeneralSettings is mandatory even when no timer module exists, so a
                // configuration without it makes Read fail here.
                if (clGeneralSettings == null)
                {
                    throw new Exceptions.ConfigurationException("GeneralSettings not found.");
                }

                #endregion

                #region Old scene concept support for timer module

                // For the new scene concept, or without a timer module, nothing is created.
                if (clGeneralSettings.enScenePhilosophy == ScenePhilosophy.OldConcept
                    && clTimerModule != null)
                {
                    // Create visible representation
                    Page clPageVisibleRepresentationOfChannelScenes = new Page();
                    // The page is marked internal and invisible; it gets no page ID or block
                    // address here.
                    clPageVisibleRepresentationOfChannelScenes.enParamDesc = ParamDesc.PageInternal;
                    clPageVisibleRepresentationOfChannelScenes.strCaption = "Internal generated page. Old scene concept support for timer module.";
                    clPageVisibleRepresentationOfChannelScenes.boVisible = false;

                    // Create state machine instances for channel scenes
                    Dictionary<UInt16, UInt16> clChannelScenesStateMachineInstancesByExternalObjects = new Dictionary<UInt16, UInt16>();
                    #region Add scenes

                    // Only channels whose function is Scene produce a button; all other channels
                    // are skipped.
                    foreach (TimerModule.Channel clTimerModuleChannel in clTimerModule.aclChannels)
                    {
                        if (clTimerModuleChannel.enTimeChannelFunction == TimeChannelFunc.Scene)
                        {
                            Byte bSceneNumber;
                            switch (clTimerModuleChannel.enSceneFunction)
                            {
                                case ButtonFunction.Scene1:
                                case ButtonFunction.Scene2:
                                case ButtonFunction.Scene3:
                                case ButtonFunction.Scene4:
                                case ButtonFunction.Scene5:
                                case ButtonFunction.Scene6:
                                case ButtonFunction.Scene7:
                                case ButtonFunction.Scene8:
                                    // Scene1 to Scene8 map to 0 to 7 by their distance from
                                    // Scene1, which relies on the eight values being consecutive
                                    // in ButtonFunction; for Scene3 the number is 2.
                                    bSceneNumber = (Byte)(clTimerModuleChannel.enSceneFunction - ButtonFunction.Scene1);
                                    break;
                                default:
                                    // Any other scene function on a scene channel aborts Read.
                                    throw new Exceptions.ConfigurationException("Not supported scene function: " + clTimerModuleChannel.enSceneFunction);
                            }

                            // The button is never shown; it carries the channel's scene function,
                            // external object and state machine instance.
                            TButton clVisibleRepresentationOfChannelScene = new TButton();
                            clVisibleRepresentationOfChannelScene.enParamDesc = ParamDesc.Button;
                            // The caption numbers scenes from 1 while bSceneNumber counts from 0,
                            // so Scene3 is captioned as scene 3.
                            clVisibleRepresentationOfChannelScene.strCaption = "Button for old scene number " + (bSceneNumber + 1); ;
                            clVisibleRepresentationOfChannelScene.boVisible = false;
                            clVisibleRepresentationOfChannelScene.enFunction = clTimerModuleChannel.enSceneFunction;

                            // 0xFFFF marks a missing object reference, and a scene channel without
                            // an external object is rejected.
                            if (clTimerModuleChannel.wObjectReferenceExternal != 0xFFFF)
                            {
                                clVisibleRepresentationOfChannelScene.wObjectReferenceExternal = clTimerModuleChannel.wObjectReferenceExternal;
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Invalid reference for scene communication object.");
                            }

                            // Same limit as for single-instance buttons in ReadBlock: with the
                            // counter at 254 no further instance can be given.
                            if (m_wStateMachineInstance >= cwStateMachineInstancesMax)
                            {
                                throw new Exceptions.ConfigurationException("State machine instance number overflow.");
                            }
                            // Numbering continues from where ReadBlock stopped, since the counter
                            // is not reset in between.
                            clVisibleRepresentationOfChannelScene.wStateMachineInstance = m_wStateMachineInstance;
                            m_wStateMachineInstance++;

                            // The external object is the key, so two scene channels sharing one
                            // external object abort Read with a message naming that object.
                            try
                            {
                                clChannelScenesStateMachineInstancesByExternalObjects.Add(clVisibleRepresentationOfChannelScene.wObjectReferenceExternal, clVisibleRepresentationOfChannelScene.wStateMachineInstance);
                            }
                            catch (ArgumentException e)
                            {
                                String strException = "Communication object: " + clVisibleRepresentationOfChannelScene.wObjectReferenceExternal + " already exists in the dictionary: clStateMachineInstancesByExternalObjects";
                                throw new Exceptions.ConfigurationException(strException, e);
                            }

                            clPageVisibleRepresentationOfChannelScenes.clInteractionUnits.Add(clVisibleRepresentationOfChannelScene);
                        }
                    }
                    #endregion

                    // Add to configuration objects
                    if (clPageVisibleRepresentationOfChannelScenes.clInteractionUnits.Count > 0)
                    {
                        // The page and the map are attached only when at least one scene button
                        // was built, so a timer module without scene channels keeps whatever map
                        // it already had.
                        clPages.Add(clPageVisibleRepresentationOfChannelScenes);
                        clTimerModule.clStateMachineInstancesByExternalObjects = clChannelScenesStateMachineInstancesByExternalObjects;
                    }
                }

                #endregion
            }
            catch (Exception e)
            {
                string strException = "Old scene concept support for timer module failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Returns the next data byte, moving to the next hex record when the current one is used
        /// up. If that following record has no data bytes the read ends with an exception, so
        /// reading past the data fails rather than returning filler.
        /// </summary>
        private byte bReadByte()
        {
            try
            {
                if (m_wHexRecordCurrentPosition < m_clHexRecord.bDataLength)
                {
                    Byte bDestinationByte = (Byte)m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                    m_wHexRecordCurrentPosition++;
                    return bDestinationByte;
                }
                else
                {
                    // Only the next record is tried; the position is reset to its first byte.
                    FileCoder.ParseHexFileData(m_clFileConfigurationDataStream, ref m_clHexRecord);
                    if (m_clHexRecord.bDataLength > 0)
                    {
                        m_wHexRecordCurrentPosition = 0;
                        Byte bDestinationByte = (Byte)m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                        m_wHexRecordCurrentPosition++;
                        return bDestinationByte;
                    }
                    else
                    {
                        throw new Exceptions.ConfigurationException("Error no more data records to read !");
                    }
                }
            }
            catch (Exception e)
            {
                string strException = "Reading byte failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Reads a 16-bit value stored high byte first. The three branches cover both bytes in the
        /// current record, the high byte as the last byte of the current record with the low byte
        /// in the next one, and the current record already used up. Example: bytes 0x12 then 0x34
        /// give 0x1234.
        /// </summary>
        private UInt16 wReadWord()
        {
            try
            {
                Byte bDestinationLowByte, bDestinationHighByte;

                if (m_wHexRecordCurrentPosition < m_clHexRecord.bDataLength)
                {
                    bDestinationHighByte = (Byte)m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                    m_wHexRecordCurrentPosition++;

                    if (m_wHexRecordCurrentPosition < m_clHexRecord.bDataLength)
                    {
                        bDestinationLowByte = (Byte)m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                        m_wHexRecordCurrentPosition++;

                        UInt16 wDestinationWord = (UInt16)((bDestinationHighByte << 8) + bDestinationLowByte);
                        return wDestinationWord;
                    }
                    else
                    {
                        // The low byte lies in the next record: the high byte already read is kept
                        // and combined with that record's first byte.
                        FileCoder.ParseHexFileData(m_clFileConfigurationDataStream, ref m_clHexRecord);
                        if (m_clHexRecord.bDataLength > 0)
                        {
                            m_wHexRecordCurrentPosition = 0;
                            bDestinationLowByte = (Byte)m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                            m_wHexRecordCurrentPosition++;

                            UInt16 wDestinationWord = (UInt16)((bDestinationHighByte << 8) + bDestinationLowByte);
                            return wDestinationWord;
                        }
                        else
                        {
                            throw new Exceptions.ConfigurationException("Error no more data records to read !");
                        }
                    }
                }
                else
                {
                    // The current record is exhausted, so both bytes are taken from the start of
                    // the next record.
                    FileCoder.ParseHexFileData(m_clFileConfigurationDataStream, ref m_clHexRecord);
                    if (m_clHexRecord.bDataLength > 0)
                    {
                        m_wHexRecordCurrentPosition = 0;
                        bDestinationHighByte = (Byte)m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                        m_wHexRecordCurrentPosition++;

                        bDestinationLowByte = (Byte)m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                        m_wHexRecordCurrentPosition++;

                        UInt16 wDestinationWord = (UInt16)((bDestinationHighByte << 8) + bDestinationLowByte);
                        return wDestinationWord;
                    }
                    else
                    {
                        throw new Exceptions.ConfigurationException("Error no more words records to read !");
                    }
                }
            }
            catch (Exception e)
            {
                string strException = "Reading word failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Combines two words, high word first, so the bytes 0x00 0x01 0x86 0xA0 give 0x000186A0,
        /// which is 100000.
        /// </summary>
        private UInt32 dwReadDoubleWord()
        {
            try
            {
                UInt16 wHighWord = wReadWord();
                UInt16 wLowWord = wReadWord();
                UInt32 dwDoubleWord = ((UInt32)wHighWord << 16) + wLowWord;
                return dwDoubleWord;
            }
            catch (Exception e)
            {
                string strException = "Reading double word failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Reads four bytes and stores them in reverse order, the first byte read at index 3 and
        /// the last at index 0, before handing the array to the conversion helper.
        /// </summary>
        private float flReadFloat()
        {
            try
            {
                Byte[] abFloat = new Byte[4];
                abFloat[3] = bReadByte();
                abFloat[2] = bReadByte();
                abFloat[1] = bReadByte();
                abFloat[0] = bReadByte();
                // The helper returns a double, which is narrowed to float here.
                float flFloat = (float)ConversionCollection.TypeConversion.dByteArrayToDouble(abFloat);
                return flFloat;
            }
            catch (Exception e)
            {
                string strException = "Reading float failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Turns a 16-bit text reference into text by reading the first line of X followed by the
        /// reference as four hex digits and .txt, in the language folder under the txt directory;
        /// 0xFFFF means no text and yields an empty string. Example: reference 0x001A with language
        /// 7 reads txt\X0007\X001A.txt.
        /// </summary>
        private string strResolveStringResource(UInt16 wStringResourceReference)
        {
            try
            {
                if (wStringResourceReference != 0xFFFF)
                {
                    // ToString("X4") pads to four upper-case hex digits, so reference 26 becomes
                    // X001A.txt.
                    string strResouceFileName = "X" + wStringResourceReference.ToString("X4") + ".txt";
                    // Backslash separators are joined by string concatenation, not by
                    // Path.Combine.
                    string strResouceFilePath = m_strDirectoryConfigurationData + @"\txt\";
                    const string cstrNoLanguage = @"X0000\";
                    // Once GeneralSettings has set the language path, every lookup uses it.
                    if (m_strLanguagePath != null)
                    {
                        strResouceFileName = strResouceFilePath + m_strLanguagePath + strResouceFileName;
                    }
                    else if ((m_strLanguagePath == null)
                        && (m_bUnInitializedLanguagePathHitCount < m_cbUnInitializedLanguagePathHitCountMax))
                    {
                        // Before that, at most two lookups fall back to the X0000 folder; the
                        // counter only grows, so a third lookup before GeneralSettings fails with
                        // the message below.
                        strResouceFileName = strResouceFilePath + cstrNoLanguage + strResouceFileName;
                        m_bUnInitializedLanguagePathHitCount++;
                    }
                    else
                    {
                        throw new Exceptions.ConfigurationException("Language path not set. This means probably that GeneralSettings is not located in the first block of first page.");
                    }

                    // A missing text file is an error, not an empty text.
                    if (!File.Exists(strResouceFileName))
                    {
                        throw new Exceptions.ConfigurationException("File does not exist: " + strResouceFileName);
                    }

                    string strText;
                    // Only the first line is read, as UTF-8; any further lines in the file are
                    // ignored.
                    using (StreamReader clResouceFileStream = new StreamReader(strResouceFileName, System.Text.Encoding.UTF8))
                    {
                        strText = clResouceFileStream.ReadLine();
                    }

                    // A line of only the marker becomes empty, and a line of the marker followed
                    // by abc becomes abc; the marker is only removed at the start.
                    if (strText.StartsWith(m_cstrEtsInvisiblePrefix))
                    {
                        // Remove text invisible prefix of ETS in case of empty txt string.
                        strText = strText.Remove(0, m_cstrEtsInvisiblePrefix.Length);
                    }

                    return strText;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                string strException = "Resolving string resource failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Reads three bytes and reverses them into the array, the first byte read landing at index
        /// 2, then converts them with the DPT10 helper; Write reverses the same way when storing a
        /// switch time.
        /// </summary>
        private DateTime stReadTime()
        {
            try
            {
                Byte[] abTime = new Byte[3];
                abTime[2] = bReadByte();
                abTime[1] = bReadByte();
                abTime[0] = bReadByte();
                DateTime stTime = ConversionCollection.TypeConversion.stDPT10ToDateTime(abTime);
                return stTime;
            }
            catch (Exception e)
            {
                string strException = "Reading time failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        private TimeSpan stReadDelay()
        {
            try
            {
                UInt16 wDelay = wReadWord();
                // One tick is 100 ns, so 1,000,000 ticks are 0.1 s and the stored word counts
                // tenths of a second: 25 gives 2.5 s and the maximum 65535 gives 6553.5 s. The
                // long cast makes the multiplication 64-bit, since 65535 times 1,000,000 does not
                // fit in 32 bits.
                TimeSpan stTimeSpan = new TimeSpan((long)wDelay * 1000 * 1000);
                return stTimeSpan;
            }
            catch (Exception e)
            {
                string strException = "Reading delay failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// A single byte holds the weekday selection; its decoding is left to
        /// WeekDay.ByteToBoolean, and Write encodes it back with BooleanToByte.
        /// </summary>
        private TimerModule.SwitchTime.WeekDay clReadWeekDay()
        {
            try
            {
                Byte bWeekDay = bReadByte();
                TimerModule.SwitchTime.WeekDay clWeekDay = TimerModule.SwitchTime.WeekDay.ByteToBoolean(bWeekDay);
                return clWeekDay;
            }
            catch (Exception e)
            {
                string strException = "Reading week day failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Returns the display name of a language from the first line of txt, X plus the ID as four
        /// hex digits, X0000.txt; the line must contain exactly one equals sign and the text after
        /// it is returned, so Name=English gives English. A missing file returns null instead of
        /// throwing. It uses no parse state, only the configuration directory set by the
        /// constructor.
        /// </summary>
        public string strGetLanguageName(UInt16 wLanguageID)
        {
            try
            {
                string strLanguageResourceFile = m_strDirectoryConfigurationData + @"\txt\X" + wLanguageID.ToString("X4") + @"\X0000.txt";
                if (!File.Exists(strLanguageResourceFile))
                {
                    return null;
                }

                string strLanguageResouceString;
                using (StreamReader clLanguageResourceStream = new StreamReader(strLanguageResourceFile, System.Text.Encoding.UTF8))
                {
                    strLanguageResouceString = clLanguageResourceStream.ReadLine();
                }

                // A line with two or more equals signs splits into three or more parts and one
                // without any splits into a single part; both are rejected as invalid descriptors.
                string[] astrNameValue = strLanguageResouceString.Split('=');
                if (astrNameValue == null)
                {
                    throw new Exceptions.ConfigurationException("Invalid language descriptor.");
                }
                else if (astrNameValue.Length != 2)
                {
                    throw new Exceptions.ConfigurationException("Invalid language descriptor.");
                }

                string strLanguageName = astrNameValue[1];

                return strLanguageName;
            }
            catch (Exception e)
            {
                String strException = "Getting language name failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        #endregion

        /// <summary>
        /// Parses config.hex from scratch: clears earlier results, checks the header at the start
        /// address, reads blocks until the logical address passes the end computed from the
        /// header's size word, checks that the count lands exactly on that end, and finally adds
        /// the old scene concept support. On failure clPages keeps whatever was parsed before the
        /// error.
        /// </summary>
        public void Read()
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".Read()", LogCategory.INFO);

                Clear();

                // The stream is kept in a field for the read helpers and is disposed when this
                // block ends, so the helpers cannot be used outside Read.
                using (StreamReader clConfigurationDataStream = new StreamReader(m_strFileConfigurationData))
                {
                    m_clFileConfigurationDataStream = clConfigurationDataStream;

                    UInt16 wAddressConfigurationStart = m_cwConfigurationStartAddress;
                    m_wCurrentBlockAddress = wAddressConfigurationStart;
                    // Skips to the first record that reaches the start address; everything before
                    // it in the file is ignored.
                    MoveToAddress(m_wCurrentBlockAddress);
                    m_clLogFile.WriteLine(ToString() + ".Read(); start address: 0x" + wAddressConfigurationStart.ToString("X4"), LogCategory.INFO);

                    // The size word counts the bytes that follow it, not itself.
                    UInt16 wBlockSizeConfiguration = wReadWord();

                    // Inclusive last address: start, plus 2 for the size word, plus the size,
                    // minus 1. With size 0x0100 at 0x4800 the end is 0x4901.
                    UInt16 wAddressConfigurationEnd = (UInt16)(wAddressConfigurationStart + wBlockSizeConfiguration + 2 - 1);

                    // The first byte after the size word must be the start indicator descriptor;
                    // any other value means no configuration header is at this address.
                    ParamDesc enParamDesc = (ParamDesc)bReadByte();
                    if (enParamDesc != ParamDesc.StartIndicator)
                    {
                        throw new Exceptions.ConfigurationException("Invalid parameter descriptor at the start address of configuration: " + enParamDesc);
                    }

                    // The start indicator text word is read only to move past it; it is neither
                    // checked nor stored.
                    UInt16 wStartIndicatorText = wReadWord();
                    UInt16 wConfigurationVersion = wReadWord();
                    // Split only for the log text: 0x0202 becomes 2.2.
                    Byte bConfigurationVersionHighByte = (Byte)(wConfigurationVersion >> 8);
                    Byte bConfigurationVersonLowByte = (Byte)wConfigurationVersion;
                    string strConfigrationVersion = bConfigurationVersionHighByte.ToString() + "." + bConfigurationVersonLowByte.ToString();
                    m_clLogFile.WriteLine(ToString() + ".Read(); configuration version: " + strConfigrationVersion, LogCategory.INFO);
                    // A mismatch is written to the log as an ERROR line and then thrown.
                    if (wConfigurationVersion != cwExpectedConfigurationVersion)
                    {
                        Byte bExpectedConfigurationVersionHighByte = (byte)(cwExpectedConfigurationVersion >> 8);
                        Byte bExpectedConfigurationVersonLowByte = (byte)cwExpectedConfigurationVersion;
                        string strExpectedConfigrationVersion = bExpectedConfigurationVersionHighByte.ToString() + "." + bExpectedConfigurationVersonLowByte.ToString();
                        string strException = "Invalid configuration version: " + strConfigrationVersion + "; Expected version: " + strExpectedConfigrationVersion;
                        m_clLogFile.WriteLine(ToString() + ".Read(); " + strException, LogCategory.ERROR);
                        throw new Exceptions.ConfigurationException(strException);
                    }
                    wManufacturerCode = wReadWord();
                    wApplicaitonId = wReadWord();

                    // Move forward to first block
                    m_wCurrentBlockAddress += m_cwBlockSizeStartIndicator;
                    // The header reads consumed exactly 11 bytes, so the target equals the current
                    // reader position and MoveToAddress only recomputes the offset inside the
                    // current record.
                    MoveToAddress(m_wCurrentBlockAddress);

                    // Insert always a dummy page to determining the parent page of the first block
                    Page clDummyPage = new Page();
                    clDummyPage.enParamDesc = ParamDesc.PageGeneric;
                    clDummyPage.strCaption = "Dummy Page";
                    // The dummy page is only a parent for the first ReadBlock call; it is never
                    // added to clPages.
                    m_clParentList.Add(clDummyPage);

                    // Call recursively next level
                    Byte bParentListIndex = 0;
                    // Each iteration reads one top-level block together with everything it reads
                    // recursively; for a page block that includes all of its children, because the
                    // page keeps calling ReadBlock until its own size is consumed.
                    while (m_wCurrentBlockAddress <= wAddressConfigurationEnd)
                    {
                        ReadBlock(m_clParentList[bParentListIndex]);
                        // The next top-level block gets the most recently appended parent.
                        bParentListIndex = (Byte)(m_clParentList.Count - 1);
                    }

                    m_clLogFile.WriteLine(ToString() + ".Read(); end address: 0x" + wAddressConfigurationEnd.ToString("X4"), LogCategory.INFO);

                    // After the loop the logical address must be exactly end plus 1; a block whose
                    // fixed byte counts in ReadBlock disagree with its size word shows up here as
                    // an overflow.
                    if (m_wCurrentBlockAddress != wAddressConfigurationEnd + 1)
                    {
                        throw new Exceptions.ConfigurationException("Configuration block size overflow.");
                    }

                    // Runs last, because it needs the GeneralSettings and TimerModule units of all
                    // pages and continues the state machine numbering after the file's buttons.
                    OldSceneConceptSupportForTimerModule();
                }
            }
            catch (Exception e)
            {
                string strException = "Reading configuration failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Decodes one block: size word, descriptor byte and caption reference, then
        /// descriptor-specific content. Sizes exclude the 2-byte size word, so a block occupies
        /// wBlockSize plus 2 bytes and its content is wBlockSize minus 3. Each case adds the
        /// block's footprint to the parent's wScannedChildBlockSize and, while that stays below the
        /// parent's wBlockSize, reads the next sibling by calling ReadBlock(clParent) again;
        /// reaching the size returns up the recursion and exceeding it throws. Each sibling adds
        /// one recursion level, and each level wraps a failure once more.
        /// </summary>
        private void ReadBlock(InteractionUnit clParent)
        {
            try
            {
                // Read parameter block information
                UInt16 wBlockAddress = m_wCurrentBlockAddress;

                UInt16 wBlockSize = wReadWord();

                // The raw byte is kept for the log and for the message of the default case; the
                // cast does not check that the value is a defined ParamDesc.
                Byte bParamDescContent = bReadByte();
                ParamDesc enParamDesc = (ParamDesc)bParamDescContent;

                UInt16 wCaptionReference = wReadWord();
                // The caption is resolved here, before the content, so the caption of a page or of
                // GeneralSettings is looked up while the language path may still be unset.
                string strCaption = strResolveStringResource(wCaptionReference);

                // Move forward to parameter block
                m_wCurrentBlockAddress += 5;

                // By this point the logical address has moved past the 5 header bytes (2 size, 1
                // descriptor, 2 caption); each case below adds its own content length.
                m_clLogFile.WriteLine(ToString() + ".ReadBlock(); address: 0x" + wBlockAddress.ToString("X4")
                                        + "; caption: " + strCaption
                                        + " (0x" + wCaptionReference.ToString("X4") + "); parameter descriptor: "
                                        + enParamDesc + " (0x" + bParamDescContent.ToString("X2") + "); block size: " + wBlockSize
                                        , LogCategory.INFO);

                // Each case checks that the parent has the expected type by exact type comparison,
                // so a subclass does not match, and fixed-layout blocks also compare wBlockSize
                // with their content length plus 3. Keeping these sizes, the address increments
                // and the actual reads in step is what the end check in Read relies on.
                switch (enParamDesc)
                {
                    #region Page Generic/Page Function/Page Navigation/Page Function Predefined

                    // Page blocks ignore clParent: the page goes straight to clPages and becomes
                    // the parent of the blocks that follow inside it.
                    case ParamDesc.PageGeneric:
                    case ParamDesc.PageFunction:
                    case ParamDesc.PageNavigation:
                    case ParamDesc.PageFunctionPredefined:
                        // Read parameter block content
                        Page clPage = new Page();
                        clPage.wAddress = wBlockAddress;
                        clPage.wBlockSize = wBlockSize;
                        clPage.enParamDesc = enParamDesc;
                        clPage.wCaptionReference = wCaptionReference;
                        clPage.strCaption = strCaption;

                        Byte bVisibleFlag = bReadByte();
                        if (bVisibleFlag == 0)
                        {
                            clPage.boVisible = false;
                        }
                        else
                        {
                            clPage.boVisible = true;
                        }
                        // The page ID and parent page ID are stored as read; nothing here links
                        // pages to each other through these IDs.
                        clPage.wPageID = wReadWord();
                        clPage.wParentPageID = wReadWord();

                        // Shortcut bar and password flags, then the password user word, end the
                        // page's 9 content bytes.
                        Byte bShortcutBarVisible = bReadByte();
                        if (bShortcutBarVisible == 0)
                        {
                            clPage.boShortcutBarVisible = false;
                        }
                        else
                        {
                            clPage.boShortcutBarVisible = true;
                        }

                        Byte bPasswordProtection = bReadByte();
                        if (bPasswordProtection == 0)
                        {
                            clPage.boPasswordProtection = false;
                        }
                        else
                        {
                            clPage.boPasswordProtection = true;
                        }

                        clPage.wPasswordUser = wReadWord();

                        // Content is 9 bytes (visible 1, page ID 2, parent page ID 2, shortcut bar
                        // 1, password flag 1, password user 2), so the page's own part counts 12
                        // with descriptor and caption; anything in wBlockSize beyond 12 is
                        // children.
                        clPages.Add(clPage);

                        // Update current address
                        m_wCurrentBlockAddress += 9;

                        // Read child block information
                        clPage.wScannedChildBlockSize = 12;
                        // A page whose wBlockSize is exactly 12 has no children; one below 12
                        // throws, and one above reads the first child with the page as parent.
                        if (clPage.wScannedChildBlockSize != clPage.wBlockSize)
                        {
                            if (clPage.wScannedChildBlockSize < clPage.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clPage);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clPage.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region Container

                    // A container sits on a page and holds children of its own, so two counters
                    // move: the page's, which must end up counting the container's full footprint,
                    // and the container's, which starts at its fixed part.
                    case ParamDesc.Container:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        TContainer clTContainer = new TContainer();
                        // Push back parent element
                        if (m_clParentList.Contains(clParent) == false)
                        {
                            // Registers the page so that, once this page's recursion ends, Read
                            // passes it as parent to the next top-level block.
                            m_clParentList.Add(clParent);
                        }
                        clTContainer.wAddress = wBlockAddress;
                        clTContainer.wBlockSize = wBlockSize;
                        clTContainer.enParamDesc = enParamDesc;
                        clTContainer.wCaptionReference = wCaptionReference;
                        clTContainer.strCaption = strCaption;

                        Byte bVisibleFlagContainer = bReadByte();
                        if (bVisibleFlagContainer == 0)
                        {
                            clTContainer.boVisible = false;
                        }
                        else
                        {
                            clTContainer.boVisible = true;
                        }

                        // Geometry is four words: width, height, then X and Y of the top-left
                        // corner; all visual blocks use this order.
                        clTContainer.clSize.Width = wReadWord();
                        clTContainer.clSize.Height = wReadWord();
                        clTContainer.clTopLeft.X = wReadWord();
                        clTContainer.clTopLeft.Y = wReadWord();
                        clParent.clInteractionUnits.Add(clTContainer);

                        // Update current address
                        m_wCurrentBlockAddress += 9;

                        // Read child block information
                        clParent.wScannedChildBlockSize += 14;
                        // 14 is the container's fixed footprint in the page: size word 2,
                        // descriptor 1, caption 2 and 9 content bytes. Its children are not yet
                        // counted.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                clTContainer.wScannedChildBlockSize = 12;
                                // The container's own counter starts at 12, its fixed part without
                                // the size word; a container of size 12 has no children, and
                                // reading goes on with the page's next block.
                                if (clTContainer.wScannedChildBlockSize != clTContainer.wBlockSize)
                                {
                                    if (clTContainer.wScannedChildBlockSize < clTContainer.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clTContainer);

                                        // When the recursion into the container returns, its
                                        // counter must match exactly; the page is then credited
                                        // with the children's bytes, the counter minus 12, so in
                                        // total it has counted the container as wBlockSize plus 2.
                                        if (clTContainer.wScannedChildBlockSize != clTContainer.wBlockSize)
                                        {
                                            throw new Exceptions.ConfigurationException("Scanned child block size does not match to the expected block size in parameter block: " + clTContainer.enParamDesc);
                                        }

                                        // Example: a container of size 53 holding one button (39
                                        // plus 2 bytes) ends at 12 plus 41, that is 53, and the
                                        // page gains 41 on top of the 14 already added, 55 in all.
                                        clParent.wScannedChildBlockSize += (ushort)(clTContainer.wScannedChildBlockSize - 12);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clTContainer.enParamDesc);
                                    }
                                }

                                // Only after the container's children are done does the page
                                // continue with its next sibling.
                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                                    }
                                }
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region Button
                    
                    // A button has a fixed 36-byte content, hence the size check against 39.
                    case ParamDesc.Button:
                        // Button, bool state, value state and value view are the only blocks
                        // accepted inside a container; every other block type requires a page or a
                        // specific module parent.
                        if ((clParent.GetType() != typeof(Page)) && (clParent.GetType() != typeof(TContainer)))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        if (wBlockSize != 39)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        TButton clTButton = new TButton();
                        clTButton.wAddress = wBlockAddress;
                        clTButton.wBlockSize = wBlockSize;
                        clTButton.enParamDesc = enParamDesc;
                        clTButton.wCaptionReference = wCaptionReference;
                        clTButton.strCaption = strCaption;

                        Byte bVisibleFlagButton = bReadByte();
                        if (bVisibleFlagButton == 0)
                        {
                            clTButton.boVisible = false;
                        }
                        else
                        {
                            clTButton.boVisible = true;
                        }

                        clTButton.clSize.Width = wReadWord();
                        clTButton.clSize.Height = wReadWord();
                        clTButton.clTopLeft.X = wReadWord();
                        clTButton.clTopLeft.Y = wReadWord();

                        // Symbol references are stored as raw words; unlike markings they are not
                        // resolved to text.
                        clTButton.wSymbolButtonOnFileRef = wReadWord();
                        clTButton.wSymbolButtonOffFileRef = wReadWord();

                        // Each marking reference is resolved to text right away, in the current
                        // language.
                        UInt16 wMarkingButtonOnReference = wReadWord();
                        clTButton.strMarkingButtonOn = strResolveStringResource(wMarkingButtonOnReference);
                        UInt16 wMarkingButtonOffReference = wReadWord();
                        clTButton.strMarkingButtonOff = strResolveStringResource(wMarkingButtonOffReference);

                        clTButton.enViewMode = (ViewMode)bReadByte();

                        clTButton.enControlPhilosophy = (ButtonControlPhilosophy)bReadByte();

                        // The function decides below whether the button gets state machine
                        // instances.
                        clTButton.enFunction = (ButtonFunction)bReadByte();

                        clTButton.bValue = bReadByte();
                        clTButton.bSceneNumber = bReadByte();

                        clTButton.wDestinationPageID = wReadWord();

                        // The browser link keeps its reference as well as its resolved text, so
                        // the text file behind it can still be addressed later, for example
                        // through ChangeText.
                        UInt16 wBrowserLinkReference = wReadWord();
                        clTButton.wBrowserLinkReference = wBrowserLinkReference;
                        clTButton.strBrowserLink = strResolveStringResource(wBrowserLinkReference);
                        
                        Byte bStateCommunicationObjectVisibleFlag = bReadByte();
                        if (bStateCommunicationObjectVisibleFlag == 0)
                        {
                            clTButton.boStateCommunicationObjectVisible = false;
                        }
                        else
                        {
                            clTButton.boStateCommunicationObjectVisible = true;
                        }

                        Byte bLockableFlag = bReadByte();
                        if (bLockableFlag == 0)
                        {
                            clTButton.boLockable = false;
                        }
                        else
                        {
                            clTButton.boLockable = true;
                        }

                        clTButton.wLockModuleID = wReadWord();
                        clTButton.enLockBehavior = (LockBehavior)bReadByte();

                        Byte bSendOnUnlockFlag = bReadByte();
                        if (bSendOnUnlockFlag == 0)
                        {
                            clTButton.boSendOnUnlock = false;
                        }
                        else
                        {
                            clTButton.boSendOnUnlock = true;
                        }

                        // The external and internal object references close every object-bearing
                        // block and are stored unchanged.
                        clTButton.wObjectReferenceExternal = wReadWord();
                        clTButton.wObjectReferenceInternal = wReadWord();

                        // The condition holds for every function except Navigation, Browser
                        // included; navigation buttons get no instance number here.
                        if (clTButton.enFunction != ButtonFunction.Navigation
                            || clTButton.enFunction == ButtonFunction.Browser)
                        {
                            // Two-button control takes two consecutive numbers, the button's own
                            // and the next one. The check against 253 keeps both below 254: with
                            // the counter at 252 the button gets 252 and 253 and the counter
                            // becomes 254, while at 253 Read fails.
                            if (clTButton.enControlPhilosophy == ButtonControlPhilosophy.TwoButton)
                            {
                                // Assign two state machine instances
                                if (m_wStateMachineInstance >= cwStateMachineInstancesMax - 1)
                                {
                                    throw new Exceptions.ConfigurationException("State machine instance number overflow.");
                                }
                                clTButton.wStateMachineInstance = m_wStateMachineInstance;
                                m_wStateMachineInstance += 2;
                            }
                            else
                            {
                                // Assign one state machine instance
                                if (m_wStateMachineInstance >= cwStateMachineInstancesMax)
                                {
                                    throw new Exceptions.ConfigurationException("State machine instance number overflow.");
                                }
                                // Other control types take one number, so the counter may be at
                                // most 253 before this.
                                clTButton.wStateMachineInstance = m_wStateMachineInstance;
                                m_wStateMachineInstance++;
                            }
                        }

                        clParent.clInteractionUnits.Add(clTButton);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clTButton.wBlockSize + 2);
                        // The button adds 41 to its parent. Example: a page of size 81 holding a
                        // button and then a bool state counts 12 plus 41, 53, after the button,
                        // which is below 81, so the bool state is read and adds 28, reaching 81
                        // and ending the page.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region BoolState

                    // Bool state: 23 content bytes (visible 1, geometry 8, on and off symbols 4,
                    // on and off captions 4, view mode 1, touch flag 1, object references 4), so
                    // wBlockSize must be 26.
                    case ParamDesc.BoolState:
                        if ((clParent.GetType() != typeof(Page)) && (clParent.GetType() != typeof(TContainer)))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        if (wBlockSize != 26)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        BoolState clBoolState = new BoolState();
                        clBoolState.wAddress = wBlockAddress;
                        clBoolState.wBlockSize = wBlockSize;
                        clBoolState.enParamDesc = enParamDesc;
                        clBoolState.wCaptionReference = wCaptionReference;
                        clBoolState.strCaption = strCaption;

                        Byte bVisibleFlagDisplayBoolState = bReadByte();
                        if (bVisibleFlagDisplayBoolState == 0)
                        {
                            clBoolState.boVisible = false;
                        }
                        else
                        {
                            clBoolState.boVisible = true;
                        }

                        clBoolState.clSize.Width = wReadWord();
                        clBoolState.clSize.Height = wReadWord();
                        clBoolState.clTopLeft.X = wReadWord();
                        clBoolState.clTopLeft.Y = wReadWord();

                        // On and off symbols stay as file references, while the on and off
                        // captions are resolved to text.
                        clBoolState.wOnSymbolFileRef = wReadWord();
                        clBoolState.wOffSymbolFileRef = wReadWord();

                        UInt16 wOnCaptionReference = wReadWord();
                        clBoolState.strOnCaption = strResolveStringResource(wOnCaptionReference);
                        UInt16 wOffCaptionReference = wReadWord();
                        clBoolState.strOffCaption = strResolveStringResource(wOffCaptionReference);

                        clBoolState.enViewMode = (ViewMode)bReadByte();

                        Byte bTouchableFlagBoolState = bReadByte();
                        if (bTouchableFlagBoolState == 0)
                        {
                            clBoolState.boTouchUpdate = false;
                        }
                        else
                        {
                            clBoolState.boTouchUpdate = true;
                        }

                        clBoolState.wObjectReferenceExternal = wReadWord();
                        clBoolState.wObjectReferenceInternal = wReadWord();

                        clParent.clInteractionUnits.Add((InteractionUnit)clBoolState);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clBoolState.wBlockSize + 2);
                        // The bool state adds 28 to its parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region ValueState

                    // Value state: 14 content bytes (visible 1, geometry 8, touch flag 1, object
                    // references 4), so wBlockSize must be 17. It carries no text besides its
                    // caption.
                    case ParamDesc.ValueState:
                        if ((clParent.GetType() != typeof(Page)) && (clParent.GetType() != typeof(TContainer)))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        if (wBlockSize != 17)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        ValueState clValueState = new ValueState();
                        clValueState.wAddress = wBlockAddress;
                        clValueState.wBlockSize = wBlockSize;
                        clValueState.wCaptionReference = wCaptionReference;
                        clValueState.enParamDesc = enParamDesc;
                        clValueState.strCaption = strCaption;

                        Byte bVisibleFlagValueState = bReadByte();
                        if (bVisibleFlagValueState == 0)
                        {
                            clValueState.boVisible = false;
                        }
                        else
                        {
                            clValueState.boVisible = true;
                        }

                        clValueState.clSize.Width = wReadWord();
                        clValueState.clSize.Height = wReadWord();
                        clValueState.clTopLeft.X = wReadWord();
                        clValueState.clTopLeft.Y = wReadWord();

                        Byte bTouchableFlagValueState = bReadByte();
                        if (bTouchableFlagValueState == 0)
                        {
                            clValueState.boTouchUpdate = false;
                        }
                        else
                        {
                            clValueState.boTouchUpdate = true;
                        }

                        clValueState.wObjectReferenceExternal = wReadWord();
                        clValueState.wObjectReferenceInternal = wReadWord();

                        clParent.clInteractionUnits.Add(clValueState);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clValueState.wBlockSize + 2);
                        // The value state adds 19 to its parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region ValueView

                    // Value view: 30 content bytes, wBlockSize 33. After the geometry come prefix
                    // and suffix text references, datapoint type, field width, decimal places, two
                    // 4-byte floats for factor and offset, view format, touch flag and object
                    // references.
                    case ParamDesc.ValueView:
                        if ((clParent.GetType() != typeof(Page)) && (clParent.GetType() != typeof(TContainer)))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        if (wBlockSize != 33)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        ValueView clValueView = new ValueView();
                        clValueView.wAddress = wBlockAddress;
                        clValueView.wBlockSize = wBlockSize;
                        clValueView.enParamDesc = enParamDesc;
                        clValueView.wCaptionReference = wCaptionReference;
                        clValueView.strCaption = strCaption;

                        Byte bVisibleFlagValueView = bReadByte();
                        if (bVisibleFlagValueView == 0)
                        {
                            clValueView.boVisible = false;
                        }
                        else
                        {
                            clValueView.boVisible = true;
                        }

                        clValueView.clSize.Width = wReadWord();
                        clValueView.clSize.Height = wReadWord();
                        clValueView.clTopLeft.X = wReadWord();
                        clValueView.clTopLeft.Y = wReadWord();
                        UInt16 wPrefixReference = wReadWord();
                        clValueView.strPrefix = strResolveStringResource(wPrefixReference);
                        UInt16 wSuffixReference = wReadWord();
                        clValueView.strSuffix = strResolveStringResource(wSuffixReference);

                        // Type, width and decimal places are single bytes; the enum cast does not
                        // check the value.
                        clValueView.enDatapointType = (DataPointTypeValueView)bReadByte();
                        clValueView.bFieldWidth = bReadByte();
                        clValueView.bDecimalPlaces = bReadByte();
                        // Each float consumes four bytes, so factor and offset account for 8 of
                        // the 30 content bytes.
                        clValueView.flFactor = flReadFloat();
                        clValueView.flOffset = flReadFloat();
                        clValueView.enViewFormat = (ViewFormat)bReadByte();

                        Byte bTouchableFlagValueView = bReadByte();
                        if (bTouchableFlagValueView == 0)
                        {
                            clValueView.boTouchUpdate = false;
                        }
                        else
                        {
                            clValueView.boTouchUpdate = true;
                        }

                        clValueView.wObjectReferenceExternal = wReadWord();
                        clValueView.wObjectReferenceInternal = wReadWord();

                        clParent.clInteractionUnits.Add(clValueView);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clValueView.wBlockSize + 2);
                        // The value view adds 35 to its parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region ValueSet

                    // Value set: only directly on a page. Its 61 content bytes repeat the value
                    // view fields, add limits, step size, initial value and edit mode, then carry
                    // the fields of a companion button; wBlockSize must be 64.
                    case ParamDesc.ValueSet:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        if (wBlockSize != 64)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        ValueSet clValueSet = new ValueSet();
                        // The companion TButton has no block of its own: its fields come from the
                        // tail of this block, and it is reachable only through
                        // clValueSet.clButton, not through the page's unit list.
                        TButton clTButtonCombinedWithValueSet = new TButton();
                        clValueSet.wAddress = wBlockAddress;
                        clValueSet.wBlockSize = wBlockSize;
                        clValueSet.enParamDesc = enParamDesc;
                        clValueSet.wCaptionReference = wCaptionReference;
                        clValueSet.strCaption = strCaption;

                        Byte bVisibleFlagValueSet = bReadByte();
                        if (bVisibleFlagValueSet == 0)
                        {
                            clValueSet.boVisible = false;
                        }
                        else
                        {
                            clValueSet.boVisible = true;
                        }

                        clValueSet.clSize.Width = wReadWord();
                        clValueSet.clSize.Height = wReadWord();
                        clValueSet.clTopLeft.X = wReadWord();
                        clValueSet.clTopLeft.Y = wReadWord();
                        UInt16 wPrefixReferenceValueSet = wReadWord();
                        clValueSet.strPrefix = strResolveStringResource(wPrefixReferenceValueSet);
                        UInt16 wSuffixReferenceValueSet = wReadWord();
                        clValueSet.strSuffix = strResolveStringResource(wSuffixReferenceValueSet);
                        clValueSet.enDatapointType = (DataPointTypeValueView)bReadByte();
                        clValueSet.bFieldWidth = bReadByte();
                        clValueSet.bDecimalPlaces = bReadByte();
                        clValueSet.flFactor = flReadFloat();
                        clValueSet.flOffset = flReadFloat();
                        clValueSet.enViewFormat = (ViewFormat)bReadByte();
                        Byte bTouchableFlagValueSet = bReadByte();
                        if (bTouchableFlagValueSet == 0)
                        {
                            clValueSet.boTouchUpdate = false;
                        }
                        else
                        {
                            clValueSet.boTouchUpdate = true;
                        }
                        // Lower limit, upper limit, step size and initial value are four more
                        // floats, 16 bytes.
                        clValueSet.flLowerLimit = flReadFloat();
                        clValueSet.flUpperLimit = flReadFloat();
                        clValueSet.flStepSize = flReadFloat();
                        clValueSet.flInitialValue = flReadFloat();
                        clValueSet.enEditMode = (StepSize)bReadByte();

                        // The companion's symbols stay references, while its markings are resolved
                        // the same way as a stand-alone button's.
                        clTButtonCombinedWithValueSet.wSymbolButtonOnFileRef = wReadWord();
                        clTButtonCombinedWithValueSet.wSymbolButtonOffFileRef = wReadWord();

                        UInt16 wMarkingButtonOnReferenceValueSet = wReadWord();
                        clTButtonCombinedWithValueSet.strMarkingButtonOn = strResolveStringResource(wMarkingButtonOnReferenceValueSet);
                        UInt16 wMarkingButtonOffReferenceValueSet = wReadWord();
                        clTButtonCombinedWithValueSet.strMarkingButtonOff = strResolveStringResource(wMarkingButtonOffReferenceValueSet);

                        clTButtonCombinedWithValueSet.enViewMode = (ViewMode)bReadByte();

                        Byte bLockableFlagValueSet = bReadByte();
                        if (bLockableFlagValueSet == 0)
                        {
                            clTButtonCombinedWithValueSet.boLockable = false;
                        }
                        else
                        {
                            clTButtonCombinedWithValueSet.boLockable = true;
                        }

                        clTButtonCombinedWithValueSet.wLockModuleID = wReadWord();
                        clTButtonCombinedWithValueSet.enLockBehavior = (LockBehavior)bReadByte();

                        Byte bSendOnUnlockFlagValueSet = bReadByte();
                        if (bSendOnUnlockFlagValueSet == 0)
                        {
                            clTButtonCombinedWithValueSet.boSendOnUnlock = false;
                        }
                        else
                        {
                            clTButtonCombinedWithValueSet.boSendOnUnlock = true;
                        }

                        clTButtonCombinedWithValueSet.wObjectReferenceExternal = wReadWord();
                        clTButtonCombinedWithValueSet.wObjectReferenceInternal = wReadWord();

                        // Fields not in the file are fixed: the companion is a Button with
                        // two-button control and the ValueSet function, and it inherits the value
                        // set's visibility. It gets no caption, address or state machine instance
                        // here.
                        clTButtonCombinedWithValueSet.enParamDesc = ParamDesc.Button;
                        clTButtonCombinedWithValueSet.boVisible = clValueSet.boVisible;
                        clTButtonCombinedWithValueSet.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
                        clTButtonCombinedWithValueSet.enFunction = ButtonFunction.ValueSet;

                        clValueSet.clButton = clTButtonCombinedWithValueSet;

                        clParent.clInteractionUnits.Add(clValueSet);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clValueSet.wBlockSize + 2);
                        // The value set adds 66 to its parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion
                    
                    #region ThermostatControl

                    // Thermostat control: only on a page, 20 content bytes, wBlockSize 23, again
                    // with a companion button built from the block's tail.
                    case ParamDesc.ThermostatControl:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        if (wBlockSize != 23)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        ThermostatControl clThermostatControl = new ThermostatControl();
                        TButton clTButtonCombinedWithThermostatControl = new TButton();
                        clThermostatControl.wAddress = wBlockAddress;
                        clThermostatControl.wBlockSize = wBlockSize;
                        clThermostatControl.enParamDesc = enParamDesc;
                        clThermostatControl.wCaptionReference = wCaptionReference;
                        clThermostatControl.strCaption = strCaption;

                        Byte bVisibleFlagThermostatControl = bReadByte();
                        if (bVisibleFlagThermostatControl == 0)
                        {
                            clThermostatControl.boVisible = false;
                        }
                        else
                        {
                            clThermostatControl.boVisible = true;
                        }

                        clThermostatControl.enThermostatOutputObjects = (ThermostatInputObjects)bReadByte();

                        clThermostatControl.enActiveThermostatModes = (ActiveThermostatModes)bReadByte();

                        clTButtonCombinedWithThermostatControl.wSymbolButtonOnFileRef = wReadWord();
                        clTButtonCombinedWithThermostatControl.wSymbolButtonOffFileRef = wReadWord();

                        UInt16 wMarkingButtonOnReferenceThermostatControl = wReadWord();
                        clTButtonCombinedWithThermostatControl.strMarkingButtonOn = strResolveStringResource(wMarkingButtonOnReferenceThermostatControl);
                        UInt16 wMarkingButtonOffReferenceThermostatControl = wReadWord();
                        clTButtonCombinedWithThermostatControl.strMarkingButtonOff = strResolveStringResource(wMarkingButtonOffReferenceThermostatControl);

                        clTButtonCombinedWithThermostatControl.enViewMode = (ViewMode)bReadByte();

                        Byte bLockableFlagThermostatControl = bReadByte();
                        if (bLockableFlagThermostatControl == 0)
                        {
                            clTButtonCombinedWithThermostatControl.boLockable = false;
                        }
                        else
                        {
                            clTButtonCombinedWithThermostatControl.boLockable = true;
                        }

                        clTButtonCombinedWithThermostatControl.wLockModuleID = wReadWord();

                        Byte bSendOnUnlockFlagThermostatControl = bReadByte();
                        if (bSendOnUnlockFlagThermostatControl == 0)
                        {
                            clTButtonCombinedWithThermostatControl.boSendOnUnlock = false;
                        }
                        else
                        {
                            clTButtonCombinedWithThermostatControl.boSendOnUnlock = true;
                        }

                        // Here the object references belong to the thermostat control itself and
                        // the companion keeps none; unlike the value set's companion, no lock
                        // behaviour byte is read either.
                        clThermostatControl.wObjectReferenceExternal = wReadWord();
                        clThermostatControl.wObjectReferenceInternal = wReadWord();

                        // The companion is fixed as a two-button Button with the ThermostatControl
                        // function and the control's visibility.
                        clTButtonCombinedWithThermostatControl.enParamDesc = ParamDesc.Button;
                        clTButtonCombinedWithThermostatControl.boVisible = clThermostatControl.boVisible;
                        clTButtonCombinedWithThermostatControl.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
                        clTButtonCombinedWithThermostatControl.enFunction = ButtonFunction.ThermostatControl;

                        clThermostatControl.clButton = clTButtonCombinedWithThermostatControl;

                        clParent.clInteractionUnits.Add(clThermostatControl);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clThermostatControl.wBlockSize + 2);
                        // The thermostat control adds 25 to its parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region SwitchControl

                    // Switch control: only on a page, 33 content bytes, wBlockSize 36. It carries
                    // a view mode, symbol and marking for each of the on, off and auto states,
                    // then the companion button fields in the same order as for the thermostat
                    // control.
                    case ParamDesc.SwitchControl:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        if (wBlockSize != 36)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        SwitchControl clSwitchControl = new SwitchControl();
                        TButton clTButtonCombinedWithSwitchControl = new TButton();
                        clSwitchControl.wAddress = wBlockAddress;
                        clSwitchControl.wBlockSize = wBlockSize;
                        clSwitchControl.enParamDesc = enParamDesc;
                        clSwitchControl.wCaptionReference = wCaptionReference;
                        clSwitchControl.strCaption = strCaption;

                        Byte bVisibleFlagSwitchControl = bReadByte();
                        if (bVisibleFlagSwitchControl == 0)
                        {
                            clSwitchControl.boVisible = false;
                        }
                        else
                        {
                            clSwitchControl.boVisible = true;
                        }

                        // The three status view modes come first as bytes, then the three status
                        // symbols and the three status marking references as words, each in on,
                        // off, auto order.
                        clSwitchControl.enViewModeStatusOn = (ViewMode)bReadByte();
                        clSwitchControl.enViewModeStatusOff = (ViewMode)bReadByte();
                        clSwitchControl.enViewModeStatusAuto = (ViewMode)bReadByte();

                        clSwitchControl.wSymbolStatusOn = wReadWord();
                        clSwitchControl.wSymbolStatusOff = wReadWord();
                        clSwitchControl.wSymbolStatusAuto = wReadWord();

                        UInt16 wMarkingStatusOnReference = wReadWord();
                        clSwitchControl.strMarkingStatusOn = strResolveStringResource(wMarkingStatusOnReference);
                        UInt16 wMarkingStatusOffReference = wReadWord();
                        clSwitchControl.strMarkingStatusOff = strResolveStringResource(wMarkingStatusOffReference);
                        UInt16 wMarkingStatusAutoReference = wReadWord();
                        clSwitchControl.strMarkingStatusAuto = strResolveStringResource(wMarkingStatusAutoReference);

                        clTButtonCombinedWithSwitchControl.wSymbolButtonOnFileRef = wReadWord();
                        clTButtonCombinedWithSwitchControl.wSymbolButtonOffFileRef = wReadWord();

                        UInt16 wMarkingButtonOnReferenceSwitchControl = wReadWord();
                        clTButtonCombinedWithSwitchControl.strMarkingButtonOn = strResolveStringResource(wMarkingButtonOnReferenceSwitchControl);
                        UInt16 wMarkingButtonOffReferenceSwitchControl = wReadWord();
                        clTButtonCombinedWithSwitchControl.strMarkingButtonOff = strResolveStringResource(wMarkingButtonOffReferenceSwitchControl);

                        clTButtonCombinedWithSwitchControl.enViewMode = (ViewMode)bReadByte();

                        Byte bLockableFlagSwitchControl = bReadByte();
                        if (bLockableFlagSwitchControl == 0)
                        {
                            clTButtonCombinedWithSwitchControl.boLockable = false;
                        }
                        else
                        {
                            clTButtonCombinedWithSwitchControl.boLockable = true;
                        }

                        clTButtonCombinedWithSwitchControl.wLockModuleID = wReadWord();

                        Byte bSendOnUnlockFlagSwitchControl = bReadByte();
                        if (bSendOnUnlockFlagSwitchControl == 0)
                        {
                            clTButtonCombinedWithSwitchControl.boSendOnUnlock = false;
                        }
                        else
                        {
                            clTButtonCombinedWithSwitchControl.boSendOnUnlock = true;
                        }

                        clSwitchControl.wObjectReferenceExternal = wReadWord();
                        clSwitchControl.wObjectReferenceInternal = wReadWord();

                        // As for the thermostat control, the object references are the switch
                        // control's own and the companion gets the SwitchControl function.
                        clTButtonCombinedWithSwitchControl.enParamDesc = ParamDesc.Button;
                        clTButtonCombinedWithSwitchControl.boVisible = clSwitchControl.boVisible;
                        clTButtonCombinedWithSwitchControl.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
                        clTButtonCombinedWithSwitchControl.enFunction = ButtonFunction.SwitchControl;

                        clSwitchControl.clButton = clTButtonCombinedWithSwitchControl;

                        clParent.clInteractionUnits.Add(clSwitchControl);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clSwitchControl.wBlockSize + 2);
                        // The switch control adds 38 to its parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region PictureBox

                    // Picture box: only on a page, 11 content bytes (visible 1, geometry 8,
                    // picture reference 2), wBlockSize 14.
                    case ParamDesc.PictureBox:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        if (wBlockSize != 14)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        TPictureBox clTPictureBox = new TPictureBox();
                        clTPictureBox.wAddress = wBlockAddress;
                        clTPictureBox.wBlockSize = wBlockSize;
                        clTPictureBox.enParamDesc = enParamDesc;
                        clTPictureBox.wCaptionReference = wCaptionReference;
                        clTPictureBox.strCaption = strCaption;

                        Byte bVisibleFlagPictureBox = bReadByte();
                        if (bVisibleFlagPictureBox == 0)
                        {
                            clTPictureBox.boVisible = false;
                        }
                        else
                        {
                            clTPictureBox.boVisible = true;
                        }

                        clTPictureBox.clSize.Width = wReadWord();
                        clTPictureBox.clSize.Height = wReadWord();
                        clTPictureBox.clTopLeft.X = wReadWord();
                        clTPictureBox.clTopLeft.Y = wReadWord();
                        // The picture reference is kept as a raw word, not resolved.
                        clTPictureBox.wPictureReference = wReadWord();

                        clParent.clInteractionUnits.Add(clTPictureBox);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clTPictureBox.wBlockSize + 2);
                        // The picture box adds 16 to its parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion
                                                            
                    #region General Settings

                    // General settings: a fixed 483-byte content, wBlockSize 486. Write patches
                    // some of these bytes at fixed offsets from the block address, so the order of
                    // reads here defines those offsets: content starts at offset 5, the language
                    // ID sits at 11 and 12, and the active brightness at 34.
                    case ParamDesc.GeneralSettings:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        if (wBlockSize != 486)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        GeneralSettings clGeneralSettings = new GeneralSettings();
                        clGeneralSettings.wAddress = wBlockAddress;
                        clGeneralSettings.wBlockSize = wBlockSize;
                        clGeneralSettings.enParamDesc = enParamDesc;
                        clGeneralSettings.wCaptionReference = wCaptionReference;
                        clGeneralSettings.strCaption = strCaption;

                        // Offsets within the block, counting the size word as 0: navigation home
                        // page ID 5 and 6, standard page ID 7 and 8, colour scheme 9 and 10.
                        clGeneralSettings.wNavigationHomePageID = wReadWord();
                        clGeneralSettings.wStandardPageID = wReadWord();

                        clGeneralSettings.wColorScheme = wReadWord();
                        // Language ID at offsets 11 and 12, high byte first, which is where Write
                        // stores it back.
                        clGeneralSettings.wLanguageID = wReadWord();

                        // From here on every text lookup uses this folder; language ID 7 gives
                        // X0007\. The block's own caption was resolved before this point.
                        m_strLanguagePath = "X" + clGeneralSettings.wLanguageID.ToString("X4") + @"\";
                        
                        // Flags take one byte each, zero meaning false and any other value true.
                        Byte bLanguageRuntimeChangeable = bReadByte();
                        if (bLanguageRuntimeChangeable == 0)
                        {
                           clGeneralSettings.boLanguageRuntimeChangeable = false;
                        }
                        else
                        {
                            clGeneralSettings.boLanguageRuntimeChangeable = true;
                        }
                        
                        Byte bEnableFTPDownload = bReadByte();
                        if (bEnableFTPDownload == 0)
                        {
                           clGeneralSettings.boEnableFTPDownload = false;
                        }
                        else
                        {
                            clGeneralSettings.boEnableFTPDownload = true;
                        }

                        Byte bFTPDownload = bReadByte();
                        if (bFTPDownload == 0)
                        {
                           clGeneralSettings.boFTPDownload = false;
                        }
                        else
                        {
                            clGeneralSettings.boFTPDownload = true;
                        }
                        
                        // FTP user, password, host name and port are text references resolved like
                        // any caption, so they come from the selected language folder.
                        UInt16 wFTPUser = wReadWord();
                        clGeneralSettings.strFTPUser = strResolveStringResource(wFTPUser);
                        UInt16 wFTPPassword = wReadWord();
                        clGeneralSettings.strFTPPassword = strResolveStringResource(wFTPPassword);
                        UInt16 wFTPHostName = wReadWord();
                        clGeneralSettings.strFTPHostName = strResolveStringResource(wFTPHostName);
                        UInt16 wFTPPort = wReadWord();
                        clGeneralSettings.strFTPPort = strResolveStringResource(wFTPPort);

                        Byte bCharacterSetExtended = bReadByte();
                        if (bCharacterSetExtended == 0)
                        {
                            clGeneralSettings.boCharacterSetExtended = false;
                        }
                        else
                        {
                            clGeneralSettings.boCharacterSetExtended = true;
                        }

                        // The font name is looked up in the X0000 folder whatever language is
                        // selected, by swapping the language path around this one lookup and
                        // restoring it afterwards.
                        string strTempLanguagePath = m_strLanguagePath;
                        m_strLanguagePath = @"X0000\";                      
                        UInt16 wFontName = wReadWord();
                        clGeneralSettings.strFontName = strResolveStringResource(wFontName);
                        m_strLanguagePath = strTempLanguagePath;

                        // Font sizes are plain bytes; the style bytes are cast straight to
                        // System.Drawing.FontStyle, whose values are bit flags.
                        clGeneralSettings.bSmallFontSize = bReadByte();
                        clGeneralSettings.enSmallFontStyle = (System.Drawing.FontStyle)bReadByte();
                        clGeneralSettings.bMiddleFontSize = bReadByte();
                        clGeneralSettings.enMiddleFontStyle = (System.Drawing.FontStyle)bReadByte();
                        clGeneralSettings.bLargeFontSize = bReadByte();
                        clGeneralSettings.enLargeFontStyle = (System.Drawing.FontStyle)bReadByte();

                        // Orientation sits at offset 33 and the active brightness at 34, followed
                        // by standby mode at 35, standby timeout at 36 and standby brightness at
                        // 37; Write patches 34 to 37.
                        clGeneralSettings.enOrientation = (Orientation)bReadByte();
                        clGeneralSettings.bBrightnessActive = bReadByte();
                        clGeneralSettings.enStandByMode = (StandByMode)bReadByte();
                        clGeneralSettings.enStandByTimeout = (StandByTimeout)bReadByte();
                        clGeneralSettings.bBrightnessStandBy = bReadByte();
                        // Standby picture reference at 38 and 39, picture change delay at 40.
                        clGeneralSettings.wStandByPicture = wReadWord();
                        clGeneralSettings.bStandByPictureChangeDelay = bReadByte();

                        // Wake-up flag at 41, its lock flag at 42 and lock module ID at 43 and 44;
                        // then presence at 45, its lock flag at 46 and lock module ID at 47 and
                        // 48.
                        Byte bWakeUp = bReadByte();
                        if (bWakeUp == 0)
                        {
                            clGeneralSettings.boWakeUp = false;
                        }
                        else
                        {
                            clGeneralSettings.boWakeUp = true;
                        }
                        
                        Byte bWakeUpLockable = bReadByte();
                        if (bWakeUpLockable == 0)
                        {
                            clGeneralSettings.boWakeUpLockable = false;
                        }
                        else
                        {
                            clGeneralSettings.boWakeUpLockable = true;
                        }
                        
                        clGeneralSettings.wWakeUpLockModuleID = wReadWord();
                        clGeneralSettings.enPresence = (Presence)bReadByte();

                        Byte bPresenceLockable = bReadByte();
                        if (bPresenceLockable == 0)
                        {
                            clGeneralSettings.boPresenceLockable = false;
                        }
                        else
                        {
                            clGeneralSettings.boPresenceLockable = true;
                        }
                        
                        clGeneralSettings.wPresenceLockModuleID = wReadWord();

                        // Display standby off at 49, night reduction mode at 50 and night
                        // brightness at 51, the last of which Write patches.
                        clGeneralSettings.enDisplayStandByOff = (DisplayStandByOff)bReadByte();
                        clGeneralSettings.enNightReduction = (NightReduction)bReadByte();
                        clGeneralSettings.bBrightnessNightReduction = bReadByte();

                        // Button feedback flag at 52 and its volume at 53, clock view mode at 54,
                        // summer/winter adjustment at 55 and time synchronisation at 56; Write
                        // patches 52, 53, 55 and 56.
                        Byte bButtonFeedback = bReadByte();
                        if (bButtonFeedback == 0)
                        {
                            clGeneralSettings.boButtonFeedback = false;
                        }
                        else
                        {
                            clGeneralSettings.boButtonFeedback = true;
                        }

                        clGeneralSettings.enButtonFeedbackVolume = (Volume)bReadByte();
                        clGeneralSettings.enClockViewMode = (ClockViewMode)bReadByte();

                        Byte bAutomaticSummerWinterAdjust = bReadByte();
                        if (bAutomaticSummerWinterAdjust == 0)
                        {
                            clGeneralSettings.boAutomaticSummerWinterAdjust = false;
                        }
                        else
                        {
                            clGeneralSettings.boAutomaticSummerWinterAdjust = true;
                        }

                        Byte bTimeSynchronisation = bReadByte();
                        if (bTimeSynchronisation == 0)
                        {
                            clGeneralSettings.boTimeSynchronisation = false;
                        }
                        else
                        {
                            clGeneralSettings.boTimeSynchronisation = true;
                        }
                        
                        // The time master flag and the mode bytes after it are read but not
                        // written back by Write.
                        Byte bKNXTimeMaster = bReadByte();
                        if (bKNXTimeMaster == 0)
                        {
                           clGeneralSettings.boKNXTimeMaster = false;
                        }
                        else
                        {
                            clGeneralSettings.boKNXTimeMaster = true;
                        }
                        
                        clGeneralSettings.enTimeDateAutoSend = (TimeDateAutoSend)bReadByte();
                        // The scene philosophy read here decides whether
                        // OldSceneConceptSupportForTimerModule builds hidden scene buttons after
                        // Read.
                        clGeneralSettings.enScenePhilosophy = (ScenePhilosophy)bReadByte();
                        clGeneralSettings.enShutterPhilosophy = (ShutterPhilosophy)bReadByte();

                        clGeneralSettings.enButtonFunctionLeft = (ButtonFunctionLeft)bReadByte();

                        clGeneralSettings.enButtonOrder = (ButtonOrder)bReadByte();

                        // Eleven protected areas follow, each as a flag byte and a 16-bit password
                        // user word; the browser link edit pair comes after them.
                        Byte bPasswordProtectionSystemAll = bReadByte();
                        if (bPasswordProtectionSystemAll == 0)
                        {
                            clGeneralSettings.boPasswordProtectionSystemAll = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionSystemAll = true;
                        }

                        clGeneralSettings.wPasswordUserSystemAll = wReadWord();

                        Byte bPasswordProtectionCommissioning = bReadByte();
                        if (bPasswordProtectionCommissioning == 0)
                        {
                            clGeneralSettings.boPasswordProtectionCommissioning = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionCommissioning = true;
                        }

                        clGeneralSettings.wPasswordUserCommisioning = wReadWord();

                        Byte bPasswordProtectionDisplay = bReadByte();
                        if (bPasswordProtectionDisplay == 0)
                        {
                            clGeneralSettings.boPasswordProtectionDisplay = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionDisplay = true;
                        }

                        clGeneralSettings.wPasswordUserDisplay = wReadWord();

                        Byte bPasswordProtectionCalibration = bReadByte();
                        if (bPasswordProtectionCalibration == 0)
                        {
                            clGeneralSettings.boPasswordProtectionCalibration = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionCalibration = true;
                        }

                        clGeneralSettings.wPasswordUserCalibration = wReadWord();

                        Byte bPasswordProtectionSignaling = bReadByte();
                        if (bPasswordProtectionSignaling == 0)
                        {
                            clGeneralSettings.boPasswordProtectionSignaling = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionSignaling = true;
                        }

                        clGeneralSettings.wPasswordUserSignaling = wReadWord();

                        Byte bPasswordProtectionTimeDate = bReadByte();
                        if (bPasswordProtectionTimeDate == 0)
                        {
                            clGeneralSettings.boPasswordProtectionTimeDate = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionTimeDate = true;
                        }

                        clGeneralSettings.wPasswordUserTimeDate = wReadWord();

                        Byte bPasswordProtectionDataExchange = bReadByte();
                        if (bPasswordProtectionDataExchange == 0)
                        {
                            clGeneralSettings.boPasswordProtectionDataExchange = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionDataExchange = true;
                        }

                        clGeneralSettings.wPasswordUserDataExchange = wReadWord();

                        Byte bPasswordProtectionScriptFile = bReadByte();
                        if (bPasswordProtectionScriptFile == 0)
                        {
                            clGeneralSettings.boPasswordProtectionScriptFile = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionScriptFile = true;
                        }

                        clGeneralSettings.wPasswordUserScriptFile = wReadWord();

                        Byte bPasswordProtectionStandBy = bReadByte();
                        if (bPasswordProtectionStandBy == 0)
                        {
                            clGeneralSettings.boPasswordProtectionStandBy = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionStandBy = true;
                        }

                        clGeneralSettings.wPasswordUserStandBy = wReadWord();

                        Byte bPasswordProtectionServiceAddress = bReadByte();
                        if (bPasswordProtectionServiceAddress == 0)
                        {
                            clGeneralSettings.boPasswordProtectionServiceAddress = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionServiceAddress = true;
                        }

                        clGeneralSettings.wPasswordUserServiceAddress = wReadWord();

                        Byte bPasswordProtectionCleaning = bReadByte();
                        if (bPasswordProtectionCleaning == 0)
                        {
                            clGeneralSettings.boPasswordProtectionCleaning = false;
                        }
                        else
                        {
                            clGeneralSettings.boPasswordProtectionCleaning = true;
                        }

                        clGeneralSettings.wPasswordUserCleaning = wReadWord();

                        // The same flag rule written as a comparison: any non-zero byte is true.
                        clGeneralSettings.boPasswordProtectionEditBrowserLink = (bReadByte() > 0);

                        clGeneralSettings.wPasswordEditBrowserLink = wReadWord();

                        // Network settings are texts: the IP address, subnet mask, gateway, two
                        // DNS and two WINS entries are resolved through text references, not read
                        // as binary addresses.
                        Byte bDhcpEnable = bReadByte();
                        if (bDhcpEnable == 0)
                        {
                            clGeneralSettings.boDhcpEnable = false;
                        }
                        else
                        {
                            clGeneralSettings.boDhcpEnable = true;
                        }

                        UInt16 wIpAddress = wReadWord();
                        clGeneralSettings.strIpAddress = strResolveStringResource(wIpAddress);
                        UInt16 wSubNetMask = wReadWord();
                        clGeneralSettings.strSubNetMask = strResolveStringResource(wSubNetMask);
                        UInt16 wDefaultGateway = wReadWord();
                        clGeneralSettings.strDefaultGateway = strResolveStringResource(wDefaultGateway);
                        UInt16 wDNS1 = wReadWord();
                        clGeneralSettings.strDNS1 = strResolveStringResource(wDNS1);
                        UInt16 wDNS2 = wReadWord();
                        clGeneralSettings.strDNS2 = strResolveStringResource(wDNS2);
                        UInt16 wWins1 = wReadWord();
                        clGeneralSettings.strWins1 = strResolveStringResource(wWins1);
                        UInt16 wWins2 = wReadWord();
                        clGeneralSettings.strWins2 = strResolveStringResource(wWins2);

                        // Proxy flag, then proxy address and port as text references, then the
                        // bypass-local flag.
                        Byte bProxyEnable = bReadByte();
                        if (bProxyEnable == 0)
                        {
                            clGeneralSettings.boProxyEnable = false;
                        }
                        else
                        {
                            clGeneralSettings.boProxyEnable = true;
                        }

                        UInt16 wProxyAddress = wReadWord();
                        clGeneralSettings.strProxyAddress = strResolveStringResource(wProxyAddress);
                        UInt16 wProxyPort = wReadWord();
                        clGeneralSettings.strProxyPort = strResolveStringResource(wProxyPort);
                        Byte bProxyBypassLocal = bReadByte();
                        if (bProxyBypassLocal == 0)
                        {
                            clGeneralSettings.boProxyBypassLocal = false;
                        }
                        else
                        {
                            clGeneralSettings.boProxyBypassLocal = true;
                        }
                        
                        // Start and search page keep their references as well as the resolved
                        // texts.
                        clGeneralSettings.wStartPageReference = wReadWord();
                        clGeneralSettings.strStartPage = strResolveStringResource(clGeneralSettings.wStartPageReference);
                        clGeneralSettings.wSearchPageReference = wReadWord();
                        clGeneralSettings.strSearchPage = strResolveStringResource(clGeneralSettings.wSearchPageReference);

                        // From here up to the object references every field is a text reference
                        // resolved in the selected language: a few contact texts first, then a
                        // long run of captions and messages.
                        UInt16 wCompany = wReadWord();
                        clGeneralSettings.strCompany = strResolveStringResource(wCompany);
                        UInt16 wAddress1 = wReadWord();
                        clGeneralSettings.strAddress1 = strResolveStringResource(wAddress1);
                        UInt16 wAddress2 = wReadWord();
                        clGeneralSettings.strAddress2 = strResolveStringResource(wAddress2);
                        UInt16 wAddress3 = wReadWord();
                        clGeneralSettings.strAddress3 = strResolveStringResource(wAddress3);
                        UInt16 wPhone = wReadWord();
                        clGeneralSettings.strPhone = strResolveStringResource(wPhone);
                        UInt16 wHomepage = wReadWord();
                        clGeneralSettings.strHomepage = strResolveStringResource(wHomepage);
                        UInt16 wCaptionCommissioningButton = wReadWord();
                        clGeneralSettings.strCaptionCommissioningButton = strResolveStringResource(wCaptionCommissioningButton);
                        UInt16 wCaptionProgramButton = wReadWord();
                        clGeneralSettings.strCaptionProgramButton = strResolveStringResource(wCaptionProgramButton);
                        UInt16 wCaptionReadCommissioningButton = wReadWord();
                        clGeneralSettings.strCaptionReadCommissioningButton = strResolveStringResource(wCaptionReadCommissioningButton);
                        UInt16 wCaptionPhysicalAddress = wReadWord();
                        clGeneralSettings.strCaptionPhysicalAddress = strResolveStringResource(wCaptionPhysicalAddress);
                        UInt16 wCaptionSourcePath = wReadWord();
                        clGeneralSettings.strCaptionSourcePath = strResolveStringResource(wCaptionSourcePath);
                        UInt16 wCaptionUSBStick = wReadWord();
                        clGeneralSettings.strCaptionUSBStick = strResolveStringResource(wCaptionUSBStick);
                        UInt16 wCaptionNoUSBStickAvailable = wReadWord();
                        clGeneralSettings.strCaptionNoUSBStickAvailable = strResolveStringResource(wCaptionNoUSBStickAvailable);
                        UInt16 wTextConfigurationReadReboot = wReadWord();
                        clGeneralSettings.strTextConfigurationReadReboot = strResolveStringResource(wTextConfigurationReadReboot);
                        UInt16 wTextNoValidConfiguration = wReadWord();
                        clGeneralSettings.strTextNoValidConfiguration = strResolveStringResource(wTextNoValidConfiguration);
                        UInt16 wCaptionDataExchangeButton = wReadWord();
                        clGeneralSettings.strCaptionDataExchangeButton = strResolveStringResource(wCaptionDataExchangeButton);
                        UInt16 wCaptionWriteConfigurationButton = wReadWord();
                        clGeneralSettings.strCaptionWriteConfigurationButton = strResolveStringResource(wCaptionWriteConfigurationButton);
                        UInt16 wCaptionReadDiashowButton = wReadWord();
                        clGeneralSettings.strCaptionReadDiashowButton = strResolveStringResource(wCaptionReadDiashowButton);
                        UInt16 wCaptionWriteDiashowButton = wReadWord();
                        clGeneralSettings.strCaptionWriteDiashowButton = strResolveStringResource(wCaptionWriteDiashowButton);
                        UInt16 wCaptionDestinationSourcePath = wReadWord();
                        clGeneralSettings.strCaptionDestinationSourcePath = strResolveStringResource(wCaptionDestinationSourcePath);
                        UInt16 wTextDiaShowPicturesStored = wReadWord();
                        clGeneralSettings.strTextDiaShowPicturesStored = strResolveStringResource(wTextDiaShowPicturesStored);
                        UInt16 wTextInvalidDestinationPath = wReadWord();
                        clGeneralSettings.strTextInvalidDestinationPath = strResolveStringResource(wTextInvalidDestinationPath);
                        UInt16 wTextDestinationPathNotEmpty = wReadWord();
                        clGeneralSettings.strTextDestinationPathNotEmpty = strResolveStringResource(wTextDestinationPathNotEmpty);
                        UInt16 wTextDiaShowResolutionWarning = wReadWord();
                        clGeneralSettings.strTextDiaShowResolutionWarning = strResolveStringResource(wTextDiaShowResolutionWarning);
                        UInt16 wTextDiaShowReadSuccesfully = wReadWord();
                        clGeneralSettings.strTextDiaShowReadSuccesfully = strResolveStringResource(wTextDiaShowReadSuccesfully);
                        UInt16 wTextConfigurationWrittenToUsb = wReadWord();
                        clGeneralSettings.strTextConfigurationWrittenToUsb = strResolveStringResource(wTextConfigurationWrittenToUsb);
                        UInt16 wCaptionScriptFilePage = wReadWord();
                        clGeneralSettings.strCaptionScriptFilePage = strResolveStringResource(wCaptionScriptFilePage);
                        UInt16 wCaptionExecuteScriptFileButton = wReadWord();
                        clGeneralSettings.strCaptionExecuteScriptFileButton = strResolveStringResource(wCaptionExecuteScriptFileButton);
                        UInt16 wCaptionScriptFile = wReadWord();
                        clGeneralSettings.strCaptionScriptFile = strResolveStringResource(wCaptionScriptFile);
                        UInt16 wTextInvalidBatchFile = wReadWord();
                        clGeneralSettings.strTextInvalidBatchFile = strResolveStringResource(wTextInvalidBatchFile);
                        UInt16 wTextDirectoryInsteadOfFile = wReadWord();
                        clGeneralSettings.strTextDirectoryInsteadOfFile = strResolveStringResource(wTextDirectoryInsteadOfFile);
                        UInt16 wCaptionDisplayButton = wReadWord();
                        clGeneralSettings.strCaptionDisplayButton = strResolveStringResource(wCaptionDisplayButton);
                        UInt16 wCaptionBrightnessActive = wReadWord();
                        clGeneralSettings.strCaptionBrightnessActive = strResolveStringResource(wCaptionBrightnessActive);
                        UInt16 wCaptionBrightnessNight = wReadWord();
                        clGeneralSettings.strCaptionBrightnessNight = strResolveStringResource(wCaptionBrightnessNight);
                        UInt16 wCaptionBrightnessStandBy = wReadWord();
                        clGeneralSettings.strCaptionBrightnessStandBy = strResolveStringResource(wCaptionBrightnessStandBy);
                        UInt16 wCaptionCalibrationButton = wReadWord();
                        clGeneralSettings.strCaptionCalibrationButton = strResolveStringResource(wCaptionCalibrationButton);
                        UInt16 wCaptionViewModeStandBy = wReadWord();
                        clGeneralSettings.strCaptionViewModeStandBy = strResolveStringResource(wCaptionViewModeStandBy);
                        UInt16 wTextDisplayOff = wReadWord();
                        clGeneralSettings.strTextDisplayOff = strResolveStringResource(wTextDisplayOff);
                        UInt16 wTextFixedImage = wReadWord();
                        clGeneralSettings.strTextFixedImage = strResolveStringResource(wTextFixedImage);
                        UInt16 wTextDiaShow = wReadWord();
                        clGeneralSettings.strTextDiaShow = strResolveStringResource(wTextDiaShow);
                        UInt16 wTextStandByOff = wReadWord();
                        clGeneralSettings.strTextStandByOff = strResolveStringResource(wTextStandByOff);
                        UInt16 wCaptionStandByTimeout = wReadWord();
                        clGeneralSettings.strCaptionStandByTimeout = strResolveStringResource(wCaptionStandByTimeout);
                        UInt16 wTextMinute = wReadWord();
                        clGeneralSettings.strTextMinute = strResolveStringResource(wTextMinute);
                        UInt16 wTextMinutes = wReadWord();
                        clGeneralSettings.strTextMinutes = strResolveStringResource(wTextMinutes);
                        UInt16 wCaptionSignalizationButton = wReadWord();
                        clGeneralSettings.strCaptionSignalizationButton = strResolveStringResource(wCaptionSignalizationButton);
                        UInt16 wCaptionFeedbackToneButton = wReadWord();
                        clGeneralSettings.strCaptionFeedbackToneButton = strResolveStringResource(wCaptionFeedbackToneButton);
                        UInt16 wCaptionVolumeField = wReadWord();
                        clGeneralSettings.strCaptionVolumeField = strResolveStringResource(wCaptionVolumeField);
                        UInt16 wCaptionVolumeAlarmField = wReadWord();
                        clGeneralSettings.strCaptionVolumeAlarmField = strResolveStringResource(wCaptionVolumeAlarmField);
                        UInt16 wCaptionDateTimeButton = wReadWord();
                        clGeneralSettings.strCaptionDateTimeButton = strResolveStringResource(wCaptionDateTimeButton);
                        UInt16 wCaptionTimeField = wReadWord();
                        clGeneralSettings.strCaptionTimeField = strResolveStringResource(wCaptionTimeField);
                        UInt16 wCaptionDateField = wReadWord();
                        clGeneralSettings.strCaptionDateField = strResolveStringResource(wCaptionDateField);
                        UInt16 wCaptionTimeZone = wReadWord();
                        clGeneralSettings.strCaptionTimeZone = strResolveStringResource(wCaptionTimeZone);
                        UInt16 wCaptionSummerWinterTime = wReadWord();
                        clGeneralSettings.strCaptionSummerWinterTime = strResolveStringResource(wCaptionSummerWinterTime);
                        UInt16 wCaptionTimeSynchronisation = wReadWord();
                        clGeneralSettings.strCaptionTimeSynchronisation = strResolveStringResource(wCaptionTimeSynchronisation);
                        UInt16 wCaptionApplyButton = wReadWord();
                        clGeneralSettings.strCaptionApplyButton = strResolveStringResource(wCaptionApplyButton);
                        UInt16 wTextTimeZoneSelected = wReadWord();
                        clGeneralSettings.strTextTimeZoneSelected = strResolveStringResource(wTextTimeZoneSelected);
                        UInt16 wTextRebootRequired = wReadWord();
                        clGeneralSettings.strTextRebootRequired = strResolveStringResource(wTextRebootRequired);
                        UInt16 wTextInvalidDate = wReadWord();
                        clGeneralSettings.strTextInvalidDate = strResolveStringResource(wTextInvalidDate);
                        UInt16 wCaptionNetworkButton = wReadWord();
                        clGeneralSettings.strCaptionNetworkButton = strResolveStringResource(wCaptionNetworkButton);
                        UInt16 wCaptionIpAddressField = wReadWord();
                        clGeneralSettings.strCaptionIpAddressField = strResolveStringResource(wCaptionIpAddressField);
                        UInt16 wCaptionSubnetMaskField = wReadWord();
                        clGeneralSettings.strCaptionSubnetMaskField = strResolveStringResource(wCaptionSubnetMaskField);
                        UInt16 wCaptionStandardGatewayField = wReadWord();
                        clGeneralSettings.strCaptionStandardGatewayField = strResolveStringResource(wCaptionStandardGatewayField);
                        UInt16 wCaptionMacAddressField = wReadWord();
                        clGeneralSettings.strCaptionMacAddressField = strResolveStringResource(wCaptionMacAddressField);
                        UInt16 wColumnTitleAlarm = wReadWord();
                        clGeneralSettings.strColumnTitleAlarm = strResolveStringResource(wColumnTitleAlarm);
                        UInt16 wColumnTitleStatus = wReadWord();
                        clGeneralSettings.strColumnTitleStatus = strResolveStringResource(wColumnTitleStatus);
                        UInt16 wColumnTitleTime = wReadWord();
                        clGeneralSettings.strColumnTitleTime = strResolveStringResource(wColumnTitleTime);
                        UInt16 wCaptionStatusConfirmation = wReadWord();
                        clGeneralSettings.strCaptionStatusConfirmation = strResolveStringResource(wCaptionStatusConfirmation);
                        UInt16 wCaptionStatusAppear = wReadWord();
                        clGeneralSettings.strCaptionStatusAppear = strResolveStringResource(wCaptionStatusAppear);
                        UInt16 wCaptionStatusDisAppear = wReadWord();
                        clGeneralSettings.strCaptionStatusDisAppear = strResolveStringResource(wCaptionStatusDisAppear);
                        UInt16 wCaptionConfirmationButton = wReadWord();
                        clGeneralSettings.strCaptionConfirmationButton = strResolveStringResource(wCaptionConfirmationButton);
                        UInt16 wCaptionDeleteButton = wReadWord();
                        clGeneralSettings.strCaptionDeleteButton = strResolveStringResource(wCaptionDeleteButton);
                        UInt16 wCaptionDeleteAllButton = wReadWord();
                        clGeneralSettings.strCaptionDeleteAllButton = strResolveStringResource(wCaptionDeleteAllButton);
                        UInt16 wColumnTitleMemoryType = wReadWord();
                        clGeneralSettings.strColumnTitleMemoryType = strResolveStringResource(wColumnTitleMemoryType);
                        UInt16 wColumnTitleSize = wReadWord();
                        clGeneralSettings.strColumnTitleSize = strResolveStringResource(wColumnTitleSize);
                        UInt16 wColumnTitleFree = wReadWord();
                        clGeneralSettings.strColumnTitleFree = strResolveStringResource(wColumnTitleFree);
                        UInt16 wColumnTitleFile = wReadWord();
                        clGeneralSettings.strColumnTitleFile = strResolveStringResource(wColumnTitleFile);
                        UInt16 wColumnTitleModule = wReadWord();
                        clGeneralSettings.strColumnTitleModule = strResolveStringResource(wColumnTitleModule);
                        UInt16 wColumnTitleVersion = wReadWord();
                        clGeneralSettings.strColumnTitleVersion = strResolveStringResource(wColumnTitleVersion);
                        UInt16 wColumnTitleDate = wReadWord();
                        clGeneralSettings.strColumnTitleDate = strResolveStringResource(wColumnTitleDate);
                        // Each of these fields consumes exactly two bytes; adding, removing or
                        // reordering one shifts every later field and changes the 483-byte total
                        // checked above.
                        UInt16 wTextHarddisk = wReadWord();
                        clGeneralSettings.strTextHarddisk = strResolveStringResource(wTextHarddisk);
                        UInt16 wTextFlashcard = wReadWord();
                        clGeneralSettings.strTextFlashcard = strResolveStringResource(wTextFlashcard);
                        UInt16 wCaptionMondayButton = wReadWord();
                        clGeneralSettings.strCaptionMondayButton = strResolveStringResource(wCaptionMondayButton);
                        UInt16 wCaptionTuesdayButton = wReadWord();
                        clGeneralSettings.strCaptionTuesdayButton = strResolveStringResource(wCaptionTuesdayButton);
                        UInt16 wCaptionWednesdayButton = wReadWord();
                        clGeneralSettings.strCaptionWednesdayButton = strResolveStringResource(wCaptionWednesdayButton);
                        UInt16 wCaptionThursdayButton = wReadWord();
                        clGeneralSettings.strCaptionThursdayButton = strResolveStringResource(wCaptionThursdayButton);
                        UInt16 wCaptionFridayButton = wReadWord();
                        clGeneralSettings.strCaptionFridayButton = strResolveStringResource(wCaptionFridayButton);
                        UInt16 wCaptionSaturdayButton = wReadWord();
                        clGeneralSettings.strCaptionSaturdayButton = strResolveStringResource(wCaptionSaturdayButton);
                        UInt16 wCaptionSundayButton = wReadWord();
                        clGeneralSettings.strCaptionSundayButton = strResolveStringResource(wCaptionSundayButton);
                        UInt16 wCaptionTitleChannel = wReadWord();
                        clGeneralSettings.strCaptionTitleChannel = strResolveStringResource(wCaptionTitleChannel);
                        UInt16 wCaptionTitleSwitchTimeNumber = wReadWord();
                        clGeneralSettings.strCaptionTitleSwitchTimeNumber = strResolveStringResource(wCaptionTitleSwitchTimeNumber);
                        UInt16 wCaptionTitleSwitchTime = wReadWord();
                        clGeneralSettings.strCaptionTitleSwitchTime = strResolveStringResource(wCaptionTitleSwitchTime);
                        UInt16 wCaptionTitleSwitchValue = wReadWord();
                        clGeneralSettings.strCaptionTitleSwitchValue = strResolveStringResource(wCaptionTitleSwitchValue);
                        UInt16 wCaptionTitleValue = wReadWord();
                        clGeneralSettings.strCaptionTitleValue = strResolveStringResource(wCaptionTitleValue);
                        UInt16 wCaptionTitleSceneNumber = wReadWord();
                        clGeneralSettings.strCaptionTitleSceneNumber = strResolveStringResource(wCaptionTitleSceneNumber);
                        UInt16 wCaptionTitleThermostatMode = wReadWord();
                        clGeneralSettings.strCaptionTitleThermostatMode = strResolveStringResource(wCaptionTitleThermostatMode);
                        UInt16 wCaptionValueOffUp = wReadWord();
                        clGeneralSettings.strCaptionValueOffUp = strResolveStringResource(wCaptionValueOffUp);
                        UInt16 wCaptionValueOnDown = wReadWord();
                        clGeneralSettings.strCaptionValueOnDown = strResolveStringResource(wCaptionValueOnDown);
                        UInt16 wCaptionValueAbsent = wReadWord();
                        clGeneralSettings.strCaptionValueAbsent = strResolveStringResource(wCaptionValueAbsent);
                        UInt16 wCaptionValuePresent = wReadWord();
                        clGeneralSettings.strCaptionValuePresent = strResolveStringResource(wCaptionValuePresent);
                        UInt16 wCaptionValueNight = wReadWord();
                        clGeneralSettings.strCaptionValueNight = strResolveStringResource(wCaptionValueNight);
                        UInt16 wCaptionValueFreezeHeatProtection = wReadWord();
                        clGeneralSettings.strCaptionValueFreezeHeatProtection = strResolveStringResource(wCaptionValueFreezeHeatProtection);
                        UInt16 wCaptionValueOff = wReadWord();
                        clGeneralSettings.strCaptionValueOff = strResolveStringResource(wCaptionValueOff);
                        UInt16 wCaptionSwitchingChannel = wReadWord();
                        clGeneralSettings.strCaptionSwitchingChannel = strResolveStringResource(wCaptionSwitchingChannel);
                        UInt16 wCaptionSwitchingTime = wReadWord();
                        clGeneralSettings.strCaptionSwitchingTime = strResolveStringResource(wCaptionSwitchingTime);
                        UInt16 wCaptionWeekdays = wReadWord();
                        clGeneralSettings.strCaptionWeekdays = strResolveStringResource(wCaptionWeekdays);
                        UInt16 wCaptionSwitchingValue = wReadWord();
                        clGeneralSettings.strCaptionSwitchingValue = strResolveStringResource(wCaptionSwitchingValue);
                        UInt16 wCaptionSceneNr = wReadWord();
                        clGeneralSettings.strCaptionSceneNr = strResolveStringResource(wCaptionSceneNr);
                        UInt16 wCaptionTimeSwitchLocked = wReadWord();
                        clGeneralSettings.strCaptionTimeSwitchLocked = strResolveStringResource(wCaptionTimeSwitchLocked);
                        UInt16 wTextSaveChangedValues = wReadWord();
                        clGeneralSettings.strTextSaveChangedValues = strResolveStringResource(wTextSaveChangedValues);
                        UInt16 wCaptionIntervalEndBehavior = wReadWord();
                        clGeneralSettings.strCaptionIntervalEndBehavior = strResolveStringResource(wCaptionIntervalEndBehavior);
                        UInt16 wCaptionStopRecording = wReadWord();
                        clGeneralSettings.strCaptionStopRecording = strResolveStringResource(wCaptionStopRecording);
                        UInt16 wCaptionContinuousMode = wReadWord();
                        clGeneralSettings.strCaptionContinuousMode = strResolveStringResource(wCaptionContinuousMode);
                        UInt16 wCaptionOperatingMode = wReadWord();
                        clGeneralSettings.strCaptionOperatingMode = strResolveStringResource(wCaptionOperatingMode);
                        UInt16 wCaptionPlayButton = wReadWord();
                        clGeneralSettings.strCaptionPlayButton = strResolveStringResource(wCaptionPlayButton);
                        UInt16 wCaptionRecordButton = wReadWord();
                        clGeneralSettings.strCaptionRecordButton = strResolveStringResource(wCaptionRecordButton);
                        UInt16 wCaptionStopButton = wReadWord();
                        clGeneralSettings.strCaptionStopButton = strResolveStringResource(wCaptionStopButton);
                        UInt16 wCaptionDeleteRecords = wReadWord();
                        clGeneralSettings.strCaptionDeleteRecords = strResolveStringResource(wCaptionDeleteRecords);
                        UInt16 wCaptionRecordHistory = wReadWord();
                        clGeneralSettings.strCaptionRecordHistory = strResolveStringResource(wCaptionRecordHistory);
                        UInt16 wCaptionHistoryStart = wReadWord();
                        clGeneralSettings.strCaptionHistoryStart = strResolveStringResource(wCaptionHistoryStart);
                        UInt16 wCaptionHistoryStop = wReadWord();
                        clGeneralSettings.strCaptionHistoryStop = strResolveStringResource(wCaptionHistoryStop);
                        UInt16 wCaptionNumberOfRecords = wReadWord();
                        clGeneralSettings.strCaptionNumberOfRecords = strResolveStringResource(wCaptionNumberOfRecords);
                        UInt16 wTextDataNotUpToDate = wReadWord();
                        clGeneralSettings.strTextDataNotUpToDate = strResolveStringResource(wTextDataNotUpToDate);
                        UInt16 wCaptionModeComfort = wReadWord();
                        clGeneralSettings.strCaptionModeComfort = strResolveStringResource(wCaptionModeComfort);
                        UInt16 wCaptionModeStandBy = wReadWord();
                        clGeneralSettings.strCaptionModeStandBy = strResolveStringResource(wCaptionModeStandBy);
                        UInt16 wCaptionModeNight = wReadWord();
                        clGeneralSettings.strCaptionModeNight = strResolveStringResource(wCaptionModeNight);
                        UInt16 wCaptionModeComfortExtension = wReadWord();
                        clGeneralSettings.strCaptionModeComfortExtension = strResolveStringResource(wCaptionModeComfortExtension);
                        UInt16 wCaptionRoomTemperature = wReadWord();
                        clGeneralSettings.strCaptionRoomTemperature = strResolveStringResource(wCaptionRoomTemperature);
                        UInt16 wCaptionState = wReadWord();
                        clGeneralSettings.strCaptionState = strResolveStringResource(wCaptionState);
                        UInt16 wCaptionFrostHeatProtection = wReadWord();
                        clGeneralSettings.strCaptionFrostHeatProtection = strResolveStringResource(wCaptionFrostHeatProtection);
                        UInt16 wTextSceneStored = wReadWord();
                        clGeneralSettings.strTextSceneStored = strResolveStringResource(wTextSceneStored);
                        UInt16 wTextSceneStoring = wReadWord();
                        clGeneralSettings.strTextSceneStoring = strResolveStringResource(wTextSceneStoring);
                        UInt16 wTextSceneDeleted = wReadWord();
                        clGeneralSettings.strTextSceneDeleted = strResolveStringResource(wTextSceneDeleted);
                        UInt16 wTextSceneCanceled = wReadWord();
                        clGeneralSettings.strTextSceneCanceled = strResolveStringResource(wTextSceneCanceled);
                        UInt16 wTextReadValues = wReadWord();
                        clGeneralSettings.strTextReadValues = strResolveStringResource(wTextReadValues);
                        UInt16 wTextProgrammingModeActivated = wReadWord();
                        clGeneralSettings.strTextProgrammingModeActivated = strResolveStringResource(wTextProgrammingModeActivated);
                        UInt16 wTextProgrammingModeLeft = wReadWord();
                        clGeneralSettings.strTextProgrammingModeLeft = strResolveStringResource(wTextProgrammingModeLeft);
                        UInt16 wCaptionButtonVersions = wReadWord();
                        clGeneralSettings.strCaptionButtonVersions = strResolveStringResource(wCaptionButtonVersions);
                        UInt16 wCaptionConfigurationVersion = wReadWord();
                        clGeneralSettings.strCaptionConfigurationVersion = strResolveStringResource(wCaptionConfigurationVersion);
                        UInt16 wCaptionApplicationVersion = wReadWord();
                        clGeneralSettings.strCaptionApplicationVersion = strResolveStringResource(wCaptionApplicationVersion);
                        UInt16 wCaptionFirmwareBauVersion = wReadWord();
                        clGeneralSettings.strCaptionFirmwareBauVersion = strResolveStringResource(wCaptionFirmwareBauVersion);
                        UInt16 wCaptionSystemButton = wReadWord();
                        clGeneralSettings.strCaptionSystemButton = strResolveStringResource(wCaptionSystemButton);
                        UInt16 wCaptionStandByButton = wReadWord();
                        clGeneralSettings.strCaptionStandByButton = strResolveStringResource(wCaptionStandByButton);
                        UInt16 wCaptionCleaningButton = wReadWord();
                        clGeneralSettings.strCaptionCleaningButton = strResolveStringResource(wCaptionCleaningButton);
                        UInt16 wCaptionServiceButton = wReadWord();
                        clGeneralSettings.strCaptionServiceButton = strResolveStringResource(wCaptionServiceButton);
                        UInt16 wCaptionPasswordButton = wReadWord();
                        clGeneralSettings.strCaptionPasswordButton = strResolveStringResource(wCaptionPasswordButton);
                        UInt16 wCaptionSystemInfoButton = wReadWord();
                        clGeneralSettings.strCaptionSystemInfoButton = strResolveStringResource(wCaptionSystemInfoButton);
                        UInt16 wCaptionCloseButton = wReadWord();
                        clGeneralSettings.strCaptionCloseButton = strResolveStringResource(wCaptionCloseButton);
                        UInt16 wCaptionOKButton = wReadWord();
                        clGeneralSettings.strCaptionOKButton = strResolveStringResource(wCaptionOKButton);
                        UInt16 wCaptionCancelButton = wReadWord();
                        clGeneralSettings.strCaptionCancelButton = strResolveStringResource(wCaptionCancelButton);
                        UInt16 wCaptionYesButton = wReadWord();
                        clGeneralSettings.strCaptionYesButton = strResolveStringResource(wCaptionYesButton);
                        UInt16 wCaptionNoButton = wReadWord();
                        clGeneralSettings.strCaptionNoButton = strResolveStringResource(wCaptionNoButton);
                        UInt16 wCaptionSaveButton = wReadWord();
                        clGeneralSettings.strCaptionSaveButton = strResolveStringResource(wCaptionSaveButton);
                        UInt16 wCaptionEnterPassword = wReadWord();
                        clGeneralSettings.strCaptionEnterPassword = strResolveStringResource(wCaptionEnterPassword);
                        UInt16 wCaptionReadingSystemInformation = wReadWord();
                        clGeneralSettings.strCaptionReadingSystemInformation = strResolveStringResource(wCaptionReadingSystemInformation);
                        UInt16 wCaptionWritingSystemInformation = wReadWord();
                        clGeneralSettings.strCaptionWritingSystemInformation = strResolveStringResource(wCaptionWritingSystemInformation);
                        UInt16 wTextLanguageChanged = wReadWord();
                        clGeneralSettings.strTextLanguageChanged = strResolveStringResource(wTextLanguageChanged);
                        UInt16 wTextLanguageNotChanged = wReadWord();
                        clGeneralSettings.strTextLanguageNotChanged = strResolveStringResource(wTextLanguageNotChanged);
                        UInt16 wTextInvalidPassword = wReadWord();
                        clGeneralSettings.strTextInvalidPassword = strResolveStringResource(wTextInvalidPassword);
                        UInt16 wTextBcuReset = wReadWord();
                        clGeneralSettings.strTextBcuReset = strResolveStringResource(wTextBcuReset);
                        UInt16 wTextBusPowerFail = wReadWord();
                        clGeneralSettings.strTextBusPowerFail = strResolveStringResource(wTextBusPowerFail);
                        UInt16 wTextCleanDisplay = wReadWord();
                        clGeneralSettings.strTextCleanDisplay = strResolveStringResource(wTextCleanDisplay);
                        UInt16 wTextCalibrationDone = wReadWord();
                        clGeneralSettings.strTextCalibrationDone = strResolveStringResource(wTextCalibrationDone);
                        UInt16 wTextWarningScriptExecute = wReadWord();
                        clGeneralSettings.strTextWarningScriptExecute = strResolveStringResource(wTextWarningScriptExecute);
                        UInt16 wTextConfiguationNotRead = wReadWord();
                        clGeneralSettings.strTextConfiguationNotRead = strResolveStringResource(wTextConfiguationNotRead);
                        UInt16 wTextConfigurationRead = wReadWord();
                        clGeneralSettings.strTextConfigurationRead = strResolveStringResource(wTextConfigurationRead);
                        UInt16 wTextInvalidTime = wReadWord();
                        clGeneralSettings.strTextInvalidTime = strResolveStringResource(wTextInvalidTime);
                        UInt16 wTextInvalidValue = wReadWord();
                        clGeneralSettings.strTextInvalidValue = strResolveStringResource(wTextInvalidValue);
                        UInt16 wTextInvalidSceneNumber = wReadWord();
                        clGeneralSettings.strTextInvalidSceneNumber = strResolveStringResource(wTextInvalidSceneNumber);
                        UInt16 wTextTouchPanelRestart = wReadWord();
                        clGeneralSettings.strTextTouchPanelRestart = strResolveStringResource(wTextTouchPanelRestart);
                        UInt16 wTextApplicationRestart = wReadWord();
                        clGeneralSettings.strTextApplicationRestart = strResolveStringResource(wTextApplicationRestart);
                        UInt16 wTextConfigurationNotWritten = wReadWord();
                        clGeneralSettings.strTextConfigurationNotWritten = strResolveStringResource(wTextConfigurationNotWritten);
                        UInt16 wTextDiashowNotRead = wReadWord();
                        clGeneralSettings.strTextDiashowNotRead = strResolveStringResource(wTextDiashowNotRead);
                        UInt16 wTextDiashowNotWritten = wReadWord();
                        clGeneralSettings.strTextDiashowNotWritten = strResolveStringResource(wTextDiashowNotWritten);
                        UInt16 wTextScriptFileNotExecuted = wReadWord();
                        clGeneralSettings.strTextScriptFileNotExecuted = strResolveStringResource(wTextScriptFileNotExecuted);
                        UInt16 wTextInvalidUrl = wReadWord();
                        clGeneralSettings.strTextInvalidUrl = strResolveStringResource(wTextInvalidUrl);
                        UInt16 wTextEditBrowserLink = wReadWord();
                        clGeneralSettings.strTextEditBrowserLink = strResolveStringResource(wTextEditBrowserLink);
                        UInt16 wTextChangeBrowserLinkForAllLanguages = wReadWord();
                        clGeneralSettings.strTextChangeBrowserLinkForAllLanguages = strResolveStringResource(wTextChangeBrowserLinkForAllLanguages);
                        UInt16 wTextCopyApplicationFirmware = wReadWord();
                        clGeneralSettings.strTextCopyApplicationFirmware = strResolveStringResource(wTextCopyApplicationFirmware);
                        UInt16 wCaptionButtonRestartApplication = wReadWord();
                        clGeneralSettings.strCaptionButtonRestartApplication = strResolveStringResource(wCaptionButtonRestartApplication);
                        UInt16 wCaptionButtonRebootDevice = wReadWord();
                        clGeneralSettings.strCaptionButtonRebootDevice = strResolveStringResource(wCaptionButtonRebootDevice);
                        
                        // The object references take the last four content bytes, completing the
                        // 483.
                        clGeneralSettings.wObjectReferenceExternal = wReadWord();
                        clGeneralSettings.wObjectReferenceInternal = wReadWord();

                        clParent.clInteractionUnits.Add(clGeneralSettings);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clGeneralSettings.wBlockSize + 2);
                        // General settings add 488 to the parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region  LockModule

                    // Lock module: only on a page, 7 content bytes (module ID 2, trigger 1, object
                    // references 4), wBlockSize 10.
                    case ParamDesc.Locking:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        if (wBlockSize != 10)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        LockModule clLockModule = new LockModule();
                        clLockModule.wAddress = wBlockAddress;
                        clLockModule.wBlockSize = wBlockSize;
                        clLockModule.enParamDesc = enParamDesc;
                        clLockModule.wCaptionReference = wCaptionReference;
                        clLockModule.strCaption = strCaption;

                        clLockModule.wLockModuleID = wReadWord();
                        clLockModule.enLockTrigger = (LockTrigger)bReadByte();

                        clLockModule.wObjectReferenceExternal = wReadWord();
                        clLockModule.wObjectReferenceInternal = wReadWord();

                        clParent.clInteractionUnits.Add(clLockModule);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clLockModule.wBlockSize + 2);
                        // The lock module adds 12 to the parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion
                    
                    #region PasswordUser

                    // Password user: only on a page, 6 content bytes (user ID word and a 32-bit
                    // password), wBlockSize 9.
                    case ParamDesc.PasswordUser:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        if (wBlockSize != 9)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        PasswordUser clPasswordUser = new PasswordUser();
                        clPasswordUser.wAddress = wBlockAddress;
                        clPasswordUser.wBlockSize = wBlockSize;
                        clPasswordUser.enParamDesc = enParamDesc;
                        clPasswordUser.wCaptionReference = wCaptionReference;
                        clPasswordUser.strCaption = strCaption;

                        clPasswordUser.wUserID = wReadWord();
                        // The password is a 32-bit value read high word first.
                        clPasswordUser.dwUserPassword = dwReadDoubleWord();

                        clParent.clInteractionUnits.Add(clPasswordUser);

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clPasswordUser.wBlockSize + 2);
                        // The password user adds 11 to the parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion
                    
                    #region Scene Configuration

                    // Scene configuration: 3 content bytes (mode, delay, remote call) followed by
                    // child blocks; a SceneDatatypeValue child must come before any SceneValue
                    // child, since scene values need the channel types.
                    case ParamDesc.SceneConfiguration:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        SceneConfiguration clSceneConfiguration = new SceneConfiguration();
                        // Push back parent element
                        if (m_clParentList.Contains(clParent) == false)
                        {
                            // As for containers, the page is registered for Read's top-level loop.
                            m_clParentList.Add(clParent);
                        }
                        clSceneConfiguration.wAddress = wBlockAddress;
                        clSceneConfiguration.wBlockSize = wBlockSize;
                        clSceneConfiguration.enParamDesc = enParamDesc;
                        clSceneConfiguration.wCaptionReference = wCaptionReference;
                        clSceneConfiguration.strCaption = strCaption;

                        clSceneConfiguration.enSceneMode = (SceneMode)bReadByte();
                        clSceneConfiguration.bSceneDelay = bReadByte();
                        clSceneConfiguration.enSceneCallRemote = (SceneCallRemote)bReadByte();

                        clParent.clInteractionUnits.Add(clSceneConfiguration);

                        // Update current address
                        m_wCurrentBlockAddress += 3;

                        // Read child block information
                        clParent.wScannedChildBlockSize += 8;
                        // The page counts 8 for the fixed part (2 size, 1 descriptor, 2 caption, 3
                        // content), and the scene configuration's own counter starts at 6, the
                        // same part without the size word.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                clSceneConfiguration.wScannedChildBlockSize = m_cwBlockSizeStartIndicatorWithoutHeader;
                                if (clSceneConfiguration.wScannedChildBlockSize != clSceneConfiguration.wBlockSize)
                                {
                                    if (clSceneConfiguration.wScannedChildBlockSize < clSceneConfiguration.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clSceneConfiguration);

                                        // After its children the counter must equal wBlockSize;
                                        // the page then gains the children's bytes, the counter
                                        // minus 6.
                                        if (clSceneConfiguration.wScannedChildBlockSize != clSceneConfiguration.wBlockSize)
                                        {
                                            throw new Exceptions.ConfigurationException("Scanned child block size does not match to the expected block size in parameter block: " + clSceneConfiguration.enParamDesc);
                                        }

                                        clParent.wScannedChildBlockSize += (ushort)(clSceneConfiguration.wScannedChildBlockSize - m_cwBlockSizeStartIndicatorWithoutHeader);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clSceneConfiguration.enParamDesc);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                                    }
                                }
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region Scene Datatype Value

                    // Scene datatype value: one type byte per scene channel, then the first
                    // external and internal object references; content is n plus 4 bytes, so the
                    // channel count is wBlockSize minus 7.
                    case ParamDesc.SceneDatatypeValue:
                        if (clParent.GetType() != typeof(SceneConfiguration))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        SceneConfiguration clSceneConfigurationParentDatatypeValue = (SceneConfiguration)clParent;

                        // Read parameter block content
                        Byte bSceneValues = (Byte)(wBlockSize - 7);
                        // At most 15 channels are accepted.
                        if (bSceneValues > 15)
                        {
                            throw new Exceptions.ConfigurationException("To many scene value channels: " + bSceneValues);
                        }
                        SceneConfiguration.SceneValueObject[] aclSceneValueObjects = new SceneConfiguration.SceneValueObject[bSceneValues];

                        for (Byte bSceneValueObjectIndex = 0; bSceneValueObjectIndex < aclSceneValueObjects.Length; bSceneValueObjectIndex++)
                        {
                            aclSceneValueObjects[bSceneValueObjectIndex] = new SceneConfiguration.SceneValueObject();
                            aclSceneValueObjects[bSceneValueObjectIndex].enSceneValueType = (SceneValueType)bReadByte();
                            // Each channel object carries the block's own address, size,
                            // descriptor and caption, since it has no block of its own.
                            aclSceneValueObjects[bSceneValueObjectIndex].wAddress = wBlockAddress;
                            aclSceneValueObjects[bSceneValueObjectIndex].wBlockSize = wBlockSize;
                            aclSceneValueObjects[bSceneValueObjectIndex].enParamDesc = enParamDesc;
                            aclSceneValueObjects[bSceneValueObjectIndex].wCaptionReference = wCaptionReference;
                            aclSceneValueObjects[bSceneValueObjectIndex].strCaption = strCaption;
                        }
                        // Only the first object references are stored; channel i uses the first
                        // external reference plus i, so a first reference of 0x0040 with three
                        // channels gives 0x0040, 0x0041 and 0x0042.
                        UInt16 wSceneValueObjectReferenceExternalFirst = wReadWord();
                        UInt16 wSceneValueObjectReferenceInternalFirst = wReadWord();
                        // Any internal reference other than 0xFFFF is rejected.
                        if (wSceneValueObjectReferenceInternalFirst != 0xFFFF)
                        {
                            throw new Exceptions.ConfigurationException("Internal objects are not allowed for old scene concept.");
                        }
                        for (Byte bSceneValueObjectIndex = 0; bSceneValueObjectIndex < aclSceneValueObjects.Length; bSceneValueObjectIndex++)
                        {
                            aclSceneValueObjects[bSceneValueObjectIndex].wObjectReferenceExternal = (UInt16)(wSceneValueObjectReferenceExternalFirst + bSceneValueObjectIndex);
                            aclSceneValueObjects[bSceneValueObjectIndex].wObjectReferenceInternal = wSceneValueObjectReferenceInternalFirst;
                        }

                        // A later datatype block in the same scene configuration would replace
                        // this array.
                        clSceneConfigurationParentDatatypeValue.aclSceneValueObjects = aclSceneValueObjects;

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(4 + bSceneValues);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(wBlockSize + 2);
                        // The logical address advanced by n plus 4, which is wBlockSize minus 3,
                        // and the parent counts wBlockSize plus 2.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }    
                        break;
                    #endregion

                    #region Scene Value

                    // Scene value: a scene ID byte followed by one value byte per channel, so the
                    // value count is wBlockSize minus 4 and must equal the number of channels
                    // declared by the datatype block.
                    case ParamDesc.SceneValue:
                        if (clParent.GetType() != typeof(SceneConfiguration))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        SceneConfiguration clSceneConfigurationParentValue = (SceneConfiguration)clParent;
                        if (clSceneConfigurationParentValue.aclSceneValueObjects == null)
                        {
                            throw new Exceptions.ConfigurationException("Scene value channels are not initialized.");
                        }

                        // Example: a block of size 7 holds a scene ID and three values, and is
                        // accepted only if three channels were declared.
                        Byte bSceneValuesPara = (byte)(wBlockSize - 4);
                        if (clSceneConfigurationParentValue.aclSceneValueObjects.Length != bSceneValuesPara)
                        {
                            throw new Exceptions.ConfigurationException("Number of scene values does not correspond to number of scene value channels.");
                        }
                        SceneConfiguration.SceneValue[] aSceneValues = new SceneConfiguration.SceneValue[bSceneValuesPara];

                        Byte bSceneId = (Byte)bReadByte();

                        for (Byte bSceneValueObjectIndex = 0; bSceneValueObjectIndex < aSceneValues.Length; bSceneValueObjectIndex++)
                        {
                            aSceneValues[bSceneValueObjectIndex] = new SceneConfiguration.SceneValue();
                            // The channel's declared type decides how its byte is stored, as a
                            // 1-bit or an 8-bit scene value enum; Write uses the same type to
                            // choose the field when writing it back.
                            if (clSceneConfigurationParentValue.aclSceneValueObjects[bSceneValueObjectIndex].enSceneValueType == SceneValueType.Bit1)
                            {
                                aSceneValues[bSceneValueObjectIndex].enSceneValue1Bit = (SceneValue1Bit)bReadByte();
                            }
                            else if (clSceneConfigurationParentValue.aclSceneValueObjects[bSceneValueObjectIndex].enSceneValueType == SceneValueType.Width8Bit)
                            {
                                aSceneValues[bSceneValueObjectIndex].enSceneValue8Bit = (SceneValue8Bit)bReadByte();
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Unknown scene value type: " + clSceneConfigurationParentValue.aclSceneValueObjects[bSceneValueObjectIndex].enSceneValueType);
                            }
                            // All values of the block share its scene ID and block address; Write
                            // finds value j at that address plus 6 plus j.
                            aSceneValues[bSceneValueObjectIndex].bSceneId = bSceneId;
                            aSceneValues[bSceneValueObjectIndex].wAddress = wBlockAddress;
                            aSceneValues[bSceneValueObjectIndex].wBlockSize = wBlockSize;
                            aSceneValues[bSceneValueObjectIndex].enParamDesc = enParamDesc;
                            aSceneValues[bSceneValueObjectIndex].wCaptionReference = wCaptionReference;
                            aSceneValues[bSceneValueObjectIndex].strCaption = strCaption;
                        }

                        // Each SceneValue block adds one row to aclScenes, in file order; the
                        // array is rebuilt one row longer each time.
                        if (clSceneConfigurationParentValue.aclScenes == null)
                        {
                            clSceneConfigurationParentValue.aclScenes = new SceneConfiguration.SceneValue[1][];
                            clSceneConfigurationParentValue.aclScenes[0] = aSceneValues;
                        }
                        else
                        {
                            List<SceneConfiguration.SceneValue[]> aclSceneValue = new List<SceneConfiguration.SceneValue[]>(clSceneConfigurationParentValue.aclScenes);
                            aclSceneValue.Add(aSceneValues);
                            clSceneConfigurationParentValue.aclScenes = aclSceneValue.ToArray();
                        }

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(1 + bSceneValuesPara);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }    
                        break;
                    #endregion

                    #region LogicGate

                    // Logic gate: only on a page, 16 fixed content bytes, then input and output
                    // child blocks. There is no size check, since the size includes the children.
                    case ParamDesc.LogicGate:
                        
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        LogicGate clLogicGate = new LogicGate();

                        // Push back parent element
                        if (m_clParentList.Contains(clParent) == false)
                        {
                            m_clParentList.Add(clParent);
                        }

                        clLogicGate.wAddress = wBlockAddress;
                        clLogicGate.wBlockSize = wBlockSize;
                        clLogicGate.enParamDesc = enParamDesc;
                        clLogicGate.wCaptionReference = wCaptionReference;
                        clLogicGate.strCaption = strCaption;

                        // Gate type, output trigger, delay flag, the delay word, filter flag and
                        // type, lock flag, lock module ID, lock behaviour and send-on-unlock flag,
                        // then the object references: 1+1+1+2+1+1+1+2+1+1+4, which is 16 bytes.
                        clLogicGate.enGateType = (GateType)bReadByte();
                        clLogicGate.enOutputTrigger = (OutputTrigger)bReadByte();
                        clLogicGate.boDelayEnable = (bReadByte() != 0);
                        // The delay word counts tenths of a second, as decoded by stReadDelay.
                        clLogicGate.stOutputDelay = stReadDelay();
                        clLogicGate.boFilterEnable = (bReadByte() != 0);
                        clLogicGate.enFilterType = (FilterType)bReadByte();
                        clLogicGate.boGateLockable = (bReadByte() != 0);
                        clLogicGate.wGateLockModuleID = wReadWord();
                        clLogicGate.enGateLockBehavior = (LockBehavior)bReadByte();
                        clLogicGate.boSendOnUnlock = (bReadByte() != 0);
                        clLogicGate.wObjectReferenceExternal = wReadWord();
                        clLogicGate.wObjectReferenceInternal = wReadWord();

                        clParent.clInteractionUnits.Add(clLogicGate);

                        // Update current address
                        m_wCurrentBlockAddress += 16;

                        // Read child block information
                        clParent.wScannedChildBlockSize += 21;
                        // The page counts 21 for the fixed part and the gate's own counter starts
                        // at 19; once its inputs and output are read the page gains the counter
                        // minus 19.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                clLogicGate.wScannedChildBlockSize = 19;
                                if (clLogicGate.wScannedChildBlockSize != clLogicGate.wBlockSize)
                                {
                                    if (clLogicGate.wScannedChildBlockSize < clLogicGate.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clLogicGate);

                                        if (clLogicGate.wScannedChildBlockSize != clLogicGate.wBlockSize)
                                        {
                                            throw new Exceptions.ConfigurationException("Scanned child block size does not match to the expected block size in parameter block: " + clLogicGate.enParamDesc);
                                        }

                                        clParent.wScannedChildBlockSize += (ushort)(clLogicGate.wScannedChildBlockSize - 19);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clLogicGate.enParamDesc);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                                    }
                                }
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region LogicInput

                    // Logic input: only inside a logic gate, 7 content bytes (input logic, state
                    // after reset, object type, object references), wBlockSize 10.
                    case ParamDesc.LogicInput:

                        if (clParent.GetType() != typeof(LogicGate))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        if (wBlockSize != 10)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        LogicGate.Input clInput = new LogicGate.Input();
                        clInput.wAddress = wBlockAddress;
                        clInput.wBlockSize = wBlockSize;
                        clInput.enParamDesc = enParamDesc;
                        clInput.wCaptionReference = wCaptionReference;
                        clInput.strCaption = strCaption;

                        clInput.enInputLogic = (InputOutputLogic)bReadByte();
                        clInput.boStateAfterReset = (bReadByte() != 0);
                        clInput.enObjectType = (ObjectType)bReadByte();
                        clInput.wObjectReferenceExternal = wReadWord();
                        clInput.wObjectReferenceInternal = wReadWord();

                        // Inputs are appended in file order; the array is replaced by a copy one
                        // element longer each time.
                        if (((LogicGate)clParent).aclInputs.Length == 0)
                        {
                            ((LogicGate)clParent).aclInputs = new LogicGate.Input[1];
                            ((LogicGate)clParent).aclInputs[0] = clInput;
                        }
                        else
                        {
                            List<LogicGate.Input> aclInputs = new List<LogicGate.Input>(((LogicGate)clParent).aclInputs);
                            aclInputs.Add(clInput);
                            ((LogicGate)clParent).aclInputs = aclInputs.ToArray();
                        }

                        // Update current address
                        m_wCurrentBlockAddress += 7;

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(wBlockSize + 2);
                        // Each input adds 12 to the gate's counter.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region LogicOutput

                    // Logic output: only inside a logic gate, 6 content bytes, wBlockSize 9. A
                    // gate holds a single output, so a second output block replaces the first.
                    case ParamDesc.LogicOutput:

                        if (clParent.GetType() != typeof(LogicGate))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        if (wBlockSize != 9)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        LogicGate.Output clOutput = new LogicGate.Output();
                        clOutput.wAddress = wBlockAddress;
                        clOutput.wBlockSize = wBlockSize;
                        clOutput.enParamDesc = enParamDesc;
                        clOutput.wCaptionReference = wCaptionReference;
                        clOutput.strCaption = strCaption;

                        clOutput.enOutputLogic = (InputOutputLogic)bReadByte();
                        clOutput.enObjectType = (ObjectType)bReadByte();
                        clOutput.wObjectReferenceExternal = wReadWord();
                        clOutput.wObjectReferenceInternal = wReadWord();

                        ((LogicGate)clParent).clOutput = clOutput;

                        // Update current address
                        m_wCurrentBlockAddress += 6;

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(wBlockSize + 2);
                        // The output adds 11 to the gate's counter.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region TimerModule

                    // Timer module: only on a page, 8 fixed content bytes (user edit flag, lock
                    // flag, lock module ID, object references), followed by channel blocks.
                    case ParamDesc.TimerGeneral:

                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }
                        
                        TimerModule clTimerModule = new TimerModule();

                        // Push back parent element
                        if (m_clParentList.Contains(clParent) == false)
                        {
                            m_clParentList.Add(clParent);
                        }

                        clTimerModule.wAddress = wBlockAddress;
                        clTimerModule.wBlockSize = wBlockSize;
                        clTimerModule.enParamDesc = enParamDesc;
                        clTimerModule.wCaptionReference = wCaptionReference;
                        clTimerModule.strCaption = strCaption;

                        clTimerModule.boUserEditEnable = (bReadByte() != 0);
                        clTimerModule.boTimerLockable = (bReadByte() != 0);
                        clTimerModule.wTimerLockModuleID = wReadWord();
                        clTimerModule.wObjectReferenceExternal = wReadWord();
                        clTimerModule.wObjectReferenceInternal = wReadWord();

                        clParent.clInteractionUnits.Add(clTimerModule);

                        // Update current address
                        m_wCurrentBlockAddress += 8;

                        // Read child block information
                        clParent.wScannedChildBlockSize += 13;
                        // The page counts 13 for the fixed part and the module's counter starts at
                        // 11; after its channels the page gains the counter minus 11.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                clTimerModule.wScannedChildBlockSize = 11;

                                if (clTimerModule.wScannedChildBlockSize != clTimerModule.wBlockSize)
                                {
                                    if (clTimerModule.wScannedChildBlockSize < clTimerModule.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clTimerModule);
                                        
                                        if (clTimerModule.wScannedChildBlockSize != clTimerModule.wBlockSize)
                                        {
                                            throw new Exceptions.ConfigurationException("Scanned child block size does not match to the expected block size in parameter block: " + clTimerModule.enParamDesc);
                                        }

                                        clParent.wScannedChildBlockSize += (ushort)(clTimerModule.wScannedChildBlockSize - 11);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clTimerModule.enParamDesc);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                                    }
                                }
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;

                    // Timer channel: only inside a timer module, 14 fixed content bytes followed
                    // by switch time blocks.
                    case ParamDesc.TimerChannel:

                        if (clParent.GetType() != typeof(TimerModule))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }
                        
                        TimerModule.Channel clTimerModuleChannel = new TimerModule.Channel();

                        // Push back parent element
                        if (m_clParentList.Contains(clParent) == false)
                        {
                            m_clParentList.Add(clParent);
                        }

                        clTimerModuleChannel.wAddress = wBlockAddress;
                        clTimerModuleChannel.wBlockSize = wBlockSize;
                        clTimerModuleChannel.enParamDesc = enParamDesc;
                        clTimerModuleChannel.wCaptionReference = wCaptionReference;
                        clTimerModuleChannel.strCaption = strCaption;

                        // Function, scene function, value type and subtype, thermostat input
                        // objects, lock flag, lock module ID, lock behaviour, send-on-unlock and
                        // object references make 14 bytes. The scene function read here is what
                        // OldSceneConceptSupportForTimerModule maps to a scene number.
                        clTimerModuleChannel.enTimeChannelFunction = (TimeChannelFunc)bReadByte();
                        clTimerModuleChannel.enSceneFunction = (ButtonFunction)bReadByte();
                        clTimerModuleChannel.enValueType = (DataPointTypeValueView)bReadByte();
                        clTimerModuleChannel.enValueSubType = (ViewFormat)bReadByte();
                        clTimerModuleChannel.enThermostatInputObjects = (ThermostatInputObjects)bReadByte();
                        clTimerModuleChannel.boChannelLockable = (bReadByte() != 0);
                        clTimerModuleChannel.wChannelLockModuleID = wReadWord();
                        clTimerModuleChannel.enChannelLockBehavior = (LockBehavior)bReadByte();
                        clTimerModuleChannel.boSendOnUnlock = (bReadByte() != 0);
                        clTimerModuleChannel.wObjectReferenceExternal = wReadWord();
                        clTimerModuleChannel.wObjectReferenceInternal = wReadWord();

                        // Channels are appended to the module in file order.
                        if (((TimerModule)clParent).aclChannels.Length == 0)
                        {
                            ((TimerModule)clParent).aclChannels = new TimerModule.Channel[1];
                            ((TimerModule)clParent).aclChannels[0] = clTimerModuleChannel;
                        }
                        else
                        {
                            List<TimerModule.Channel> aclChannels = new List<TimerModule.Channel>(((TimerModule)clParent).aclChannels);
                            aclChannels.Add(clTimerModuleChannel);
                            ((TimerModule)clParent).aclChannels = aclChannels.ToArray();
                        }

                        // Update current address
                        m_wCurrentBlockAddress += 14;

                        // Read child block information
                        clParent.wScannedChildBlockSize += 19;
                        // The module counts 19 for the channel's fixed part and the channel's own
                        // counter starts at 17; after its switch times the module gains the
                        // counter minus 17.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                clTimerModuleChannel.wScannedChildBlockSize = 17;

                                if (clTimerModuleChannel.wScannedChildBlockSize != clTimerModuleChannel.wBlockSize)
                                {
                                    if (clTimerModuleChannel.wScannedChildBlockSize < clTimerModuleChannel.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clTimerModuleChannel);

                                        if (clTimerModuleChannel.wScannedChildBlockSize != clTimerModuleChannel.wBlockSize)
                                        {
                                            throw new Exceptions.ConfigurationException("Scanned child block size does not match to the expected block size in parameter block: " + clTimerModuleChannel.enParamDesc);
                                        }

                                        clParent.wScannedChildBlockSize += (UInt16)(clTimerModuleChannel.wScannedChildBlockSize - 17);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clTimerModuleChannel.enParamDesc);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                                    }
                                }
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;

                    // Switch time: only inside a timer channel, 8 content bytes, wBlockSize 11.
                    // Its value, time and weekday are the fields that Write patches back at
                    // offsets 5 to 12.
                    case ParamDesc.TimerSwitchTime:

                        if (clParent.GetType() != typeof(TimerModule.Channel))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }
                        
                        if (wBlockSize != 11)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }
                        
                        TimerModule.SwitchTime clTimerModuleChannelSwitchTime = new TimerModule.SwitchTime();
                        clTimerModuleChannelSwitchTime.wAddress = wBlockAddress;
                        clTimerModuleChannelSwitchTime.wBlockSize = wBlockSize;
                        clTimerModuleChannelSwitchTime.enParamDesc = enParamDesc;
                        clTimerModuleChannelSwitchTime.wCaptionReference = wCaptionReference;
                        clTimerModuleChannelSwitchTime.strCaption = strCaption;

                        // The 4-byte value is stored reversed: the byte at offset 5 goes to
                        // abValue[3] and the byte at offset 8 to abValue[0]; Write undoes this
                        // with abValue[3 - b].
                        clTimerModuleChannelSwitchTime.abValue[3] = bReadByte();
                        clTimerModuleChannelSwitchTime.abValue[2] = bReadByte();
                        clTimerModuleChannelSwitchTime.abValue[1] = bReadByte();
                        clTimerModuleChannelSwitchTime.abValue[0] = bReadByte();
                        // Time of day from offsets 9 to 11, then the weekday byte at 12.
                        clTimerModuleChannelSwitchTime.stSwitchTime = stReadTime();
                        clTimerModuleChannelSwitchTime.clWeekDay = clReadWeekDay();

                        if (((TimerModule.Channel)clParent).aclSwitchTimes.Length == 0)
                        {
                            ((TimerModule.Channel)clParent).aclSwitchTimes = new TimerModule.SwitchTime[1];
                            ((TimerModule.Channel)clParent).aclSwitchTimes[0] = clTimerModuleChannelSwitchTime;
                        }
                        else
                        {
                            List<TimerModule.SwitchTime> aclSwitchTimes = new List<TimerModule.SwitchTime>(((TimerModule.Channel)clParent).aclSwitchTimes);
                            aclSwitchTimes.Add(clTimerModuleChannelSwitchTime);
                            ((TimerModule.Channel)clParent).aclSwitchTimes = aclSwitchTimes.ToArray();
                        }

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(wBlockSize + 2);
                        // Each switch time adds 13 to the channel's counter.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region AlarmModule

                    // Alarm module: only on a page, 6 fixed content bytes (maximum entry count 2,
                    // user sound flag 1, sound file reference 2, volume 1) followed by message
                    // blocks. Write patches the volume at offset 10.
                    case ParamDesc.AlarmGeneral:

                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }
                        
                        AlarmModule clAlarmModule = new AlarmModule();

                        // Push back parent element
                        if (m_clParentList.Contains(clParent) == false)
                        {
                            m_clParentList.Add(clParent);
                        }

                        clAlarmModule.wAddress = wBlockAddress;
                        clAlarmModule.wBlockSize = wBlockSize;
                        clAlarmModule.enParamDesc = enParamDesc;
                        clAlarmModule.wCaptionReference = wCaptionReference;
                        clAlarmModule.strCaption = strCaption;

                        clAlarmModule.wMaxEntryCount = wReadWord();
                        clAlarmModule.boAlarmSoundUserDefined = (bReadByte() > 0);
                        // The sound file name, like the font name, is resolved from the X0000
                        // folder whatever language is set, and the language path is restored
                        // afterwards.
                        string strTempLanguagePathAlarmModule = m_strLanguagePath;
                        m_strLanguagePath = @"X0000\";
                        clAlarmModule.strAlarmSoundFile = strResolveStringResource(wReadWord());
                        m_strLanguagePath = strTempLanguagePathAlarmModule;
                        clAlarmModule.enVolume = (Volume)bReadByte();
                        
                        clParent.clInteractionUnits.Add(clAlarmModule);

                        // Update current address
                        m_wCurrentBlockAddress += 6;

                        // Read child block information
                        clParent.wScannedChildBlockSize += 11;
                        // The page counts 11 for the fixed part and the module's counter starts at
                        // m_cwBlockSizeStartIndicatorWithoutLength, 9; after its messages the page
                        // gains the counter minus 9.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                clAlarmModule.wScannedChildBlockSize = m_cwBlockSizeStartIndicatorWithoutLength;

                                if (clAlarmModule.wScannedChildBlockSize != clAlarmModule.wBlockSize)
                                {
                                    if (clAlarmModule.wScannedChildBlockSize < clAlarmModule.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clAlarmModule);
                                        
                                        if (clAlarmModule.wScannedChildBlockSize != clAlarmModule.wBlockSize)
                                        {
                                            throw new Exceptions.ConfigurationException("Scanned child block size does not match to the expected block size in parameter block: " + clAlarmModule.enParamDesc);
                                        }

                                        clParent.wScannedChildBlockSize += (ushort)(clAlarmModule.wScannedChildBlockSize - m_cwBlockSizeStartIndicatorWithoutLength);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clAlarmModule.enParamDesc);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                                    }
                                }
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }    
                        break;
                    // Alarm message: only inside an alarm module, 25 content bytes, wBlockSize 28.
                    case ParamDesc.AlarmMessage:

                        if (clParent.GetType() != typeof(AlarmModule))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }
                        
                        if (wBlockSize != 28)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }
                        
                        AlarmModule.Message clAlarmModuleMessage = new AlarmModule.Message();
                        clAlarmModuleMessage.wAddress = wBlockAddress;
                        clAlarmModuleMessage.wBlockSize = wBlockSize;
                        clAlarmModuleMessage.enParamDesc = enParamDesc;
                        clAlarmModuleMessage.wCaptionReference = wCaptionReference;
                        clAlarmModuleMessage.strCaption = strCaption;

                        // Flags are bytes where non-zero is true; the symbol, page ID and entry
                        // count are words, and the confirmation string is resolved through its
                        // text reference.
                        clAlarmModuleMessage.boGeneratePopUp = (bReadByte() != 0);
                        clAlarmModuleMessage.wSymbolReference = wReadWord();
                        clAlarmModuleMessage.enAlarmDataPointType = (DataPointTypeAlarm)bReadByte();
                        clAlarmModuleMessage.enAlarmTrigger = (OnOffTelegram)bReadByte();
                        clAlarmModuleMessage.boBuzzer = (bReadByte() != 0);
                        clAlarmModuleMessage.enBuzzerTimeout = (BuzzerTimeout)bReadByte();
                        clAlarmModuleMessage.boSendOnConfirmation = (bReadByte() != 0);
                        clAlarmModuleMessage.enConfirmationValue = (OnOffTelegram)bReadByte();
                        clAlarmModuleMessage.strConfirmationString = strResolveStringResource(wReadWord());
                        clAlarmModuleMessage.boExternalConfirmation = (bReadByte() != 0);
                        clAlarmModuleMessage.enExternalConfirmationTrigger = (OnOffTelegram)bReadByte();
                        clAlarmModuleMessage.wPageID = wReadWord();
                        clAlarmModuleMessage.boHistoryEntry = (bReadByte() != 0);
                        clAlarmModuleMessage.wMaxEntryCount = wReadWord();
                        clAlarmModuleMessage.boAppearEntry = (bReadByte() != 0);
                        clAlarmModuleMessage.boDisAppearEntry = (bReadByte() != 0);
                        clAlarmModuleMessage.boConfirmationEntry = (bReadByte() != 0);
                        clAlarmModuleMessage.wObjectReferenceExternal = wReadWord();
                        clAlarmModuleMessage.wObjectReferenceInternal = wReadWord();

                        // Messages are appended to the module in file order.
                        if (((AlarmModule)clParent).aclMessages.Length == 0)
                        {
                            ((AlarmModule)clParent).aclMessages = new AlarmModule.Message[1];
                            ((AlarmModule)clParent).aclMessages[0] = clAlarmModuleMessage;
                        }
                        else
                        {
                            List<AlarmModule.Message> aclMessages = new List<AlarmModule.Message>(((AlarmModule)clParent).aclMessages);
                            aclMessages.Add(clAlarmModuleMessage);
                            ((AlarmModule)clParent).aclMessages = aclMessages.ToArray();
                        }

                        // Update current address
                        m_wCurrentBlockAddress += (UInt16)(wBlockSize - 3);

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(wBlockSize + 2);
                        // Each message adds 30 to the module's counter.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region Presence Simulation

                    // Presence simulation: only on a page, 7 fixed content bytes (recording time
                    // span, recording mode, playing start delay, object references) followed by
                    // channel blocks; Write patches the recording mode at offset 6.
                    case ParamDesc.PresenceSimulationGeneral:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        PresenceSimulation clPresenceSimulation = new PresenceSimulation();
                        // Push back parent element
                        if (m_clParentList.Contains(clParent) == false)
                        {
                            m_clParentList.Add(clParent);
                        }
                        clPresenceSimulation.wAddress = wBlockAddress;
                        clPresenceSimulation.wBlockSize = wBlockSize;
                        clPresenceSimulation.enParamDesc = enParamDesc;
                        clPresenceSimulation.wCaptionReference = wCaptionReference;
                        clPresenceSimulation.strCaption = strCaption;

                        clPresenceSimulation.enRecordingTimeSpan = (RecordingTimeSpan)bReadByte();
                        clPresenceSimulation.enRecordingMode = (RecordingMode)bReadByte();
                        clPresenceSimulation.enPlayingStartDelay = (PlayingStartDelay)bReadByte();
                        clPresenceSimulation.wObjectReferenceExternal = wReadWord();
                        clPresenceSimulation.wObjectReferenceInternal = wReadWord();

                        clParent.clInteractionUnits.Add(clPresenceSimulation);

                        // Update current address
                        m_wCurrentBlockAddress += 7;

                        // Read child block information
                        clParent.wScannedChildBlockSize += 12;
                        // The page counts 12 for the fixed part and the simulation's counter
                        // starts at 10; after its channels the page gains the counter minus 10.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                clPresenceSimulation.wScannedChildBlockSize = 10;
                                if (clPresenceSimulation.wScannedChildBlockSize != clPresenceSimulation.wBlockSize)
                                {
                                    if (clPresenceSimulation.wScannedChildBlockSize < clPresenceSimulation.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clPresenceSimulation);

                                        if (clPresenceSimulation.wScannedChildBlockSize != clPresenceSimulation.wBlockSize)
                                        {
                                            throw new Exceptions.ConfigurationException("Scanned child block size does not match to the expected block size in parameter block: " + clPresenceSimulation.enParamDesc);
                                        }

                                        clParent.wScannedChildBlockSize += (ushort)(clPresenceSimulation.wScannedChildBlockSize - 10);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clPresenceSimulation.enParamDesc);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // Scan next level
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                                    }
                                }
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    // Presence simulation channel: only inside a presence simulation, 5 content
                    // bytes (data type, object references), wBlockSize 8; channels are appended in
                    // file order and each adds 10 to the parent's counter.
                    case ParamDesc.PresenceSimulationChannel:

                        if (clParent.GetType() != typeof(PresenceSimulation))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }
                        
                        if (wBlockSize != 8)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }
                        
                        PresenceSimulation.Channel clPresenceSimulationChannel = new PresenceSimulation.Channel();
                        clPresenceSimulationChannel.wAddress = wBlockAddress;
                        clPresenceSimulationChannel.wBlockSize = wBlockSize;
                        clPresenceSimulationChannel.enParamDesc = enParamDesc;
                        clPresenceSimulationChannel.wCaptionReference = wCaptionReference;
                        clPresenceSimulationChannel.strCaption = strCaption;

                        clPresenceSimulationChannel.enDataType = (DataTypePresSimu)bReadByte();
                        clPresenceSimulationChannel.wObjectReferenceExternal = wReadWord();
                        clPresenceSimulationChannel.wObjectReferenceInternal = wReadWord();

                        if (((PresenceSimulation)clParent).aclChannels.Length == 0)
                        {
                            ((PresenceSimulation)clParent).aclChannels = new PresenceSimulation.Channel[1];
                            ((PresenceSimulation)clParent).aclChannels[0] = clPresenceSimulationChannel;
                        }
                        else
                        {
                            List<PresenceSimulation.Channel> aclChannels = new List<PresenceSimulation.Channel>(((PresenceSimulation)clParent).aclChannels);
                            aclChannels.Add(clPresenceSimulationChannel);
                            ((PresenceSimulation)clParent).aclChannels = aclChannels.ToArray();
                        }

                        // Update current address
                        m_wCurrentBlockAddress += 5;

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clPresenceSimulationChannel.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    #region Thermostat

                    // Thermostat: only on a page, 68 content bytes (64 single-byte settings and
                    // the two object reference words), wBlockSize 71.
                    case ParamDesc.Thermostat:
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new Exceptions.ConfigurationException("Invalid parent: " + clParent.GetType() + " for parameter block: " + enParamDesc);
                        }

                        // Read parameter block content
                        if (wBlockSize != 71)
                        {
                            throw new Exceptions.ConfigurationException("Expected and actual block size is not compliant. Parameter block: " + enParamDesc);
                        }

                        Thermostat clThermostat = new Thermostat();
                        clThermostat.wAddress = wBlockAddress;
                        clThermostat.wBlockSize = wBlockSize;
                        clThermostat.enParamDesc = enParamDesc;
                        clThermostat.wCaptionReference = wCaptionReference;
                        clThermostat.strCaption = strCaption;

                        // Every setting is one byte, stored as a number, as an enum cast or as a
                        // flag where non-zero is true; their order defines the file layout, so
                        // none can move without changing the size check.
                        clThermostat.enShowRoomTemperature = (ShowRoomTemperature)bReadByte();
                        clThermostat.enHeatCoolModeDisplay = (HeatCoolModeDisplay)bReadByte();
                        clThermostat.enHeatCool = (HeatCool)bReadByte();
                        clThermostat.enHeatCoolMode1 = (HeatCoolMode)bReadByte();
                        clThermostat.enHeatCoolMode2 = (HeatCoolMode)bReadByte();
                        clThermostat.bProportionalCh1 = bReadByte();
                        clThermostat.bIntegralCh1 = bReadByte();
                        clThermostat.bHysteresisCh1 = bReadByte();
                        clThermostat.bProportionalCh2 = bReadByte();
                        clThermostat.bIntegralCh2 = bReadByte();
                        clThermostat.bHysteresisCh2 = bReadByte();
                        clThermostat.bNominalBase = bReadByte();
                        clThermostat.bNominalStandByHeat = bReadByte();
                        clThermostat.bNominalStandByCool = bReadByte();
                        clThermostat.bNominalNightHeat = bReadByte();
                        clThermostat.bNominalNightCool = bReadByte();
                        clThermostat.bFrostProtectionLevel = bReadByte();
                        clThermostat.bHeatProtectionLevel = bReadByte();
                        clThermostat.bDeadZoneHeatCool = bReadByte();
                        clThermostat.bLevelGap = bReadByte();
                        clThermostat.enThermostatInputObjects = (ThermostatInputObjects)bReadByte();
                        clThermostat.enHeatCoolMapping = (HeatCoolMapping)bReadByte();
                        clThermostat.enSwitchHeatCool = (SwitchHeatCool)bReadByte();
                        clThermostat.bComfortExtension = bReadByte();
                        clThermostat.enStartUpMode = (SetPointMode)bReadByte();
                        clThermostat.boValveProtection = (bReadByte() != 0);
                        clThermostat.bValveOnTime = bReadByte();
                        clThermostat.boExternalTempSensor = (bReadByte() != 0);
                        clThermostat.enDeltaTempAutoSend = (DeltaTempAutoSend)bReadByte();
                        clThermostat.enOffsetSign = (OffsetSign)bReadByte();
                        clThermostat.bTempOffset = bReadByte();
                        clThermostat.enTempCycleTime = (OutputCycleTime)bReadByte();
                        clThermostat.enControlOutputCh1 = (InputOutputLogic)bReadByte();
                        clThermostat.enControlOutputCh2 = (InputOutputLogic)bReadByte();
                        clThermostat.bControlValueAutoSend = bReadByte();
                        clThermostat.enControlValueCycleTime = (ControlValueCycleTime)bReadByte();
                        clThermostat.enOutputCycleTime = (OutputCycleTime)bReadByte();
                        clThermostat.enOutputFilter = (OuputFilter)bReadByte();
                        clThermostat.bOutputMinCh1 = bReadByte();
                        clThermostat.bOutputMaxCh1 = bReadByte();
                        clThermostat.bOutputMinCh2 = bReadByte();
                        clThermostat.bOutputMaxCh2 = bReadByte();
                        clThermostat.boNominalBaseReceive = (bReadByte() != 0);
                        clThermostat.boNominalAdjust = (bReadByte() != 0);
                        clThermostat.bNominalRiseHeatMax = bReadByte();
                        clThermostat.bNominalSinkHeatMax = bReadByte();
                        clThermostat.bNominalRiseCoolMax = bReadByte();
                        clThermostat.bNominalSinkCoolMax = bReadByte();
                        clThermostat.enStepSize = (StepSize)bReadByte();
                        clThermostat.boFanActive = (bReadByte() != 0);
                        clThermostat.enFanAutomaticHeat = (FanAutomatic)bReadByte();
                        clThermostat.enFanAutomaticCool = (FanAutomatic)bReadByte();
                        clThermostat.bFanMinOutput = bReadByte();
                        clThermostat.bFanMaxOutput = bReadByte();
                        clThermostat.bFanLevelMinMed = bReadByte();
                        clThermostat.bFanLevelMedMax = bReadByte();
                        clThermostat.bFanHysteresis = bReadByte();
                        clThermostat.bAfterVentilation = bReadByte();
                        clThermostat.enWarmStartMode = (WarmStartMode)bReadByte();
                        clThermostat.bWarmStartTemperatur = bReadByte();
                        clThermostat.bWarmStartDelay = bReadByte();
                        clThermostat.boFanCyclicOn = (bReadByte() != 0);
                        clThermostat.bFanCyclicOffTime = bReadByte();
                        clThermostat.bFanCyclicOnTime = bReadByte();
                        // The last four bytes are the object references, completing the 68.
                        clThermostat.wObjectReferenceExternal = wReadWord();
                        clThermostat.wObjectReferenceInternal = wReadWord();

                        clParent.clInteractionUnits.Add(clThermostat);

                        // Update current address
                        m_wCurrentBlockAddress += 68;

                        // Read child block information
                        clParent.wScannedChildBlockSize += (UInt16)(clThermostat.wBlockSize + 2);
                        // The thermostat adds 73 to its parent.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Scan next level
                                ReadBlock(clParent);
                            }
                            else
                            {
                                throw new Exceptions.ConfigurationException("Scanned child block size overflow in parameter block: " + clParent.enParamDesc);
                            }
                        }
                        break;
                    #endregion

                    // An unknown descriptor stops the whole Read; the message shows the raw byte
                    // in hex.
                    default:
                        throw new Exceptions.ConfigurationException("Unknown parameter descriptor: 0x" + bParamDescContent.ToString("X"));
                }
            }

            catch (Exception e)
            {
                string strException = "Reading configuration block failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Replaces the whole content of a text resource file with strText as a single UTF-8 line,
        /// either in one language folder or, when bLanguageID is 0xFF, in every sub-directory of
        /// txt. Only files on disk change; texts already resolved into the loaded objects keep
        /// their old values until Read runs again.
        /// </summary>
        public void ChangeText(UInt16 wTextReference, string strText, Byte bLanguageID)
        {
            try
            {
                // 0xFFFF means no text and has no file, so it is rejected.
                if (wTextReference != 0xFFFF)
                {
                    #region Change Text
                    
                    string strResouceFileName = "X" + wTextReference.ToString("X4") + ".txt";
                    string strResouceFilePath = m_strDirectoryConfigurationData + @"\txt\";

                    if (bLanguageID != 0xFF)
                    {
                        // The byte ID is formatted with four hex digits like the language path, so
                        // language 7 gives X0007\; only IDs up to 0xFE reach this branch, because
                        // 0xFF selects all languages.
                        string subDir = "X" + bLanguageID.ToString("X4") + @"\";
                        string path = strResouceFilePath + subDir + strResouceFileName;

                        // The file must already exist, as this method never creates text files;
                        // the message names only the file, not the language folder.
                        if (!File.Exists(path))
                        {
                            throw new Exceptions.ConfigurationException("File does not exist: " + strResouceFileName);
                        }

                        // The writer is opened with append set to false, so the file is truncated
                        // and rewritten.
                        using (StreamWriter clResouceFileStream = new StreamWriter(path, false, System.Text.Encoding.UTF8))
                        {
                            clResouceFileStream.WriteLine(strText);
                        }
                    }
                    else
                    {
                        // Every sub-directory of txt is treated as a language folder, including
                        // X0000 if it exists.
                        string[] languageDirectories = Directory.GetDirectories(strResouceFilePath);
                        foreach (string languageDirectory in languageDirectories)
                        {
                            string path = Path.Combine(languageDirectory, strResouceFileName);

                            // Folders are handled in the order returned, so if one lacks the file,
                            // the folders handled before it have already been rewritten.
                            if (!File.Exists(path))
                            {
                                throw new Exceptions.ConfigurationException("File does not exist: " + strResouceFileName);
                            }

                            using (StreamWriter clResouceFileStream = new StreamWriter(path, false, System.Text.Encoding.UTF8))
                            {
                                clResouceFileStream.WriteLine(strText);
                            }
                        }
                    }
                    
                    #endregion
                }
                else
                {
                    // Reached only for reference 0xFFFF.
                    throw new Exceptions.ConfigurationException("Invalid Text reference: " + wTextReference.ToString());
                }
            }
            catch (Exception e)
            {
                string strException = "Changing text failed!";
                throw new Exceptions.ConfigurationException(strException, e);
            }
        }

        /// <summary>
        /// Copies a fixed set of values from the loaded objects back into config.hex: language ID,
        /// brightness and standby values, button feedback and time settings from GeneralSettings,
        /// the presence simulation recording mode, each timer switch time's value, time and
        /// weekday, the alarm volume and every scene value. Each byte is addressed as a block
        /// address recorded by Read plus a fixed offset, so Read must have run on the same file.
        /// </summary>
        public void Write()
        {
            // Starts empty so the catch and finally blocks can test it with File.Exists before a
            // temporary file is chosen; File.Exists returns false for an empty path.
            string strTemporaryFile = "";
            try
            {
                m_clLogFile.WriteLine(ToString() + ".Write()", LogCategory.INFO);

                // Get objects
                if (clPages.Count == 0)
                {
                    Exceptions.ConfigurationException e = new Exceptions.ConfigurationException("In-memory object representation of the ETS configuration is empty. Read() must be called before.");
                    throw e;
                }

                // If several units of one type exist across pages, the loops below keep the last
                // one found, and only that one is written.
                GeneralSettings clGeneralSettings = null;
                PresenceSimulation clPresenceSimulation = null;
                TimerModule clTimerModule = null;
                AlarmModule clAlarmModule = null;
                SceneConfiguration clSceneConfiguration = null;

                // Maps an absolute address to the byte to store there. Adding the same address
                // twice throws, so two fields cannot claim one byte.
                Dictionary<UInt16, Byte> aclMemoryToBeWritten = new Dictionary<ushort, byte>();

                foreach (Page clPage in clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(GeneralSettings))
                        {
                            clGeneralSettings = (GeneralSettings)clInteractionUnit;
                        }
                    }
                }
                foreach (Page clPage in clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(PresenceSimulation))
                        {
                            clPresenceSimulation = (PresenceSimulation)clInteractionUnit;
                        }
                    }
                }
                foreach (Page clPage in clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(TimerModule))
                        {
                            clTimerModule = (TimerModule)clInteractionUnit;
                        }
                    }
                }
                foreach (Page clPage in clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(AlarmModule))
                        {
                            clAlarmModule = (AlarmModule)clInteractionUnit;
                        }
                    }
                }
                foreach (Page clPage in clPages)
                {
                    foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
                    {
                        if (clInteractionUnit.GetType() == typeof(SceneConfiguration))
                        {
                            clSceneConfiguration = (SceneConfiguration)clInteractionUnit;
                        }
                    }
                }

                // GeneralSettings is required; without it Write fails before the file is touched.
                if (clGeneralSettings != null)
                {
                    m_clLogFile.WriteLine(ToString() + ".Write(); GeneralSettings; address: 0x" + clGeneralSettings.wAddress.ToString("X4")
                            + "; caption: " + clGeneralSettings.strCaption + "; parameter descriptor: " + clGeneralSettings.enParamDesc
                            + "; block size: " + clGeneralSettings.wBlockSize, LogCategory.INFO);

                    // The language ID goes to offsets 11 and 12 of the GeneralSettings block, high
                    // byte first, the order wReadWord used. With the block at 0x4810 and ID 0x0007
                    // this stores 0x00 at 0x481B and 0x07 at 0x481C.
                    UInt16 wAddressLanguageIDHigh = (UInt16)(clGeneralSettings.wAddress + 11);
                    Byte bLanguageIDHigh = (Byte)(clGeneralSettings.wLanguageID >> 8);
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressLanguageIDHigh, bLanguageIDHigh);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressLanguageIDHigh.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }

                    UInt16 wAddressLanguageIDLow = (UInt16)(clGeneralSettings.wAddress + 11 + 1);
                    Byte bLanguageIDLow = (Byte)clGeneralSettings.wLanguageID;
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressLanguageIDLow, bLanguageIDLow);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressLanguageIDLow.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }

                    // Offsets 34 to 37 hold the active brightness, standby mode, standby timeout
                    // and standby brightness read by ReadBlock; enum values are narrowed back to
                    // one byte each.
                    UInt16 wAddressBrightnessActive = (UInt16)(clGeneralSettings.wAddress + 34);
                    Byte bBrightnessActive = clGeneralSettings.bBrightnessActive;
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressBrightnessActive, bBrightnessActive);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressBrightnessActive.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }

                    UInt16 wAddressStandByMode = (UInt16)(clGeneralSettings.wAddress + 35);
                    Byte bStandByMode = (Byte)clGeneralSettings.enStandByMode;
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressStandByMode, bStandByMode);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressStandByMode.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }

                    UInt16 wAddressStandByTimeout = (UInt16)(clGeneralSettings.wAddress + 36);
                    Byte bStandByTimeout = (Byte)clGeneralSettings.enStandByTimeout;
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressStandByTimeout, bStandByTimeout);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressStandByTimeout.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }

                    UInt16 wAddressBrightnessStandBy = (UInt16)(clGeneralSettings.wAddress + 37);
                    Byte bBrightnessStandBy = clGeneralSettings.bBrightnessStandBy;
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressBrightnessStandBy, bBrightnessStandBy);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressBrightnessStandBy.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }

                    // Night brightness at offset 51.
                    UInt16 wAddressBrightnessNightReduction = (UInt16)(clGeneralSettings.wAddress + 51);
                    Byte bBrightnessNightReduction = clGeneralSettings.bBrightnessNightReduction;
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressBrightnessNightReduction, bBrightnessNightReduction);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressBrightnessNightReduction.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }

                    UInt16 wAddressButtonFeedback = (UInt16)(clGeneralSettings.wAddress + 52);
                    // Convert.ToByte turns true into 1 and false into 0, so a flag read as any
                    // non-zero value is written back as 1.
                    Byte bButtonFeedback = Convert.ToByte(clGeneralSettings.boButtonFeedback);
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressButtonFeedback, bButtonFeedback);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressButtonFeedback.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }

                    UInt16 wAddressButtonFeedbackVolume = (UInt16)(clGeneralSettings.wAddress + 53);
                    Byte bButtonFeedbackVolume = (Byte)clGeneralSettings.enButtonFeedbackVolume;
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressButtonFeedbackVolume, bButtonFeedbackVolume);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressButtonFeedbackVolume.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }

                    // Offsets 55 and 56 are the summer/winter adjustment and time synchronisation
                    // flags; offset 54, the clock view mode, is left as it is.
                    UInt16 wAddressAutomaticSummerWinterAdjust = (UInt16)(clGeneralSettings.wAddress + 55);
                    Byte bAutomaticSummerWinterAdjust = Convert.ToByte(clGeneralSettings.boAutomaticSummerWinterAdjust);
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressAutomaticSummerWinterAdjust, bAutomaticSummerWinterAdjust);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressAutomaticSummerWinterAdjust.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }

                    UInt16 wAddressTimeSynchronisation = (UInt16)(clGeneralSettings.wAddress + 56);
                    Byte bTimeSynchronisation = Convert.ToByte(clGeneralSettings.boTimeSynchronisation);
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressTimeSynchronisation, bTimeSynchronisation);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressTimeSynchronisation.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }
                }
                else
                {
                    Exceptions.ConfigurationException e = new Exceptions.ConfigurationException("GeneralSettings not found.");
                    throw e;
                }

                if (clPresenceSimulation != null)
                {
                    m_clLogFile.WriteLine(ToString() + ".Write(); PresenceSimulation; address: 0x" + clPresenceSimulation.wAddress.ToString("X4")
                        + "; caption: " + clPresenceSimulation.strCaption + "; parameter descriptor: " + clPresenceSimulation.enParamDesc
                        + "; block size: " + clPresenceSimulation.wBlockSize, LogCategory.INFO);

                    // Recording mode at offset 6, right after the recording time span at 5.
                    UInt16 wAddressRecordingMode = (UInt16)(clPresenceSimulation.wAddress + 6);
                    Byte bRecordingMode = (Byte)clPresenceSimulation.enRecordingMode;
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressRecordingMode, bRecordingMode);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressRecordingMode.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }
                }
                
                // Timer data is written for every switch time of every channel; null arrays are
                // skipped.
                if (clTimerModule != null)
                {
                    if (clTimerModule.aclChannels != null)
                    {
                        foreach (TimerModule.Channel clTimerModuleChannel in clTimerModule.aclChannels)
                        {
                            if (clTimerModuleChannel.aclSwitchTimes != null)
                            {
                                foreach (TimerModule.SwitchTime clTimerModuleChannelSwitchTime in clTimerModuleChannel.aclSwitchTimes)
                                {
                                    m_clLogFile.WriteLine(ToString() + ".Write(); TimerModule; address: 0x" + clTimerModuleChannelSwitchTime.wAddress.ToString("X4")
                                        + "; caption: " + clTimerModuleChannelSwitchTime.strCaption + "; parameter descriptor: " + clTimerModuleChannelSwitchTime.enParamDesc
                                        + "; block size: " + clTimerModuleChannelSwitchTime.wBlockSize, LogCategory.INFO);
                                    
                                    #region Value
                                    
                                    // Bytes 5 to 8 take abValue[3] down to abValue[0], the reverse
                                    // of how ReadBlock stored them, so the file keeps its original
                                    // byte order.
                                    for (byte b = 0; b < 4; b++)
                                    {
                                        UInt16 wAddressValue = (UInt16)(clTimerModuleChannelSwitchTime.wAddress + 5 + b);
                                        Byte bValue = clTimerModuleChannelSwitchTime.abValue[3 - b];
                                        try
                                        {
                                            aclMemoryToBeWritten.Add(wAddressValue, bValue);
                                        }
                                        catch (ArgumentException e)
                                        {
                                            String strException = "The address: 0x" + wAddressValue.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                                            throw new Exceptions.ConfigurationException(strException, e);
                                        }
                                    }

                                    #endregion
                                
                                    #region Switch Time

                                    // The time is converted back to three bytes and written
                                    // reversed at offsets 9 to 11, mirroring stReadTime.
                                    Byte[] abSwitchTime = ConversionCollection.TypeConversion.abDateTimeToDPT10(clTimerModuleChannelSwitchTime.stSwitchTime);
                                    for (byte b = 0; b < 3; b++)
                                    {
                                        UInt16 wAddressSwitchTime = (UInt16)(clTimerModuleChannelSwitchTime.wAddress + 9 + b);
                                        Byte bSwitchTime = abSwitchTime[2 - b];
                                        try
                                        {
                                            aclMemoryToBeWritten.Add(wAddressSwitchTime, bSwitchTime);
                                        }
                                        catch (ArgumentException e)
                                        {
                                            String strException = "The address: 0x" + wAddressSwitchTime.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                                            throw new Exceptions.ConfigurationException(strException, e);
                                        }
                                    }

                                    #endregion

                                    #region Week Day

                                    // The weekday selection is encoded into one byte at offset 12.
                                    Byte bWeekDay = TimerModule.SwitchTime.WeekDay.BooleanToByte(clTimerModuleChannelSwitchTime.clWeekDay);
                                    UInt16 wAddressWeekDay = (UInt16)(clTimerModuleChannelSwitchTime.wAddress + 12);
                                    Byte bWeekDay1 = bWeekDay;
                                    try
                                    {
                                        aclMemoryToBeWritten.Add(wAddressWeekDay, bWeekDay1);
                                    }
                                    catch (ArgumentException e)
                                    {
                                        String strException = "The address: 0x" + wAddressWeekDay.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                                        throw new Exceptions.ConfigurationException(strException, e);
                                    }
                                    
                                    #endregion
                                }
                            }
                        }
                    }
                }

                if (clAlarmModule != null)
                {
                    m_clLogFile.WriteLine(ToString() + ".Write(); AlarmModule; address: 0x" + clAlarmModule.wAddress.ToString("X4") 
                        + "; caption: " + clAlarmModule.strCaption + "; parameter descriptor: " + clAlarmModule.enParamDesc
                        + "; block size: " + clAlarmModule.wBlockSize, LogCategory.INFO);

                    // Alarm volume at offset 10 of the alarm module block.
                    UInt16 wAddressAlarmModuleVolume = (UInt16)(clAlarmModule.wAddress + 10);
                    Byte bAlarmModuleVolume = (Byte)clAlarmModule.enVolume;
                    try
                    {
                        aclMemoryToBeWritten.Add(wAddressAlarmModuleVolume, bAlarmModuleVolume);
                    }
                    catch (ArgumentException e)
                    {
                        String strException = "The address: 0x" + wAddressAlarmModuleVolume.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                        throw new Exceptions.ConfigurationException(strException, e);
                    }
                }

                if (clSceneConfiguration != null)
                {
                    if (clSceneConfiguration.aclScenes != null)
                    {
                        if (clSceneConfiguration.aclSceneValueObjects != null)
                        {
                            // Scene values are written only when both the scene rows and the
                            // channel types exist. For scene i, value j goes to its SceneValue
                            // block address plus 6 plus j; offset 5 holds the scene ID, which is
                            // not written.
                            for (byte i = 0; i < clSceneConfiguration.aclScenes.Length; i++ )
                            {
                                // Only the first value of each scene is logged, to identify the
                                // block.
                                if(clSceneConfiguration.aclScenes[i].Length > 0)
                                {
                                    m_clLogFile.WriteLine(ToString() + ".Write(); SceneConfiguration; address: 0x" + clSceneConfiguration.aclScenes[i][0].wAddress.ToString("X4")
                                        + "; caption: " + clSceneConfiguration.aclScenes[i][0].strCaption + "; parameter descriptor: " + clSceneConfiguration.aclScenes[i][0].enParamDesc
                                        + "; block size: " + clSceneConfiguration.aclScenes[i][0].wBlockSize, LogCategory.INFO);
                                }
                                
                                for (byte j = 0; j < clSceneConfiguration.aclScenes[i].Length; j++)
                                {
                                    UInt16 wAddressSceneValue = (UInt16)(clSceneConfiguration.aclScenes[i][j].wAddress + 6 + j);
                                    Byte bSceneValue;
                                    // The channel type decides which enum field holds the byte,
                                    // the same choice ReadBlock made.
                                    if (clSceneConfiguration.aclSceneValueObjects[j].enSceneValueType == SceneValueType.Bit1)
                                    {
                                        bSceneValue = (Byte)clSceneConfiguration.aclScenes[i][j].enSceneValue1Bit;
                                    }
                                    else if (clSceneConfiguration.aclSceneValueObjects[j].enSceneValueType == SceneValueType.Width8Bit)
                                    {
                                        bSceneValue = (Byte)clSceneConfiguration.aclScenes[i][j].enSceneValue8Bit;
                                    }
                                    else 
                                    {
                                        throw new Exceptions.ConfigurationException("Unkown scene value datatype: " + clSceneConfiguration.aclSceneValueObjects[j].enSceneValueType);
                                    }
                                    try
                                    {
                                        aclMemoryToBeWritten.Add(wAddressSceneValue, bSceneValue);
                                    }
                                    catch (ArgumentException e)
                                    {
                                        String strException = "The address: 0x" + wAddressSceneValue.ToString("X4") + " already exists in the dictionary: clMemoryToBeWritten";
                                        throw new Exceptions.ConfigurationException(strException, e);
                                    }
                                }
                            }
                        }
                    }
                }
                // With nothing to change the file is left untouched and no temporary copy is made.
                if (aclMemoryToBeWritten.Count > 0)
                {

                    #region Write to configuration data

                    // The temporary name gets extra .tmp suffixes until it does not collide with
                    // an existing file, so config.hex.tmp.tmp is used when config.hex.tmp exists.
                    strTemporaryFile = m_strFileConfigurationData + ".tmp";
                    while (File.Exists(strTemporaryFile))
                    {
                        strTemporaryFile += ".tmp";
                    }
                    // Overwrite is false, so the copy never replaces an existing file.
                    File.Copy(m_strFileConfigurationData, strTemporaryFile, false);

                    // CreateText truncates config.hex, so from here until the loop ends the
                    // original content exists only in the temporary copy, from which the catch
                    // block restores it.
                    using (StreamWriter clWrongConfigurationDataStream = File.CreateText(m_strFileConfigurationData))
                    {
                        using (StreamReader clTemporaryConfigurationDataStream = File.OpenText(strTemporaryFile))
                        {
                            FileRecordHex clHexRecord = new FileRecordHex();
                            // Every record of the copy is parsed and written back, in order,
                            // whether or not it holds a patched byte.
                            while (clTemporaryConfigurationDataStream.EndOfStream == false)
                            {
                                try
                                {
                                    FileCoder.ParseHexFileData(clTemporaryConfigurationDataStream, ref clHexRecord);
                                }
                                catch (Exception e)
                                {
                                    String strException = "Parsing from *.hex file failed.";
                                    throw new Exceptions.ConfigurationException(strException, e);
                                }

                                for (byte i = 0; i < clHexRecord.bDataLength; i++)
                                {
                                    // The absolute address of byte i is the record address plus i;
                                    // a 16-byte record at 0x4810 covers 0x4810 to 0x481F.
                                    UInt16 wAddressOriginal = (UInt16)(clHexRecord.wAddress + i);

                                    Byte bValueWrite;
                                    // Bytes without an entry in the map keep their value from the
                                    // copy.
                                    if (aclMemoryToBeWritten.TryGetValue(wAddressOriginal, out bValueWrite))
                                    {
                                        clHexRecord.abData[i] = bValueWrite;
                                    }
                                }

                                // The record, patched or not, is written to config.hex with the
                                // same address and length.
                                FileCoder.WriteHexFileData(clWrongConfigurationDataStream, clHexRecord);
                            }
                        }
                    }
                    // Logged only after both streams are closed.
                    m_clLogFile.WriteLine(ToString() + ".Write(); successful", LogCategory.INFO);

                    #endregion
                }
                else
                {
                    m_clLogFile.WriteLine(ToString() + ".Write(); no memory to be written", LogCategory.INFO);
                }
            }
            catch (Exception e)
            {
                // On failure the copy, if it exists, is copied back over config.hex before the
                // exception is rethrown wrapped.
                m_clLogFile.WriteLine(ToString() + ".Write(); failed", LogCategory.ERROR);
                if (File.Exists(strTemporaryFile))
                {
                    File.Copy(strTemporaryFile, m_strFileConfigurationData, true);
                }
                string strException = "Writing configuration failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }
            finally
            {
                // The temporary copy is deleted on every path, after success as well as after a
                // restore.
                if (File.Exists(strTemporaryFile))
                {
                    File.Delete(strTemporaryFile);
                }
            }
        }

        /// <summary>
        /// Resets everything Read fills or depends on: the language path and its fallback counter,
        /// the state machine numbering, the reader state, the parent list and the pages. It does
        /// not touch the files, the directories or the log file.
        /// </summary>
        public void Clear()
        {
            #region Clear

            try
            {
                m_clLogFile.WriteLine(ToString() + ".Clear()", LogCategory.INFO);
                
                // With the language path null again, the next Read gets a fresh allowance of two
                // fallback lookups.
                m_strLanguagePath = null;
                m_bUnInitializedLanguagePathHitCount = 0;

                // Numbering restarts at 0, so instance numbers from an earlier Read are given out
                // again.
                m_wStateMachineInstance = 0;

                m_wCurrentBlockAddress = 0;
                m_clHexRecord = new FileRecordHex();
                m_wHexRecordCurrentPosition = 0;
                
                m_clFileConfigurationDataStream = null;
                // New lists are created rather than cleared, so references to the earlier lists
                // held elsewhere keep their content.
                m_clParentList = new List<InteractionUnit>();
                clPages = new List<Page>();
            }
            catch (Exception e)
            {
                string strException = "Clearing configuration failed.";
                throw new Exceptions.ConfigurationException(strException, e);
            }

            #endregion
        }
    }
}
