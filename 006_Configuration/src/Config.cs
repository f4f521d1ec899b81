/*
 * Turns the config.hex records in a configuration directory into a tree of pages and interaction
 * units, resolves their captions from per-language text files, and can patch chosen edited values
 * back into the file. Read clears all parse state, checks the header at 0x4800, then walks
 * size-prefixed blocks through the recursive ReadBlock. ReadBlock pulls bytes through bReadByte
 * and wReadWord from one shared record cursor and keeps m_wCurrentBlockAddress in step by hand.
 * Write needs a prior Read: it finds edited fields by fixed offsets from stored block addresses
 * and rebuilds the file from a backup copy. Every method wraps its failures in
 * ConfigurationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using ConversionCollection;
using FileHandling.Coding;
using FileHandling.Logging;
using Configuration.Exceptions;

namespace Configuration
{
    /// <summary>
    /// Specifies class Config.
    /// </summary>
    public class Config
    {
        #region Constants

        /// <summary>
        /// Constant for invisible text.
        /// </summary>
        private const string m_cstrEtsInvisiblePrefix = "$Invisible$";

        /// <summary>
        /// Address where GeneralSettings always starts.
        /// This is defined this way because the compiler will fill the most upper bytes
        /// of the USR1 segment with a software version descriptor.
        /// </summary>
        private const ushort m_cwConfigurationStartAddress = 0x4800; // 18432

        /// <summary>
        /// Constant for the bytes representing the block size at start indicator.
        /// </summary>
        private const ushort m_cwBlockSizeStartIndicator = 11;

        /// <summary>
        /// Constant for the bytes representing the block size at start indicator without length.
        /// </summary>
        private const ushort m_cwBlockSizeStartIndicatorWithoutLength = 9;

        /// <summary>
        /// Constant for the bytes representing the block size at start indicator without header.
        /// </summary>
        private const ushort m_cwBlockSizeStartIndicatorWithoutHeader = 6;

        /// <summary>
        /// Constant for the maximum number of the languages path is not initializad counts.
        /// </summary>
        private const byte m_cbUnInitializedLanguagePathHitCountMax = 2;

        /// <summary>
        /// Constant for the maximum number of state machine instances.
        /// </summary>
        private const ushort cwStateMachineInstancesMax = 254;

        #endregion // Constants

        #region Fields and properties

        /// <summary>
        /// Constant for the expected configuration version.
        /// </summary>
        public static ushort cwExpectedConfigurationVersion = 0x0202;

        /// <summary>
        /// Constant for the file name of the configuration data.
        /// </summary>
        private const string m_cstrFileNameConfigurationData = "config.hex";

        /// <summary>
        /// Constant for the file name of the log file.
        /// </summary>
        private const string m_cstrFileNameLogFile = "LogFile.txt";

        /// <summary>
        /// Specifies the language path.
        /// </summary>
        private string m_strLanguagePath; // can be null in case of GeneralSettings Block has not yet been read

        /// <summary>
        /// Specifies how often the language path has been tried but not yet initialized.
        /// </summary>
        private byte m_bUnInitializedLanguagePathHitCount; // can't exceed m_cbUnInitializedLanguagePathHitCountMax

        /// <summary>
        /// Specifies the last used state machine instance. It is increased with each state machine creation.
        /// </summary>
        private ushort m_wStateMachineInstance;

        /// <summary>
        /// Specifies the current block address scanned when Read() is called.
        /// </summary>
        private ushort m_wCurrentBlockAddress;

        /// <summary>
        /// Instance of the last read hex record.
        /// </summary>
        private FileRecordHex m_clHexRecord;

        /// <summary>
        /// Specifies the current position in the current data record while parsing.
        /// </summary>
        private ushort m_wHexRecordCurrentPosition;

        /// <summary>
        /// Instance of the configuration data stream.
        /// </summary>
        private StreamReader m_clFileConfigurationDataStream;

        /// <summary>
        /// Instance of the parent list containing all configuration blocks which are parents of other blocks.
        /// </summary>
        private List<InteractionUnit> m_clParentList;

        /// <summary>
        /// Manufacturer Code read from configuration memory.
        /// </summary>
        public ushort wManufacturerCode;

        /// <summary>
        /// Application ID read from configuration memory.
        /// </summary>
        public ushort wApplicaitonId;

        /// <summary>
        /// Instance of the pages.
        /// </summary>
        public List<Page> clPages;

        /// <summary>
        /// Specifies the name of the base directory.
        /// </summary>
        private string m_strDirectoryBase;

        /// <summary>
        /// Specifies the name of the configuration data directory.
        /// </summary>
        private string m_strDirectoryConfigurationData;

        /// <summary>
        /// Specifies the name of the configuration data file.
        /// </summary>
        private string m_strFileConfigurationData;

        /// <summary>
        /// Specifies the instance of the log file.
        /// </summary>
        private FileLoggerTxt m_clLogFile;

        /// <summary>
        /// Specifies if controls have been added.
        /// </summary>
        private bool m_boControlsAdded;

        #endregion // Fields and properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Config"/> class.
        /// </summary>
        /// <param name="strDirectoryConfigurationData">Is the configuration data directory name.</param>
        /// <param name="strDirectoryBase">Is the directory name of the base directory.</param>
        public Config(string strDirectoryConfigurationData, string strDirectoryBase, LogLevel enLogLevel)
        {
            // Any failure in this block is wrapped again by the catch below, including the
            // ConfigurationExceptions thrown for a missing directory or file. Callers therefore
            // see "Creating configuration failed." and find the specific reason as the inner
            // exception.
            try
            {
                // The configuration directory must already exist. Unlike the base directory
                // further down, it is never created here, because the data file inside it has to
                // be present too.
                if (Directory.Exists(strDirectoryConfigurationData))
                {
                    m_strDirectoryConfigurationData = strDirectoryConfigurationData;
                }
                else
                {
                    throw new ConfigurationException("The directory of configuration data does not exist: " +
                        strDirectoryConfigurationData);
                }

                // The data file name is fixed, so the directory must contain config.hex. Read
                // opens this path, Write rewrites it, and on failure Write restores it from a
                // backup.
                m_strFileConfigurationData = Path.Combine(
                    m_strDirectoryConfigurationData, m_cstrFileNameConfigurationData);

                // Checking the file here makes a wrong directory fail at construction rather than
                // on the first call to Read.
                if (!File.Exists(m_strFileConfigurationData))
                {
                    throw new ConfigurationException("The file of configuration data does not exist: " +
                        m_strFileConfigurationData);
                }

                // The base directory only has to hold the log file, so it is created on demand.
                // Directory.CreateDirectory also creates any missing parent folders on the way.
                if (!Directory.Exists(strDirectoryBase))
                {
                    Directory.CreateDirectory(strDirectoryBase);
                }

                m_strDirectoryBase = strDirectoryBase;

                // These parse-state fields get the same starting values that Clear assigns. A new
                // instance and a cleared one therefore behave alike when Read runs.
                m_strLanguagePath = null;
                m_bUnInitializedLanguagePathHitCount = 0;
                m_wStateMachineInstance = 0;
                m_wCurrentBlockAddress = 0;
                m_clHexRecord = new FileRecordHex();
                m_wHexRecordCurrentPosition = 0;
                // No stream is open yet. Read sets this field only inside its using block, and
                // every byte-reading helper reads through it.
                m_clFileConfigurationDataStream = null;
                m_clParentList = new List<InteractionUnit>();
                clPages = new List<Page>();

                // The logger is created only after the directory checks, so it always lands in an
                // existing base directory. The dashed line marks where this instance's entries
                // begin.
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
                m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.Debug);
            }
            catch (Exception ex)
            {
                string strMessage = "Creating configuration failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        }

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Moves the current position in the ETS configuration stream to a given address.
        /// </summary>
        /// <param name="wAddress">Is the address to which to move.</param>
        private void MoveToAddress(ushort wAddress)
        {
            try
            {
                // Records are parsed forward until the current one ends at or past the target.
                // Example: with a record at 0x47F0 of length 16 and a target of 0x4800, 0x47F0 +
                // 16 is not below 0x4800, so parsing stops at that record.
                while (m_clHexRecord.wAddress + m_clHexRecord.bDataLength < wAddress)
                {
                    // Each call loads the next record from the shared stream into m_clHexRecord.
                    // bReadByte and wReadWord advance the same cursor, so movement is only ever
                    // forward and an earlier record cannot be reached again.
                    FileCoder.ParseHexFileData(m_clFileConfigurationDataStream, ref m_clHexRecord);
                }

                // The offset may equal the record length: in the 0x47F0 example it becomes 16. The
                // next bReadByte or wReadWord then finds the record exhausted and switches to the
                // following record, so reading still begins at the target address.
                m_wHexRecordCurrentPosition = (ushort)(wAddress - m_clHexRecord.wAddress);
            }
            catch (Exception ex)
            {
                string strMessage = "Moving to address failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // MoveToAddress()

        /// <summary>
        /// As new scene values in change value of actors do not update the scene datapoints insided timer channels scene 
        /// values are updated here.
        /// </summary>
        private void OldSceneConceptSupportForTimerModule()
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".OldSceneConceptSupportForTimerModule()", LogCategory.Debug);

                // Both searches keep the last match in page order. When several pages hold a
                // GeneralSettings or a TimerModule, only the final one is used.
                GeneralSettings clGeneralSettings = null;
                TimerModule clTimerModule = null;

                // Only the direct units of pages are scanned. ReadBlock accepts GeneralSettings
                // and TimerGeneral blocks only with a page as parent, so this flat scan reaches
                // every instance of both types.
                foreach (Page clPageTemp in clPages)
                {
                    foreach (InteractionUnit clInteractionUnitTemp in clPageTemp.clInteractionUnits)
                    {
                        // GetType equality matches the exact class only. An instance of a derived
                        // class would not be picked up here.
                        if (clInteractionUnitTemp.GetType() == typeof(GeneralSettings))
                        {
                            clGeneralSettings = (GeneralSettings)clInteractionUnitTemp;
                        }
                        else if (clInteractionUnitTemp.GetType() == typeof(TimerModule))
                        {
                            clTimerModule = (TimerModule)clInteractionUnitTemp;
                        }
                    }
                }

                // Read always calls this method at its end. A configuration without
                // GeneralSettings therefore fails the whole Read here, after every block has
                // already been parsed.
                if (clGeneralSettings == null)
                {
                    throw new ConfigurationException("GeneralSettings not found.");
                }

                // Nothing happens for any other scene philosophy, or when no TimerModule exists.
                // In those cases the timer's state-machine map is left as it was.
                if (clGeneralSettings.enScenePhilosophy == ScenePhilosophy.OldConcept &&
                    clTimerModule != null)
                {
                    // The synthetic page is hidden and marked PageInternal. It is appended to
                    // clPages only if at least one scene channel produced a button.
                    Page clPage = new Page();
                    clPage.enParamDesc = ParamDesc.PageInternal;
                    clPage.strCaption = "Internal generated page. Old scene concept support for timer module.";
                    clPage.boVisible = false;

                    // Maps each channel's external scene object to the state machine instance
                    // assigned to its hidden button. The map is handed to the timer module
                    // together with the page.
                    Dictionary<ushort, ushort> clStateMachineInstancesByExternalObjects = 
                        new Dictionary<ushort,ushort>();

                    // Channels are visited in array order, which is file order, because ReadBlock
                    // appends each TimerChannel block at the end of aclChannels.
                    foreach (TimerModule.Channel clChannelTemp in clTimerModule.aclChannels)
                    {
                        // Channels with any other function produce no button and use no instance
                        // number.
                        if (clChannelTemp.enTimeChannelFunction == TimeChannelFunc.Scene)
                        {
                            byte bButtonNumber;

                            // Only Scene1 to Scene8 are accepted. Any other scene function on a
                            // scene channel makes the whole Read fail.
                            switch (clChannelTemp.enSceneFunction)
                            {
                            case ButtonFunction.Scene1:
                            case ButtonFunction.Scene2:
                            case ButtonFunction.Scene3:
                            case ButtonFunction.Scene4:
                            case ButtonFunction.Scene5:
                            case ButtonFunction.Scene6:
                            case ButtonFunction.Scene7:
                            case ButtonFunction.Scene8:
                                // The button number is the enum's underlying byte minus 48, and
                                // the caption adds 1 back. If that byte were 50, bButtonNumber
                                // would be 2 and the caption would read "Button for old scene
                                // number 3".
                                bButtonNumber = (byte)((byte)clChannelTemp.enSceneFunction - 48);
                                break;

                            default:
                                throw new ConfigurationException("Not supported scene function: " + 
                                    clChannelTemp.enSceneFunction);
                            }

                            // Each hidden button carries the channel's scene function and external
                            // object reference. Its other fields keep whatever a new TButton
                            // holds.
                            TButton clButton = new TButton();
                            clButton.enParamDesc = ParamDesc.Button;
                            clButton.strCaption = "Button for old scene number " + (bButtonNumber + 1);
                            clButton.boVisible = false;
                            clButton.enFunction = clChannelTemp.enSceneFunction;

                            // UInt16.MaxValue marks an unset reference. A scene channel without an
                            // external object therefore fails the read instead of producing a
                            // button.
                            if (clChannelTemp.wObjectReferenceExternal != UInt16.MaxValue)
                            {
                                clButton.wObjectReferenceExternal = clChannelTemp.wObjectReferenceExternal;
                            }
                            else
                            {
                                throw new ConfigurationException("Invalid reference for scene communication object.");
                            }

                            // state machines of old scene concept have the same instance numbers as the communication objects of scene concept
                            if (m_wStateMachineInstance >= cwStateMachineInstancesMax)
                            {
                                throw new ConfigurationException("State machine instance number overflow.");
                            }

                            // The counter continues from where ReadBlock left it, so hidden
                            // buttons always get numbers after every regular button. Example: with
                            // the counter at 253, this button takes 253, and a further scene
                            // channel hits the limit check and throws.
                            clButton.wStateMachineInstance = m_wStateMachineInstance;
                            m_wStateMachineInstance++;

                            try
                            {
                                // Dictionary.Add throws ArgumentException on a duplicate key. Two
                                // scene channels that share one external object are rejected, with
                                // the object number in the message.
                                clStateMachineInstancesByExternalObjects.Add(clButton.wObjectReferenceExternal, clButton.wStateMachineInstance);
                            }
                            catch (ArgumentException ex)
                            {
                                string strMessage = "Communication object: " + clButton.wObjectReferenceExternal + 
                                    " already exists in the dictionary: clStateMachineInstancesByExternalObjects"; 
                                throw new ConfigurationException(strMessage, ex);
                            }

                            clPage.clInteractionUnits.Add(clButton);
                        }
                    } // foreach channel

                    // The map is attached only together with the page. If no channel was a scene
                    // channel, neither the page nor the map is stored.
                    if (clPage.clInteractionUnits.Count > 0)
                    {
                        clPages.Add(clPage);
                        clTimerModule.clStateMachineInstancesByExternalObjects = clStateMachineInstancesByExternalObjects;
                    }
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Old scene concept support for timer module failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // OldSceneConceptSupportForTimerModule()

        /// <summary>
        /// Reads byte from "*.hex" file and parses trough additional data records if needed.
        /// </summary>
        /// <returns>Dtored hex value.</returns>
        private byte bReadByte()
        {
            try
            {
                // Fast path: the cursor still points inside the current record's data, so the byte
                // is taken directly and the cursor moves by one.
                if (m_wHexRecordCurrentPosition < m_clHexRecord.bDataLength)
                {
                    byte bHexValue = m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                    m_wHexRecordCurrentPosition++;

                    return bHexValue;
                }
                
                // switch to next data record

                FileCoder.ParseHexFileData(m_clFileConfigurationDataStream, ref m_clHexRecord);
                // A parsed record with zero data bytes is treated as the end of the data. At that
                // point m_clHexRecord already holds the empty record, so the previous data cannot
                // be read again.
                if (m_clHexRecord.bDataLength > 0)
                {
                    // Reading continues at offset 0 of the new record regardless of its address.
                    // Bytes are therefore consumed strictly in file order, and
                    // m_wCurrentBlockAddress only stays correct when consecutive records continue
                    // each other's addresses.
                    m_wHexRecordCurrentPosition = 0;
                    byte bHexValue = m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                    m_wHexRecordCurrentPosition++;

                    return bHexValue;
                } // if next data record valid

                // no more data records to read
                throw new ConfigurationException("Error no more data records to read !");
            }
            catch (Exception ex)
            {
                string strMessage = "Reading byte failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // bReadByte()

        /// <summary>
        /// Reads word from file configuration data and parses thru additional data records if needed.
        /// </summary>
        /// <returns>Dtored hex value.</returns>
        private ushort wReadWord()
        {
            try
            {
                // Words are stored high byte first, so bytes 0x12 then 0x34 yield 0x1234. Three
                // paths handle the cases: both bytes in this record, a word split across two
                // records, and a word starting in the next record.
                if (m_wHexRecordCurrentPosition < m_clHexRecord.bDataLength)
                {
                    byte byHexValueHigh = m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                    m_wHexRecordCurrentPosition++;

                    // This branch is taken when the high byte was the record's last byte. The low
                    // byte must then come from the start of the next record.
                    if (m_wHexRecordCurrentPosition < m_clHexRecord.bDataLength)
                    {
                        byte byHexValueLow = m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                        m_wHexRecordCurrentPosition++;

                        // 0x12 << 8 gives 0x1200, and adding 0x34 gives 0x1234. The int result
                        // always fits the ushort cast because both parts are single bytes.
                        return (ushort)((byHexValueHigh << 8) + byHexValueLow);
                    } // if both bytes might be read
                    else
                    {
                        // Parsing replaces m_clHexRecord, but byHexValueHigh was already copied
                        // out. The split word therefore still combines the correct two bytes.
                        FileCoder.ParseHexFileData(m_clFileConfigurationDataStream, ref m_clHexRecord);
                        if (m_clHexRecord.bDataLength > 0)
                        {
                            m_wHexRecordCurrentPosition = 0;
                            byte byHexValueLow = m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                            m_wHexRecordCurrentPosition++;

                            return (ushort)((byHexValueHigh << 8) + byHexValueLow);
                        } // if next data record valid
                        else
                        {
                            throw new ConfigurationException("Error no more data records to read !");
                        }
                    } // if second byte in next data record
                } // if first byte in actual data record
                else
                {
                    // The current record was exhausted before the word started, so both bytes come
                    // from the beginning of the next record.
                    FileCoder.ParseHexFileData(m_clFileConfigurationDataStream, ref m_clHexRecord);
                    if (m_clHexRecord.bDataLength > 0)
                    {
                        m_wHexRecordCurrentPosition = 0;
                        byte byHexValueHigh = m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                        m_wHexRecordCurrentPosition++;
                        byte byHexValueLow = m_clHexRecord.abData[m_wHexRecordCurrentPosition];
                        m_wHexRecordCurrentPosition++;

                        return (ushort)((byHexValueHigh << 8) + byHexValueLow);
                    } // if next data record valid
                    else
                    {
                        throw new ConfigurationException("Error no more words records to read !");
                    }
                } // if first byte in next record
            }
            catch (Exception ex)
            {
                string strMessage = "Reading word failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // wReadWord()

        /// <summary>
        /// Reads double word from *.hex configuration data stream and thru addtional lines if needed.
        /// </summary>
        /// <returns>Dtore hex value.</returns>
        private uint dwReadDoubleWord()
        {
            try
            {
                // The first word becomes the upper half: words 0x0001 then 0x0002 give 0x00010002.
                // Either word may itself cross a record boundary inside wReadWord.
                ushort wValue1 = wReadWord();
                ushort wValue2 = wReadWord();

                // Casting to uint before the shift keeps the whole expression unsigned. It can be
                // returned without further conversion, and a high word of 0x8000 yields
                // 0x80000000.
                return (((uint)wValue1 << 16) + wValue2);
            }
            catch (Exception ex)
            {
                string strMessage = "Reading double word failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // dwReadDoubleWord()

        /// <summary>
        /// Reads float from *.hex configuration data stream and thru additional lines if needed.
        /// </summary>
        /// <returns>Dtore hex value.</returns>
        private float flReadFloat()
        {
            float flValue;

            try
            {
                // The four bytes are stored in reverse of stream order: the first byte read lands
                // at index 3 and the last at index 0. The array is then converted by
                // TypeConversion.dByteArrayToDouble and narrowed to float.
                byte[] abyUnConvertedValue = new byte[4];
                abyUnConvertedValue[3] = bReadByte();
                abyUnConvertedValue[2] = bReadByte();
                abyUnConvertedValue[1] = bReadByte();
                abyUnConvertedValue[0] = bReadByte();

                flValue = (float)TypeConversion.dByteArrayToDouble(abyUnConvertedValue);

                return flValue;
            }
            catch (Exception ex)
            {
                string strMessage = "Reading float failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // flReadFloat()

        /// <summary>
        /// Resolves the string resource.
        /// </summary>
        /// <param name="wStringResourceReference">Is the string resource reference.</param>
        /// <returns>Is the string resource.</returns>
        private string strResolveStringResource(ushort wStringResourceReference)
        {
            string strStringResource, strStringPath, strStringPathBase, strStringPathLanguageDefault;

            try
            {
                // UInt16.MaxValue marks an absent text. It yields an empty string without touching
                // the file system or the default-path counter.
                if (wStringResourceReference != UInt16.MaxValue)
                {
                    // Reference 0x001A becomes the file name X001A.txt. X4 pads the value to four
                    // upper-case hex digits.
                    strStringPath = "X" + wStringResourceReference.ToString("X4") + ".txt";
                    // Paths are joined with backslashes by plain concatenation, giving <config
                    // dir>\txt\<language folder>\X<ref>.txt. ChangeText and strGetLanguageName
                    // build paths the same way.
                    strStringPathBase = m_strDirectoryConfigurationData + @"\txt\";
                    strStringPathLanguageDefault = "X0000" + @"\";

                    // Once GeneralSettings has set the language path, every later lookup uses that
                    // folder. The GeneralSettings and AlarmGeneral cases switch it to X0000\
                    // briefly for single texts and then restore it.
                    if (m_strLanguagePath != null)
                    {
                        strStringPath = strStringPathBase + m_strLanguagePath + strStringPath;
                    }
                    else if (m_strLanguagePath == null && 
                        m_bUnInitializedLanguagePathHitCount < m_cbUnInitializedLanguagePathHitCountMax)
                    {
                        // Before the language is known, at most two lookups fall back to the X0000
                        // folder. With a page block followed by GeneralSettings, the page caption
                        // and the GeneralSettings caption use both, and GeneralSettings sets the
                        // path before its next text.
                        strStringPath = strStringPathBase + strStringPathLanguageDefault + strStringPath;
                        m_bUnInitializedLanguagePathHitCount++;
                    }
                    else
                    {
                        // A third lookup without a language path fails the read. The counter is
                        // reset only by the constructor and by Clear, so it also counts across
                        // blocks.
                        throw new ConfigurationException("Language path not set. This means probably that " +
                            "GeneralSettings is not located in the first block of first page.");
                    }

                    if (File.Exists(strStringPath))
                    {
                        // Only the first line of the text file is used. Any further lines are
                        // ignored.
                        using (StreamReader clStreamReader = new StreamReader(strStringPath, Encoding.UTF8))
                        {
                            strStringResource = clStreamReader.ReadLine();
                        }

                        // An empty file makes ReadLine return null. This StartsWith call then
                        // throws, and the catch reports the resolution as failed.
                        if (strStringResource.StartsWith(m_cstrEtsInvisiblePrefix))
                        {
                            // The prefix is stripped but the text is still returned, so a line
                            // "$Invisible$Label" yields "Label".
                            strStringResource = strStringResource.Remove(0, m_cstrEtsInvisiblePrefix.Length);
                        }

                        return strStringResource;
                    }
                    else
                    {
                        // A reference without a file in the chosen folder is an error, not an
                        // empty text. Once the language is set, there is no fallback to X0000.
                        throw new ConfigurationException("File does not exist: " + strStringPath);
                    }
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Resolving string resource failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // strResolveStringResource()

        /// <summary>
        /// Reads time form "*.hex" configuration file.
        /// </summary>
        /// <returns>Read time.</returns>
        private DateTime stReadTime()
        {
            try
            {
                // The three bytes are stored reversed, as in flReadFloat: the first byte read goes
                // to index 2. Write undoes the same order when it puts abDateTimeToDPT10's result
                // back at offsets 9 to 11 of a switch-time block.
                byte[] abyConvertedValue = new byte[3];
                abyConvertedValue[2] = bReadByte();
                abyConvertedValue[1] = bReadByte();
                abyConvertedValue[0] = bReadByte();

                DateTime stTime = TypeConversion.stDPT10ToDateTime(abyConvertedValue);
                return stTime;
            }
            catch (Exception ex)
            {
                string strMessage = "Reading time failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // stReadTime()

        /// <summary>
        /// Reads delay form "*.hex" configuration file.
        /// </summary>
        /// <returns>Read delay.</returns>
        private TimeSpan stReadDelay()
        {
            try
            {
                ushort wDelay = wReadWord();
                // One TimeSpan tick is 100 ns, so each unit of the stored word is 1,000,000 ticks,
                // or 100 ms. A word of 25 gives 2.5 seconds; the maximum, 65535, gives about 1 h
                // 49 min.
                TimeSpan stDelay = new TimeSpan((long)wDelay * 1000000L);
                return stDelay;
            }
            catch (Exception ex)
            {
                string strMessage = "Reading delay failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // stReadDelay()

        /// <summary>
        /// Reads week day from "*.hex" configuration file.
        /// </summary>
        /// <returns>Read week day.</returns>
        private TimerModule.SwitchTime.WeekDay clReadWeekDay()
        {
            try
            {
                // A single byte holds all week days. WeekDay.ByteToBoolean unpacks it, and Write
                // packs it back with BooleanToByte at offset 12 of the switch-time block.
                byte byWeekDay = bReadByte();
                TimerModule.SwitchTime.WeekDay clWeekDay = TimerModule.SwitchTime.WeekDay.ByteToBoolean(byWeekDay);
                return clWeekDay;
            }
            catch (Exception ex)
            {
                string strMessage = "Reading week day failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // clReadWeekDay()

        /// <summary>
        /// Returns the language name for a given language identifier.
        /// </summary>
        /// <param name="wLanguageID">Language identifier to look for.</param>
        /// <returns>Name corresponding to the given identifier or null if not file is found.</returns>
        public string strGetLanguageName(ushort wLanguageID)
        {
            try
            {
                string strFileName, strFileLine;
                string[] abStrings;
                string strLanguageName;

                // The name comes from X0000.txt inside the language's own folder; language 7 reads
                // txt\X0007\X0000.txt. This does not depend on the current language path or on the
                // default-lookup counter.
                strFileName = m_strDirectoryConfigurationData + @"\txt\" + 
                    "X" + wLanguageID.ToString("X4") + @"\" + "X0000.txt";
                // A missing folder or file is the only case that returns null instead of throwing.
                if (!File.Exists(strFileName))
                {
                    return null;
                }
                
                using (StreamReader clStreamReader = new StreamReader(strFileName, Encoding.UTF8))
                {
                    // Only the first line is read. An empty file gives null, the Split below then
                    // throws, and the catch reports the failure.
                    strFileLine = clStreamReader.ReadLine();
                }

                abStrings = strFileLine.Split(new char[1] { '=' });
                if (abStrings == null)
                {
                    throw new ConfigurationException("Invalid language descriptor.");
                }

                // The line must contain exactly one '='. "key=value" returns "value" and "key="
                // returns an empty string, while "a=b=c" splits into three parts and is rejected.
                if (abStrings.Length != 2)
                {
                    throw new ConfigurationException("Invalid language descriptor.");
                }

                strLanguageName = abStrings[1];

                return strLanguageName;
            }
            catch (Exception ex)
            {
                string strMessage = "Getting language name failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // strGetLanguageName(ushort wLanguageID)

        /// <summary>
        /// Reads all configuration data form "*.hex" configuration file.
        /// </summary>
        public void Read()
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".Read()", LogCategory.Debug);

                // Reset instance for unused UInt16 handling.
                Clear();

                // The reader is disposed at the end of this using block. After Read returns,
                // m_clFileConfigurationDataStream still refers to the disposed reader until the
                // next Clear.
                using (StreamReader clStreamReader = new StreamReader(m_strFileConfigurationData))
                {
                    // bReadByte, wReadWord and MoveToAddress all read through this shared field,
                    // so it has to be set before any of them runs.
                    m_clFileConfigurationDataStream = clStreamReader;

                    // Start from address where always GeneralSettings starts.
                    ushort wBlockAddress = m_cwConfigurationStartAddress;
                    // m_wCurrentBlockAddress is the parser's own count of the file address. From
                    // here on it only changes through additions, so every case in ReadBlock has to
                    // add exactly the number of bytes it consumed.
                    m_wCurrentBlockAddress = wBlockAddress;
                    MoveToAddress(m_wCurrentBlockAddress);

                    m_clLogFile.WriteLine(ToString() + ".Read(); start address: 0x" + wBlockAddress.ToString("X4"), 
                        LogCategory.Debug);

                    // The header's size word does not count itself. Example: a size of 100 at
                    // 0x4800 puts the configuration's last byte at 0x4800 + 100 + 2 - 1 = 0x4865.
                    ushort wBlockSize = wReadWord();

                    // end address of block
                    ushort wBlockAddressEnd = (ushort)(wBlockAddress + wBlockSize + 2 - 1);

                    // block must always start with a start indicator
                    ParamDesc enParamDesc = (ParamDesc)bReadByte();
                    // The first byte after the size must be the start indicator. Otherwise reading
                    // stops before any block is parsed.
                    if (enParamDesc != ParamDesc.StartIndicator)
                    {
                        throw new ConfigurationException("Invalid parameter descriptor at the start address of " +
                            "configuration: " + enParamDesc);
                    }

                    // The hard version word is read only to move the cursor past it; its value is
                    // discarded.
                    wReadWord(); // Compiler Hard Software Version. This are the uppermost bytes of USR1-Segment.
                    ushort wCompilerSoftwareVersion = wReadWord(); // Compiler Soft Software Version.

                    // The soft version is shown as high byte, dot, low byte, so 0x0202 prints as
                    // 2.2 and 0x0103 as 1.3.
                    string strCompilerSoftwareVersion = ((byte)(wCompilerSoftwareVersion >> 8)).ToString() + "." +
                        ((byte)(wCompilerSoftwareVersion & 0xFF)).ToString();

                    m_clLogFile.WriteLine(ToString() + ".Read(); configuration version: " + strCompilerSoftwareVersion, 
                        LogCategory.Debug);

                    // Only an exact match with cwExpectedConfigurationVersion is accepted, so both
                    // older and newer files fail. The mismatch is also logged at error level
                    // before the throw.
                    if (wCompilerSoftwareVersion != cwExpectedConfigurationVersion)
                    {
                        string strExpectedConfigurationVersion = 
                            ((byte)(cwExpectedConfigurationVersion >> 8)).ToString() + "." +
                            ((byte)(cwExpectedConfigurationVersion & 0xFF)).ToString();
                         
                        string strMessage = "Invalid configuration version: " + strCompilerSoftwareVersion + 
                            "; Expected version: " + strExpectedConfigurationVersion;

                        m_clLogFile.WriteLine(ToString() + ".Read(); " + strMessage, LogCategory.Error);
                        throw new ConfigurationException(strMessage);
                    }

                    // Manufacturer code and application ID.
                    wManufacturerCode = wReadWord();
                    // The manufacturer code and application ID are stored but not checked. They
                    // complete the 11-byte header: size word, start indicator and four data words.
                    wApplicaitonId = wReadWord();

                    // Start reading all configuration blocks.

                    m_wCurrentBlockAddress += 11; // Skip header
                    // After the header reads the cursor already stands at this address.
                    // MoveToAddress only recomputes the offset within the current record.
                    MoveToAddress(m_wCurrentBlockAddress);

                    // Let's start with a dummy page because there is not allways a page before the blocks.
                    Page clPage = new Page();
                    // Top-level blocks that are not pages attach to this dummy page until a real
                    // parent is registered. It goes into m_clParentList but never into clPages, so
                    // units attached to it are not reached through clPages.
                    clPage.enParamDesc = ParamDesc.PageGeneric;
                    clPage.strCaption = "Dummy Page";
                    m_clParentList.Add(clPage);

                    // Index 0 is the dummy page.
                    byte bParentIndex = 0;

                    // Until all configuration memory has been parsed: Read the configuration.
                    while (m_wCurrentBlockAddress <= wBlockAddressEnd)
                    {
                        // Each call reads one block and, through recursion, the siblings and
                        // children that its parents' size bookkeeping requires. Control comes back
                        // here only when that chain of recursion has finished.
                        ReadBlock(m_clParentList[bParentIndex]);
                        // The next top-level block always gets the most recently registered entry
                        // of m_clParentList as its parent. The list grows only when a Container,
                        // SceneConfiguration, LogicGate, TimerGeneral, TimerChannel, AlarmGeneral
                        // or PresenceSimulationGeneral block registers its own parent.
                        bParentIndex = (byte)(m_clParentList.Count - 1);
                    } // while all memory where the configuration is stored is scanned

                    m_clLogFile.WriteLine(ToString() + ".Read(); end address: 0x" + wBlockAddressEnd.ToString("X4"), 
                        LogCategory.Debug);

                    // Blocks must end exactly at the end address. With an end of 0x4865, the loop
                    // has to stop with m_wCurrentBlockAddress at 0x4866; any overshoot from a
                    // mis-sized block is reported here.
                    if (m_wCurrentBlockAddress != (wBlockAddressEnd + 1))
                    {
                        throw new ConfigurationException("Configuration block size overflow.");
                    }

                    // This runs only after every block is parsed, because it needs the final
                    // GeneralSettings, the complete timer channels and the state machine counter
                    // left by all buttons.
                    OldSceneConceptSupportForTimerModule();
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Reading configuration failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // Read()

        /// <summary>
        /// Reads the configuration data block form "*.hex" configuration file.
        /// </summary>
        /// <param name="clParent">Is the parent block of the block that shall be read.</param>
        private void ReadBlock(InteractionUnit clParent)
        {
            try
            {
                // The block's start address, where its size word begins, is stored on every unit
                // created below. Write later adds fixed offsets to it to find single fields.
                ushort wAddress = m_wCurrentBlockAddress;
                // Every block starts with the same five header bytes: a size word that excludes
                // itself, the descriptor byte, and a caption reference word. The caption is
                // resolved at once, so before GeneralSettings it counts against the
                // default-language limit.
                ushort wBlockSize = wReadWord();
                byte bParamDescHex = bReadByte();
                ParamDesc enParamDesc = (ParamDesc)bParamDescHex;
                ushort wCaptionReference = wReadWord();
                string strCaption = strResolveStringResource(wCaptionReference);

                // These are the five header bytes. Each case below adds its field bytes, so header
                // plus case increment equals wBlockSize + 2; for a 39-byte button that is 5 + 36 =
                // 41.
                m_wCurrentBlockAddress += 5;
                m_clLogFile.WriteLine(ToString() + ".ReadBlock(); address: 0x" + wAddress.ToString("X4") +
                    "; caption: " + strCaption + " (0x" + wCaptionReference.ToString("X4") + ")" +
                    "; parameter descriptor: " + enParamDesc + " (0x" + bParamDescHex.ToString("X2") + ")" +
                    "; block size: " + wBlockSize,
                    LogCategory.Debug);

                // first value after caption indicates the object type
                switch (enParamDesc)
                {
                    // ####### Pages and Parents #######

                    case ParamDesc.PageGeneric:
                    case ParamDesc.PageFunction:
                    case ParamDesc.PageNavigation:
                    case ParamDesc.PageFunctionPredefined:

                        // Pages neither check nor update clParent. They go into clPages, and their
                        // children are read into the new page itself. Nine field bytes follow the
                        // header, 14 bytes in all.
                        Page clNewPage = new Page();
                        clNewPage.wAddress = wAddress;
                        clNewPage.wBlockSize = wBlockSize;
                        clNewPage.enParamDesc = enParamDesc;
                        clNewPage.wCaptionReference = wCaptionReference;
                        clNewPage.strCaption = strCaption;
                        clNewPage.boVisible = (bReadByte() != 0);
                        clNewPage.wPageID = wReadWord();
                        clNewPage.wParentPageID = wReadWord();
                        clNewPage.boShortcutBarVisible = (bReadByte() != 0);
                        clNewPage.boPasswordProtection = (bReadByte() != 0);
                        clNewPage.wPasswordUser = wReadWord();
                        clPages.Add(clNewPage);

                        // m_cwBlockSizeStartIndicatorWithoutLength is 9, the number of page field
                        // bytes after the five header bytes.
                        m_wCurrentBlockAddress += m_cwBlockSizeStartIndicatorWithoutLength;
                        // Scanned sizes exclude the block's own size word, so a page starts at 14
                        // - 2 = 12. A page declared with size 12 has no children; one with size 53
                        // holds exactly one 39-byte button (12 + 39 + 2).
                        clNewPage.wScannedChildBlockSize = 12;

                        if (clNewPage.wScannedChildBlockSize != clNewPage.wBlockSize)
                        {
                            // The first child is read with the page as parent. That child then
                            // reads its following siblings recursively until the page's scanned
                            // size reaches the declared size, so the children enforce the page's
                            // extent.
                            if (clNewPage.wScannedChildBlockSize < clNewPage.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clNewPage);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clNewPage.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Container #######

                    case ParamDesc.Container:

                        // Containers may only sit directly on a page.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        TContainer clContainer = new TContainer();

                        // Registering the page in m_clParentList lets Read use it as parent for
                        // later top-level blocks. The Contains check keeps one page from being
                        // listed twice.
                        if (!m_clParentList.Contains(clParent))
                        {
                            m_clParentList.Add(clParent);
                        }

                        clContainer.wAddress = wAddress;
                        clContainer.wBlockSize = wBlockSize;
                        clContainer.enParamDesc = enParamDesc;
                        clContainer.wCaptionReference = wCaptionReference;
                        clContainer.strCaption = strCaption;
                        clContainer.boVisible = (bReadByte() != 0);
                        // C# evaluates arguments left to right, so the first word read is the
                        // width and the second the height. The next line reads x before y the same
                        // way.
                        clContainer.clSize = new Size((int)wReadWord(), (int)wReadWord());
                        clContainer.clTopLeft = new Point((int)wReadWord(), (int)wReadWord());
                        clParent.clInteractionUnits.Add(clContainer);

                        // Container fields take nine bytes: the visible flag and four words for
                        // size and position.
                        m_wCurrentBlockAddress += m_cwBlockSizeStartIndicatorWithoutLength;

                        // block Length (including type, blockSize, caption), visible, size, topleft
                        clParent.wScannedChildBlockSize +=
                            (ushort)(1 + 2 + 2 + 1 + 8);

                        // If the container's header alone completes the parent, nothing more is
                        // read. In that case the container's own scanned size is never set.
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // The container first counts its own header as 12, its 14 bytes
                                // minus the size word, before its children are added.
                                clContainer.wScannedChildBlockSize = 12;

                                // A container declared with size 12 is empty. Its child reading is
                                // skipped, and only sibling handling follows.
                                if (clContainer.wScannedChildBlockSize != clContainer.wBlockSize)
                                {

                                    if (clContainer.wScannedChildBlockSize < clContainer.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clContainer);

                                        // Once its children return, the container must be filled
                                        // exactly.
                                        if (clContainer.wScannedChildBlockSize != clContainer.wBlockSize)
                                        {
                                            string strMessage = "Scanned child block size does not match to the " +
                                                "expected block size in parameter block: " + clContainer.enParamDesc;

                                            throw new ConfigurationException(strMessage);
                                        }

                                        // Only the children's bytes are added here, because the 14
                                        // header bytes were counted earlier. A container of size
                                        // 53 holding one 39-byte button adds 53 - 12 = 41, for 14
                                        // + 41 = 55 = 53 + 2 in all.
                                        clParent.wScannedChildBlockSize += (ushort)(clContainer.wScannedChildBlockSize - 12);
                                    } // if memory is not completly scanned yet.
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clContainer.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }

                                // After the container and its children, any space left in the
                                // parent is filled by reading the next sibling with the same
                                // parent.
                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clParent.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### TButton ######

                    case ParamDesc.Button:

                        // Buttons may sit on a page or inside a container.
                        if (clParent.GetType() != typeof(Page) &&
                            clParent.GetType() != typeof(TContainer))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // The button layout is fixed at 39 bytes after the size word. Any other
                        // size means the field reads below would not line up with the file.
                        if (wBlockSize != 39)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        TButton clButton = new TButton();
                        clButton.wAddress = wAddress;
                        clButton.wBlockSize = wBlockSize;
                        clButton.enParamDesc = enParamDesc;
                        clButton.wCaptionReference = wCaptionReference;
                        clButton.strCaption = strCaption;
                        clButton.boVisible = (bReadByte() != 0);
                        clButton.clSize = new Size((int)wReadWord(), (int)wReadWord());
                        clButton.clTopLeft = new Point((int)wReadWord(), (int)wReadWord());
                        clButton.wSymbolButtonOnFileRef = wReadWord();
                        clButton.wSymbolButtonOffFileRef = wReadWord();
                        // Marking texts are resolved now and only the strings are kept; their
                        // references are not stored on the button.
                        clButton.strMarkingButtonOn = strResolveStringResource(wReadWord());
                        clButton.strMarkingButtonOff = strResolveStringResource(wReadWord());
                        clButton.enViewMode = (ViewMode)bReadByte();
                        clButton.enControlPhilosophy = (ButtonControlPhilosophy)bReadByte();
                        clButton.enFunction = (ButtonFunction)bReadByte();
                        clButton.bValue = (bReadByte());
                        clButton.bSceneNumber = bReadByte();
                        clButton.wDestinationPageID = wReadWord();
                        // The browser link keeps both its reference and its resolved text, unlike
                        // the marking texts.
                        ushort wBrowserLinkReference = wReadWord();
                        clButton.wBrowserLinkReference = (ushort)wBrowserLinkReference;
                        clButton.strBrowserLink = strResolveStringResource(wBrowserLinkReference);
                        clButton.boStateCommunicationObjectVisible = (bReadByte() != 0);
                        clButton.boLockable = (bReadByte() != 0);
                        clButton.wLockModuleID = wReadWord();
                        clButton.enLockBehavior = (LockBehavior)bReadByte();
                        clButton.boSendOnUnlock = (bReadByte() != 0);
                        clButton.wObjectReferenceExternal = wReadWord();
                        clButton.wObjectReferenceInternal = wReadWord();

                        // Navigation buttons get no state machine instance. Every other function
                        // takes one, or two for the two-button philosophy, from the counter that
                        // the hidden timer-scene buttons also draw on later.
                        if(clButton.enFunction != ButtonFunction.Navigation || clButton.enFunction == ButtonFunction.Browser)
                        {
                            if (clButton.enControlPhilosophy == ButtonControlPhilosophy.TwoButton)
                            {
                                // A two-button control takes two consecutive state machine
                                // instances, so the counter must leave room for instance n + 1
                                // below the limit of 254.
                                if (m_wStateMachineInstance >= cwStateMachineInstancesMax - 1)
                                {
                                    throw new ConfigurationException("State machine instance number overflow.");
                                }

                                // Example: with the counter at 252, the 252 >= 253 check fails, so
                                // a two-button control takes 252 and the counter moves to 254. Any
                                // further numbered button then fails its limit check.
                                clButton.wStateMachineInstance = m_wStateMachineInstance;
                                m_wStateMachineInstance += 2;

                            }
                            else
                            {
                                if (m_wStateMachineInstance >= cwStateMachineInstancesMax)
                                {
                                    throw new ConfigurationException("State machine instance number overflow.");
                                }

                                // A single-button control with the counter at 253 takes 253 and
                                // leaves the counter at the limit of 254.
                                clButton.wStateMachineInstance = m_wStateMachineInstance;
                                m_wStateMachineInstance += 1;

                            }
                        }

                        // Units are appended to the parent in file order.
                        clParent.clInteractionUnits.Add(clButton);

                        // 36 field bytes plus the five header bytes make 41: the fixed size of 39
                        // plus the size word.
                        m_wCurrentBlockAddress += 36;

                        // Every leaf block adds its size plus two to the parent's scanned count.
                        // While the parent is not yet full, the next sibling is read with the same
                        // parent; passing the parent's size throws an overflow error that names
                        // the parent's descriptor.
                        clParent.wScannedChildBlockSize += (ushort)(clButton.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### BoolState ######

                    case ParamDesc.BoolState:

                        // Same parent rule as buttons: a page or a container.
                        if (clParent.GetType() != typeof(Page) &&
                            clParent.GetType() != typeof(TContainer))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 26 = 3 header bytes after the size word + 23 field bytes. These are the
                        // visible flag, four layout words, two symbol words, two caption words,
                        // view mode, touch update and the two object reference words.
                        if (wBlockSize != 26)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        BoolState clBoolState = new BoolState();
                        clBoolState.wAddress = wAddress;
                        clBoolState.wBlockSize = wBlockSize;
                        clBoolState.enParamDesc = enParamDesc;
                        clBoolState.wCaptionReference = wCaptionReference;
                        clBoolState.strCaption = strCaption;
                        clBoolState.boVisible = (bReadByte() != 0);
                        clBoolState.clSize = new Size((int)wReadWord(), (int)wReadWord());
                        clBoolState.clTopLeft = new Point((int)wReadWord(), (int)wReadWord());
                        clBoolState.wOnSymbolFileRef = wReadWord();
                        clBoolState.wOffSymbolFileRef = wReadWord();
                        // Only the resolved captions are stored; the symbol references stay as raw
                        // words.
                        clBoolState.strOnCaption = strResolveStringResource(wReadWord());
                        clBoolState.strOffCaption = strResolveStringResource(wReadWord());
                        clBoolState.enViewMode = (ViewMode)bReadByte();
                        clBoolState.boTouchUpdate = (bReadByte() != 0);
                        clBoolState.wObjectReferenceExternal = wReadWord();
                        clBoolState.wObjectReferenceInternal = wReadWord();
                        clParent.clInteractionUnits.Add(clBoolState);

                        m_wCurrentBlockAddress += 23;

                        // Example: a page of size 40 holding one BoolState reaches 12 + 28 = 40
                        // here and stops; a page of size 60 would read another sibling.
                        clParent.wScannedChildBlockSize += (ushort)(clBoolState.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### ValueState ######

                    case ParamDesc.ValueState:

                        if (clParent.GetType() != typeof(Page) &&
                            clParent.GetType() != typeof(TContainer))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 17 = 3 + 14: visible flag, four layout words, the touch-update flag and
                        // the two object reference words.
                        if (wBlockSize != 17)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        ValueState clValueState = new ValueState();
                        clValueState.wAddress = wAddress;
                        clValueState.wBlockSize = wBlockSize;
                        clValueState.wCaptionReference = wCaptionReference;
                        clValueState.enParamDesc = enParamDesc;
                        clValueState.strCaption = strCaption;
                        clValueState.boVisible = (bReadByte() != 0);
                        clValueState.clSize = new Size((int)wReadWord(), (int)wReadWord());
                        clValueState.clTopLeft = new Point((int)wReadWord(), (int)wReadWord());
                        clValueState.boTouchUpdate = (bReadByte() != 0);
                        clValueState.wObjectReferenceExternal = wReadWord();
                        clValueState.wObjectReferenceInternal = wReadWord();
                        clParent.clInteractionUnits.Add(clValueState);

                        m_wCurrentBlockAddress += 14;

                        // A container of size 50 holding two ValueStates reaches 12 + 19 + 19 = 50
                        // after the second one, so recursion ends there.
                        clParent.wScannedChildBlockSize += (ushort)(clValueState.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### ValueView ######

                    case ParamDesc.ValueView:

                        if (clParent.GetType() != typeof(Page) &&
                            clParent.GetType() != typeof(TContainer))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 33 = 3 + 30. The two floats take four bytes each; all other fields are
                        // single bytes or words.
                        if (wBlockSize != 33)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        ValueView clValueView = new ValueView();
                        clValueView.wAddress = wAddress;
                        clValueView.wBlockSize = wBlockSize;
                        clValueView.enParamDesc = enParamDesc;
                        clValueView.wCaptionReference = wCaptionReference;
                        clValueView.strCaption = strCaption;
                        clValueView.boVisible = (bReadByte() != 0);
                        clValueView.clSize = new Size((int)wReadWord(), (int)wReadWord());
                        clValueView.clTopLeft = new Point((int)wReadWord(), (int)wReadWord());
                        clValueView.strPrefix = strResolveStringResource(wReadWord());
                        clValueView.strSuffix = strResolveStringResource(wReadWord());
                        clValueView.enDatapointType = (DataPointTypeValueView)bReadByte();
                        clValueView.bFieldWidth = bReadByte();
                        clValueView.bDecimalPlaces = bReadByte();
                        // Factor and offset each consume four bytes in reversed order through
                        // flReadFloat.
                        clValueView.flFactor = flReadFloat();
                        clValueView.flOffset = flReadFloat();
                        clValueView.enViewFormat = (ViewFormat)bReadByte();
                        clValueView.boTouchUpdate = (bReadByte() != 0);
                        clValueView.wObjectReferenceExternal = wReadWord();
                        clValueView.wObjectReferenceInternal = wReadWord();
                        clParent.clInteractionUnits.Add(clValueView);

                        // 30 field bytes; 5 + 30 = 35 = 33 + 2.
                        m_wCurrentBlockAddress += 30;

                        clParent.wScannedChildBlockSize += (ushort)(clValueView.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### ValueSet ######

                    case ParamDesc.ValueSet:

                        // Unlike ValueView, a value set may only sit directly on a page, not
                        // inside a container.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 64 = 3 + 61 field bytes: the ValueView-like fields, six floats (24
                        // bytes) in all, the edit mode, and the fields of the embedded button.
                        if (wBlockSize != 64)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        ValueSet clValueSet = new ValueSet();
                        // The button part of the block is read into a separate TButton attached to
                        // the value set. It is not added to the parent's units and takes no state
                        // machine instance here.
                        TButton clTempButton = new TButton();
                        clValueSet.wAddress = wAddress;
                        clValueSet.wBlockSize = wBlockSize;
                        clValueSet.enParamDesc = enParamDesc;
                        clValueSet.wCaptionReference = wCaptionReference;
                        clValueSet.strCaption = strCaption;
                        clValueSet.boVisible = (bReadByte() != 0);
                        clValueSet.clSize = new Size((int)wReadWord(), (int)wReadWord());
                        clValueSet.clTopLeft = new Point((int)wReadWord(), (int)wReadWord());
                        clValueSet.strPrefix = strResolveStringResource(wReadWord());
                        clValueSet.strSuffix = strResolveStringResource(wReadWord());
                        clValueSet.enDatapointType = (DataPointTypeValueView)bReadByte();
                        clValueSet.bFieldWidth = bReadByte();
                        clValueSet.bDecimalPlaces = bReadByte();
                        clValueSet.flFactor = flReadFloat();
                        clValueSet.flOffset = flReadFloat();
                        clValueSet.enViewFormat = (ViewFormat)bReadByte();
                        clValueSet.boTouchUpdate = (bReadByte() != 0);
                        clValueSet.flLowerLimit = flReadFloat();
                        clValueSet.flUpperLimit = flReadFloat();
                        clValueSet.flStepSize = flReadFloat();
                        clValueSet.flInitialValue = flReadFloat();
                        clValueSet.enEditMode = (StepSize)bReadByte();
                        clTempButton.wSymbolButtonOnFileRef = wReadWord();
                        clTempButton.wSymbolButtonOffFileRef = wReadWord();
                        clTempButton.strMarkingButtonOn = strResolveStringResource(wReadWord());
                        clTempButton.strMarkingButtonOff = strResolveStringResource(wReadWord());
                        clTempButton.enViewMode = (ViewMode)bReadByte();
                        clTempButton.boLockable = (bReadByte() != 0);
                        clTempButton.wLockModuleID = wReadWord();
                        clTempButton.enLockBehavior = (LockBehavior)bReadByte();
                        clTempButton.boSendOnUnlock = (bReadByte() != 0);
                        clTempButton.wObjectReferenceExternal = wReadWord();
                        clTempButton.wObjectReferenceInternal = wReadWord();
                        // Fields that the file does not hold are fixed here: the embedded button
                        // shares the value set's visibility and is a two-button ValueSet button.
                        clTempButton.enParamDesc = ParamDesc.Button;
                        clTempButton.boVisible = clValueSet.boVisible;
                        clTempButton.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
                        clTempButton.enFunction = ButtonFunction.ValueSet;
                        clValueSet.clButton = clTempButton;
                        clParent.clInteractionUnits.Add(clValueSet);

                        // 61 field bytes; header 5 + 61 = 66 = 64 + 2.
                        m_wCurrentBlockAddress += 61;

                        clParent.wScannedChildBlockSize += (ushort)(clValueSet.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### ThermostatControl ######

                    case ParamDesc.ThermostatControl:

                        // Page parent only, like ValueSet.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 23 = 3 + 20. The two object references at the end belong to the control,
                        // not to its button.
                        if (wBlockSize != 23)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        ThermostatControl clThermostatControl = new ThermostatControl();
                        // As with ValueSet, the button fields go into a companion TButton. This
                        // layout has no lock-behavior byte, so that field keeps the TButton value.
                        TButton clLocalButton = new TButton();
                        clThermostatControl.wAddress = wAddress;
                        clThermostatControl.wBlockSize = wBlockSize;
                        clThermostatControl.enParamDesc = enParamDesc;
                        clThermostatControl.wCaptionReference = wCaptionReference;
                        clThermostatControl.strCaption = strCaption;
                        clThermostatControl.boVisible = (bReadByte() != 0);
                        clThermostatControl.enThermostatOutputObjects = (ThermostatInputObjects)bReadByte();
                        clThermostatControl.enActiveThermostatModes = (ActiveThermostatModes)bReadByte();
                        clLocalButton.wSymbolButtonOnFileRef = wReadWord();
                        clLocalButton.wSymbolButtonOffFileRef = wReadWord();
                        clLocalButton.strMarkingButtonOn = strResolveStringResource(wReadWord());
                        clLocalButton.strMarkingButtonOff = strResolveStringResource(wReadWord());
                        clLocalButton.enViewMode = (ViewMode)bReadByte();
                        clLocalButton.boLockable = (bReadByte() != 0);
                        clLocalButton.wLockModuleID = wReadWord();
                        clLocalButton.boSendOnUnlock = (bReadByte() != 0);
                        // These two references are stored on the thermostat control; the companion
                        // button gets none.
                        clThermostatControl.wObjectReferenceExternal = wReadWord();
                        clThermostatControl.wObjectReferenceInternal = wReadWord();
                        clLocalButton.enParamDesc = ParamDesc.Button;
                        clLocalButton.boVisible = clThermostatControl.boVisible;
                        clLocalButton.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
                        clLocalButton.enFunction = ButtonFunction.ThermostatControl;
                        clThermostatControl.clButton = clLocalButton;
                        clParent.clInteractionUnits.Add(clThermostatControl);

                        // 20 field bytes; 5 + 20 = 25 = 23 + 2.
                        m_wCurrentBlockAddress += 20;

                        clParent.wScannedChildBlockSize += (ushort)(clThermostatControl.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### SwitchControl ######

                    case ParamDesc.SwitchControl:

                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 36 = 3 + 33: three view modes, three symbol words, three status texts,
                        // then the button part and the two object reference words.
                        if (wBlockSize != 36)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        SwitchControl clSwitchControl = new SwitchControl();
                        // A second companion button. Like the thermostat control's, it has no
                        // lock-behavior byte in the file.
                        TButton clLocalButton2 = new TButton();
                        clSwitchControl.wAddress = wAddress;
                        clSwitchControl.wBlockSize = wBlockSize;
                        clSwitchControl.enParamDesc = enParamDesc;
                        clSwitchControl.wCaptionReference = wCaptionReference;
                        clSwitchControl.strCaption = strCaption;
                        clSwitchControl.boVisible = (bReadByte() != 0);
                        clSwitchControl.enViewModeStatusOn = (ViewMode)bReadByte();
                        clSwitchControl.enViewModeStatusOff = (ViewMode)bReadByte();
                        clSwitchControl.enViewModeStatusAuto = (ViewMode)bReadByte();
                        clSwitchControl.wSymbolStatusOn = wReadWord();
                        clSwitchControl.wSymbolStatusOff = wReadWord();
                        clSwitchControl.wSymbolStatusAuto = wReadWord();
                        clSwitchControl.strMarkingStatusOn = strResolveStringResource(wReadWord());
                        clSwitchControl.strMarkingStatusOff = strResolveStringResource(wReadWord());
                        clSwitchControl.strMarkingStatusAuto = strResolveStringResource(wReadWord());
                        clLocalButton2.wSymbolButtonOnFileRef = wReadWord();
                        clLocalButton2.wSymbolButtonOffFileRef = wReadWord();
                        clLocalButton2.strMarkingButtonOn = strResolveStringResource(wReadWord());
                        clLocalButton2.strMarkingButtonOff = strResolveStringResource(wReadWord());
                        clLocalButton2.enViewMode = (ViewMode)bReadByte();
                        clLocalButton2.boLockable = (bReadByte() != 0);
                        clLocalButton2.wLockModuleID = wReadWord();
                        clLocalButton2.boSendOnUnlock = (bReadByte() != 0);
                        clSwitchControl.wObjectReferenceExternal = wReadWord();
                        clSwitchControl.wObjectReferenceInternal = wReadWord();
                        clLocalButton2.enParamDesc = ParamDesc.Button;
                        clLocalButton2.boVisible = clSwitchControl.boVisible;
                        clLocalButton2.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
                        clLocalButton2.enFunction = ButtonFunction.SwitchControl;
                        clSwitchControl.clButton = clLocalButton2;
                        clParent.clInteractionUnits.Add(clSwitchControl);

                        // 33 field bytes; 5 + 33 = 38 = 36 + 2.
                        m_wCurrentBlockAddress += 33;

                        clParent.wScannedChildBlockSize += (ushort)(clSwitchControl.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### TPictureBox ######

                    case ParamDesc.PictureBox:

                        // Picture boxes may only sit directly on a page.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 14 = 3 + 11: visible flag, four layout words and the picture reference
                        // word.
                        if (wBlockSize != 14)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        TPictureBox clPictureBox = new TPictureBox();
                        clPictureBox.wAddress = wAddress;
                        clPictureBox.wBlockSize = wBlockSize;
                        clPictureBox.enParamDesc = enParamDesc;
                        clPictureBox.wCaptionReference = wCaptionReference;
                        clPictureBox.strCaption = strCaption;
                        clPictureBox.boVisible = (bReadByte() != 0);
                        clPictureBox.clSize = new Size((int)wReadWord(), (int)wReadWord());
                        clPictureBox.clTopLeft = new Point((int)wReadWord(), (int)wReadWord());
                        clPictureBox.wPictureReference = wReadWord();
                        clParent.clInteractionUnits.Add(clPictureBox);

                        // 11 field bytes; 5 + 11 = 16 = 14 + 2.
                        m_wCurrentBlockAddress += 11;

                        clParent.wScannedChildBlockSize += (ushort)(clPictureBox.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### GeneralSettings ###### 

                    case ParamDesc.GeneralSettings:

                        // GeneralSettings must sit directly on a page, because
                        // OldSceneConceptSupportForTimerModule and Write search for it only among
                        // page units.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // The 486-byte layout is fixed. Write depends on this same layout when it
                        // patches fields at offsets 11 to 56 from wAddress.
                        if (wBlockSize != 486)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        GeneralSettings clGeneralSettings = new GeneralSettings();
                        clGeneralSettings.wAddress = wAddress;
                        clGeneralSettings.wBlockSize = wBlockSize;
                        clGeneralSettings.enParamDesc = enParamDesc;
                        clGeneralSettings.wCaptionReference = wCaptionReference;
                        clGeneralSettings.strCaption = strCaption;
                        // GeneralSettings has no visible flag, so its first field starts at offset
                        // 5 from wAddress. The two page IDs and the color scheme take offsets 5 to
                        // 10.
                        clGeneralSettings.wNavigationHomePageID = wReadWord();
                        clGeneralSettings.wStandardPageID = wReadWord();
                        clGeneralSettings.wColorScheme = wReadWord();
                        // The language ID lies at offsets 11 and 12, high byte first, which is
                        // where Write puts it back.
                        clGeneralSettings.wLanguageID = wReadWord();
                        // From here on, all captions in this block and in every later block
                        // resolve in this language's folder. Language 7 gives the path X0007\.
                        m_strLanguagePath = "X" + clGeneralSettings.wLanguageID.ToString("X4") + @"\";
                        clGeneralSettings.boLanguageRuntimeChangeable = (bReadByte() != 0);
                        // Both "> 0" and "!= 0" map any nonzero byte to true.
                        clGeneralSettings.boEnableFTPDownload = bReadByte() > 0;
                        clGeneralSettings.boFTPDownload = bReadByte() > 0;
                        clGeneralSettings.strFTPUser = strResolveStringResource(wReadWord());
                        clGeneralSettings.strFTPPassword = strResolveStringResource(wReadWord());
                        clGeneralSettings.strFTPHostName = strResolveStringResource(wReadWord());
                        clGeneralSettings.strFTPPort = strResolveStringResource(wReadWord());
                        clGeneralSettings.boCharacterSetExtended = (bReadByte() != 0);
                        // The font name is resolved from the X0000 folder whatever the language;
                        // the language path is restored right after.
                        string strTempPath = m_strLanguagePath;
                        m_strLanguagePath = @"X0000" + @"\";
                        clGeneralSettings.strFontName = strResolveStringResource(wReadWord());
                        m_strLanguagePath = strTempPath;
                        clGeneralSettings.bSmallFontSize = bReadByte();
                        clGeneralSettings.enSmallFontStyle = (FontStyle)bReadByte();
                        clGeneralSettings.bMiddleFontSize = bReadByte();
                        clGeneralSettings.enMiddleFontStyle = (FontStyle)bReadByte();
                        clGeneralSettings.bLargeFontSize = bReadByte();
                        clGeneralSettings.enLargeFontStyle = (FontStyle)bReadByte();
                        clGeneralSettings.enOrientation = (Orientation)bReadByte();
                        // bBrightnessActive lies at offset 34: after the four ID words (5-12),
                        // three flags (13-15), four FTP texts (16-23), the character-set flag
                        // (24), the font name (25-26), six font bytes (27-32) and the orientation
                        // (33).
                        clGeneralSettings.bBrightnessActive = bReadByte();
                        // Stand-by mode, timeout and stand-by brightness follow at offsets 35, 36
                        // and 37; Write patches each of them separately.
                        clGeneralSettings.enStandByMode = (StandByMode)bReadByte();
                        clGeneralSettings.enStandByTimeout = (StandByTimeout)bReadByte();
                        clGeneralSettings.bBrightnessStandBy = bReadByte();
                        clGeneralSettings.wStandByPicture = wReadWord();
                        clGeneralSettings.bStandByPictureChangeDelay = bReadByte();
                        clGeneralSettings.boWakeUp = (bReadByte() != 0);
                        clGeneralSettings.boWakeUpLockable = (bReadByte() != 0);
                        clGeneralSettings.wWakeUpLockModuleID = wReadWord();
                        clGeneralSettings.enPresence = (Presence)bReadByte();
                        clGeneralSettings.boPresenceLockable = (bReadByte() != 0);
                        clGeneralSettings.wPresenceLockModuleID = wReadWord();
                        clGeneralSettings.enDisplayStandByOff = (DisplayStandByOff)bReadByte();
                        clGeneralSettings.enNightReduction = (NightReduction)bReadByte();
                        // Night brightness lies at offset 51, button feedback at 52 and its volume
                        // at 53, the offsets that Write targets.
                        clGeneralSettings.bBrightnessNightReduction = bReadByte();
                        clGeneralSettings.boButtonFeedback = (bReadByte() != 0);
                        clGeneralSettings.enButtonFeedbackVolume = (Volume)bReadByte();
                        clGeneralSettings.enClockViewMode = (ClockViewMode)bReadByte();
                        // Summer/winter adjustment at offset 55 and time synchronisation at 56 are
                        // the last fields that Write patches. Nothing after offset 56 is written
                        // back.
                        clGeneralSettings.boAutomaticSummerWinterAdjust = (bReadByte() != 0);
                        clGeneralSettings.boTimeSynchronisation = (bReadByte() != 0);
                        clGeneralSettings.boKNXTimeMaster = (bReadByte() != 0);
                        clGeneralSettings.enTimeDateAutoSend = (TimeDateAutoSend)bReadByte();
                        // enScenePhilosophy decides whether OldSceneConceptSupportForTimerModule
                        // generates the hidden timer scene page at the end of Read.
                        clGeneralSettings.enScenePhilosophy = (ScenePhilosophy)bReadByte();
                        clGeneralSettings.enShutterPhilosophy = (ShutterPhilosophy)bReadByte();
                        clGeneralSettings.enButtonFunctionLeft = (ButtonFunctionLeft)bReadByte();
                        clGeneralSettings.enButtonOrder = (ButtonOrder)bReadByte();
                        // Each protected area is a flag byte followed by a user word, three bytes
                        // per pair.
                        clGeneralSettings.boPasswordProtectionSystemAll = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserSystemAll = wReadWord();
                        clGeneralSettings.boPasswordProtectionCommissioning = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserCommisioning = wReadWord();
                        clGeneralSettings.boPasswordProtectionDisplay = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserDisplay = wReadWord();
                        clGeneralSettings.boPasswordProtectionCalibration = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserCalibration = wReadWord();
                        clGeneralSettings.boPasswordProtectionSignaling = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserSignaling = wReadWord();
                        clGeneralSettings.boPasswordProtectionTimeDate = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserTimeDate = wReadWord();
                        clGeneralSettings.boPasswordProtectionDataExchange = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserDataExchange = wReadWord();
                        clGeneralSettings.boPasswordProtectionScriptFile = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserScriptFile = wReadWord();
                        clGeneralSettings.boPasswordProtectionStandBy = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserStandBy = wReadWord();
                        clGeneralSettings.boPasswordProtectionServiceAddress = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserServiceAddress = wReadWord();
                        clGeneralSettings.boPasswordProtectionCleaning = (bReadByte() != 0);
                        clGeneralSettings.wPasswordUserCleaning = wReadWord();
                        clGeneralSettings.boPasswordProtectionEditBrowserLink = bReadByte() > 0;
                        clGeneralSettings.wPasswordEditBrowserLink = wReadWord();
                        clGeneralSettings.boDhcpEnable = (bReadByte() != 0);
                        // Network settings are text references resolved like captions, so these
                        // address strings also come from the language folder.
                        clGeneralSettings.strIpAddress = strResolveStringResource(wReadWord());
                        clGeneralSettings.strSubNetMask = strResolveStringResource(wReadWord());
                        clGeneralSettings.strDefaultGateway = strResolveStringResource(wReadWord());
                        clGeneralSettings.strDNS1 = strResolveStringResource(wReadWord());
                        clGeneralSettings.strDNS2 = strResolveStringResource(wReadWord());
                        clGeneralSettings.strWins1 = strResolveStringResource(wReadWord());
                        clGeneralSettings.strWins2 = strResolveStringResource(wReadWord());
                        clGeneralSettings.boProxyEnable = (bReadByte() != 0);
                        clGeneralSettings.strProxyAddress = strResolveStringResource(wReadWord());
                        clGeneralSettings.strProxyPort = strResolveStringResource(wReadWord());
                        clGeneralSettings.boProxyBypassLocal = (bReadByte() != 0);
                        clGeneralSettings.wStartPageReference = wReadWord();
                        // Start and search page keep their references as well as their resolved
                        // texts.
                        clGeneralSettings.strStartPage = strResolveStringResource(clGeneralSettings.wStartPageReference);
                        clGeneralSettings.wSearchPageReference = wReadWord();
                        clGeneralSettings.strSearchPage = strResolveStringResource(clGeneralSettings.wSearchPageReference);
                        // From here the block is a long run of text references, one word each,
                        // resolved in the configured language. Only position identifies them, so
                        // their order must match the file layout exactly.
                        clGeneralSettings.strCompany = strResolveStringResource(wReadWord());
                        clGeneralSettings.strAddress1 = strResolveStringResource(wReadWord());
                        clGeneralSettings.strAddress2 = strResolveStringResource(wReadWord());
                        clGeneralSettings.strAddress3 = strResolveStringResource(wReadWord());
                        clGeneralSettings.strPhone = strResolveStringResource(wReadWord());
                        clGeneralSettings.strHomepage = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionCommissioningButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionProgramButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionReadCommissioningButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionPhysicalAddress = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSourcePath = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionUSBStick = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionNoUSBStickAvailable = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextConfigurationReadReboot = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextNoValidConfiguration = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionDataExchangeButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionWriteConfigurationButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionReadDiashowButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionWriteDiashowButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionDestinationSourcePath = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextDiaShowPicturesStored = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextInvalidDestinationPath = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextDestinationPathNotEmpty = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextDiaShowResolutionWarning = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextDiaShowReadSuccesfully = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextConfigurationWrittenToUsb = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionScriptFilePage = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionExecuteScriptFileButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionScriptFile = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextInvalidBatchFile = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextDirectoryInsteadOfFile = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionDisplayButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionBrightnessActive = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionBrightnessNight = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionBrightnessStandBy = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionCalibrationButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionViewModeStandBy = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextDisplayOff = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextFixedImage = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextDiaShow = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextStandByOff = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionStandByTimeout = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextMinute = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextMinutes = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSignalizationButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionFeedbackToneButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionVolumeField = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionVolumeAlarmField = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionDateTimeButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTimeField = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionDateField = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTimeZone = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSummerWinterTime = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTimeSynchronisation = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionApplyButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextTimeZoneSelected = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextRebootRequired = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextInvalidDate = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionNetworkButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionIpAddressField = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSubnetMaskField = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionStandardGatewayField = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionMacAddressField = strResolveStringResource(wReadWord());
                        clGeneralSettings.strColumnTitleAlarm = strResolveStringResource(wReadWord());
                        clGeneralSettings.strColumnTitleStatus = strResolveStringResource(wReadWord());
                        clGeneralSettings.strColumnTitleTime = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionStatusConfirmation = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionStatusAppear = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionStatusDisAppear = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionConfirmationButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionDeleteButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionDeleteAllButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strColumnTitleMemoryType = strResolveStringResource(wReadWord());
                        clGeneralSettings.strColumnTitleSize = strResolveStringResource(wReadWord());
                        clGeneralSettings.strColumnTitleFree = strResolveStringResource(wReadWord());
                        clGeneralSettings.strColumnTitleFile = strResolveStringResource(wReadWord());
                        clGeneralSettings.strColumnTitleModule = strResolveStringResource(wReadWord());
                        clGeneralSettings.strColumnTitleVersion = strResolveStringResource(wReadWord());
                        clGeneralSettings.strColumnTitleDate = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextHarddisk = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextFlashcard = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionMondayButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTuesdayButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionWednesdayButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionThursdayButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionFridayButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSaturdayButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSundayButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTitleChannel = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTitleSwitchTimeNumber = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTitleSwitchTime = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTitleSwitchValue = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTitleValue = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTitleSceneNumber = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTitleThermostatMode = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionValueOffUp = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionValueOnDown = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionValueAbsent = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionValuePresent = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionValueNight = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionValueFreezeHeatProtection = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionValueOff = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSwitchingChannel = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSwitchingTime = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionWeekdays = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSwitchingValue = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSceneNr = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionTimeSwitchLocked = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextSaveChangedValues = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionIntervalEndBehavior = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionStopRecording = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionContinuousMode = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionOperatingMode = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionPlayButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionRecordButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionStopButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionDeleteRecords = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionRecordHistory = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionHistoryStart = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionHistoryStop = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionNumberOfRecords = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextDataNotUpToDate = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionModeComfort = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionModeStandBy = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionModeNight = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionModeComfortExtension = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionRoomTemperature = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionState = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionFrostHeatProtection = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextSceneStored = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextSceneStoring = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextSceneDeleted = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextSceneCanceled = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextReadValues = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextProgrammingModeActivated = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextProgrammingModeLeft = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionButtonVersions = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionConfigurationVersion = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionApplicationVersion = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionFirmwareBauVersion = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSystemButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionStandByButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionCleaningButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionServiceButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionPasswordButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSystemInfoButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionCloseButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionOKButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionCancelButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionYesButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionNoButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionSaveButton = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionEnterPassword = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionReadingSystemInformation = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionWritingSystemInformation = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextLanguageChanged = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextLanguageNotChanged = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextInvalidPassword = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextBcuReset = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextBusPowerFail = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextCleanDisplay = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextCalibrationDone = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextWarningScriptExecute = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextConfiguationNotRead = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextConfigurationRead = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextInvalidTime = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextInvalidValue = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextInvalidSceneNumber = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextTouchPanelRestart = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextApplicationRestart = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextConfigurationNotWritten = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextDiashowNotRead = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextDiashowNotWritten = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextScriptFileNotExecuted = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextInvalidUrl = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextEditBrowserLink = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextChangeBrowserLinkForAllLanguages = strResolveStringResource(wReadWord());
                        clGeneralSettings.strTextCopyApplicationFirmware = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionButtonRestartApplication = strResolveStringResource(wReadWord());
                        clGeneralSettings.strCaptionButtonRebootDevice = strResolveStringResource(wReadWord());
                        // The object references close the block after 483 field bytes.
                        clGeneralSettings.wObjectReferenceExternal = wReadWord();
                        clGeneralSettings.wObjectReferenceInternal = wReadWord();
                        clParent.clInteractionUnits.Add(clGeneralSettings);


                        // 5 + 483 = 488 = 486 + 2.
                        m_wCurrentBlockAddress += 483;

                        clParent.wScannedChildBlockSize += (ushort)(clGeneralSettings.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### TLock ######

                    case ParamDesc.Locking:

                        // Lock modules may only sit directly on a page.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 10 = 3 + 7: module ID word, trigger byte and two object reference words.
                        if (wBlockSize != 10)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        LockModule clLockModule = new LockModule();
                        clLockModule.wAddress = wAddress;
                        clLockModule.wBlockSize = wBlockSize;
                        clLockModule.enParamDesc = enParamDesc;
                        clLockModule.wCaptionReference = wCaptionReference;
                        clLockModule.strCaption = strCaption;
                        clLockModule.wLockModuleID = wReadWord();
                        clLockModule.enLockTrigger = (LockTrigger)bReadByte();
                        clLockModule.wObjectReferenceExternal = wReadWord();
                        clLockModule.wObjectReferenceInternal = wReadWord();
                        clParent.clInteractionUnits.Add(clLockModule);

                        m_wCurrentBlockAddress += 7;

                        clParent.wScannedChildBlockSize += (ushort)(clLockModule.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### PasswordUser ######

                    case ParamDesc.PasswordUser:

                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 9 = 3 + 6: a user ID word and a four-byte password read as a double
                        // word, high word first.
                        if (wBlockSize != 9)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        PasswordUser clPasswordUser = new PasswordUser();
                        clPasswordUser.wAddress = wAddress;
                        clPasswordUser.wBlockSize = wBlockSize;
                        clPasswordUser.enParamDesc = enParamDesc;
                        clPasswordUser.wCaptionReference = wCaptionReference;
                        clPasswordUser.strCaption = strCaption;
                        clPasswordUser.wUserID = wReadWord();
                        clPasswordUser.dwUserPassword = dwReadDoubleWord();
                        clParent.clInteractionUnits.Add(clPasswordUser);
                        
                        m_wCurrentBlockAddress += 6;

                        clParent.wScannedChildBlockSize += (ushort)(clPasswordUser.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### SceneConfiguration ######

                    case ParamDesc.SceneConfiguration:

                        // Page parent only. No fixed size is checked, because the size includes
                        // the type and scene-value blocks nested inside.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        SceneConfiguration clSceneConfiguration = new SceneConfiguration();

                        // Registers the page as a parent for later top-level blocks, as for
                        // containers.
                        if (!m_clParentList.Contains(clParent))
                        {
                            m_clParentList.Add(clParent);
                        }

                        clSceneConfiguration.wAddress = wAddress;
                        clSceneConfiguration.wBlockSize = wBlockSize;
                        clSceneConfiguration.enParamDesc = enParamDesc;
                        clSceneConfiguration.wCaptionReference = wCaptionReference;
                        clSceneConfiguration.strCaption = strCaption;
                        clSceneConfiguration.enSceneMode = (SceneMode)bReadByte();
                        clSceneConfiguration.bSceneDelay = bReadByte();
                        clSceneConfiguration.enSceneCallRemote = (SceneCallRemote)bReadByte();
                        clParent.clInteractionUnits.Add(clSceneConfiguration);

                        // Three field bytes make the header 8 bytes in all, so below the
                        // configuration counts itself as 6.
                        m_wCurrentBlockAddress += 3;

                        // block Length (including type, blockSize, caption), scene mode, scene delay, scene call remote
                        clParent.wScannedChildBlockSize +=
                            (ushort)(1 + 2 + 2 + 1 + 1 + 1);

                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // 6 = 8 - 2. Example: a configuration with one three-channel type
                                // block (size 10) and two scenes (size 7 each) has size 6 + 12 + 9
                                // + 9 = 36.
                                clSceneConfiguration.wScannedChildBlockSize = 6;

                                if (clSceneConfiguration.wScannedChildBlockSize != clSceneConfiguration.wBlockSize)
                                {

                                    if (clSceneConfiguration.wScannedChildBlockSize < clSceneConfiguration.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clSceneConfiguration);

                                        if (clSceneConfiguration.wScannedChildBlockSize != clSceneConfiguration.wBlockSize)
                                        {
                                            string strMessage = "Scanned child block size does not match to the " +
                                                "expected block size in parameter block: " + clSceneConfiguration.enParamDesc;

                                            throw new ConfigurationException(strMessage);
                                        }

                                        // Only the nested bytes are added to the parent: 30 in the
                                        // 36-byte example, after the 8 header bytes counted
                                        // earlier, for 38 = 36 + 2.
                                        clParent.wScannedChildBlockSize += (ushort)(clSceneConfiguration.wScannedChildBlockSize - 6);
                                    } // if memory is not completly scanned yet.
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clSceneConfiguration.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clParent.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### SceneDatatypeValue ######

                    case ParamDesc.SceneDatatypeValue:

                        // Only valid inside a SceneConfiguration.
                        if (clParent.GetType() != typeof(SceneConfiguration))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        SceneConfiguration clSceneConfigurationTemp = (SceneConfiguration)clParent;

                        // The size is 7 plus one type byte per channel: descriptor, caption word,
                        // the types and two reference words, so a size of 10 gives 3 channels. A
                        // size below 7 wraps in the byte cast to a large count and is rejected by
                        // the limit of 15.
                        byte bChannelNumber = (byte)(wBlockSize - 7);

                        if (bChannelNumber > 15)
                        {
                            throw new ConfigurationException("To many scene value channels: " + bChannelNumber);
                        }

                        SceneConfiguration.SceneValueObject[] clSceneValueObjects =
                            new SceneConfiguration.SceneValueObject[bChannelNumber];

                        // Every channel object carries the header data of this one block, so all
                        // channels share its address, size and caption.
                        for (byte i = 0; i < clSceneValueObjects.Length; i++)
                        {
                            clSceneValueObjects[i] = new SceneConfiguration.SceneValueObject();
                            clSceneValueObjects[i].enSceneValueType = (SceneValueType)bReadByte();
                            clSceneValueObjects[i].wAddress = wAddress;
                            clSceneValueObjects[i].wBlockSize = wBlockSize;
                            clSceneValueObjects[i].enParamDesc = enParamDesc;
                            clSceneValueObjects[i].wCaptionReference = wCaptionReference;
                            clSceneValueObjects[i].strCaption = strCaption;
                        }

                        ushort wObjRefExternal = wReadWord();
                        ushort wObjRefInternal = wReadWord();

                        // The internal reference must be UInt16.MaxValue; only external objects
                        // are allowed for these channels.
                        if (wObjRefInternal != UInt16.MaxValue)
                        {
                            throw new ConfigurationException("Internal objects are not allowed for old scene concept.");
                        }

                        for (byte i = 0; i < clSceneValueObjects.Length; i++)
                        {
                            // Channels use consecutive external objects from the given reference:
                            // external 20 with three channels gives 20, 21 and 22.
                            clSceneValueObjects[i].wObjectReferenceExternal = (ushort)(wObjRefExternal + i);
                            clSceneValueObjects[i].wObjectReferenceInternal = wObjRefInternal;
                        }

                        // Replaces any earlier channel array on the configuration. Scene-value
                        // blocks read after this are checked against its length.
                        clSceneConfigurationTemp.aclSceneValueObjects = clSceneValueObjects;

                        // 4 + n covers the type bytes and the two reference words; with the 5
                        // header bytes that equals size 7 + n plus the size word.
                        m_wCurrentBlockAddress += (ushort)(4 + bChannelNumber);

                        clParent.wScannedChildBlockSize += (ushort)(wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            }
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### SceneValue ######

                    case ParamDesc.SceneValue:

                        if (clParent.GetType() != typeof(SceneConfiguration))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        SceneConfiguration clSceneConfiguration2 = (SceneConfiguration)clParent;

                        // The type block must come before any scene-value block in the same
                        // configuration, because the value widths are taken from it.
                        if (clSceneConfiguration2.aclSceneValueObjects == null)
                        {
                            throw new ConfigurationException("Scene value channels are not initialized.");
                        }

                        // The size is 4 plus one value byte per channel: descriptor, caption word,
                        // scene number and the values. A size of 7 means 3 values, which must
                        // match 3 channels.
                        byte bSceneValueNumber = (byte)(wBlockSize - 4);

                        if (clSceneConfiguration2.aclSceneValueObjects.Length != bSceneValueNumber)
                        {
                            throw new ConfigurationException("Number of scene values does not correspond to " +
                                "number of scene value channels.");
                        }

                        SceneConfiguration.SceneValue[] clSceneValues =
                            new SceneConfiguration.SceneValue[bSceneValueNumber];

                        // A single scene number applies to every value in the block.
                        byte bSceneNumber = bReadByte();

                        for (byte i = 0; i < clSceneValues.Length; i++)
                        {
                            clSceneValues[i] = new SceneConfiguration.SceneValue();

                            // Both widths take one byte in the file; only the enum that stores the
                            // byte differs. Write chooses the same enum from the channel type.
                            if (clSceneConfiguration2.aclSceneValueObjects[i].enSceneValueType == SceneValueType.Width1Bit)
                            {
                                clSceneValues[i].enSceneValue1Bit = (SceneValue1Bit)bReadByte();

                            } // if scene value is 1 Bit
                            else if (clSceneConfiguration2.aclSceneValueObjects[i].enSceneValueType == SceneValueType.Width8Bit)
                            {
                                clSceneValues[i].enSceneValue8Bit = (SceneValue8Bit)bReadByte();
                            } // if scene value is 8 Bit
                            else
                            {
                                throw new ConfigurationException("Unknown scene value type: " + 
                                    clSceneConfiguration2.aclSceneValueObjects[i].enSceneValueType);
                            } // if bit length is not supported

                            clSceneValues[i].bSceneId = bSceneNumber;
                            clSceneValues[i].wAddress = wAddress;
                            clSceneValues[i].wBlockSize = wBlockSize;
                            clSceneValues[i].enParamDesc = enParamDesc;
                            clSceneValues[i].wCaptionReference = wCaptionReference;
                            clSceneValues[i].strCaption = strCaption;
                        } // for all scene value objects in a scene

                        // Scenes are appended in file order. Write uses the array index only as
                        // its loop counter, while bSceneId keeps the stored number.
                        if (clSceneConfiguration2.aclScenes == null)
                        {
                            clSceneConfiguration2.aclScenes = new SceneConfiguration.SceneValue[1][];
                            clSceneConfiguration2.aclScenes[0] = clSceneValues;
                        }
                        else
                        {
                            List<SceneConfiguration.SceneValue[]> clScenesTemp = 
                                new List<SceneConfiguration.SceneValue[]>(clSceneConfiguration2.aclScenes);
                            clScenesTemp.Add(clSceneValues);
                            clSceneConfiguration2.aclScenes = clScenesTemp.ToArray();
                        }

                        // 1 + n covers the scene number and the value bytes; plus the 5 header
                        // bytes this equals size 4 + n plus the size word.
                        m_wCurrentBlockAddress += (ushort)(1 + bSceneValueNumber);

                        clParent.wScannedChildBlockSize += (ushort)(wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            }
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Logical Gate ######

                    case ParamDesc.LogicGate:

                        // Logic gates may only sit directly on a page.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        LogicGate clLogicGate = new LogicGate();

                        if (!m_clParentList.Contains(clParent))
                        {
                            m_clParentList.Add(clParent);
                        }

                        clLogicGate.wAddress = wAddress;
                        clLogicGate.wBlockSize = wBlockSize;
                        clLogicGate.enParamDesc = enParamDesc;
                        clLogicGate.wCaptionReference = wCaptionReference;
                        clLogicGate.strCaption = strCaption;
                        clLogicGate.enGateType = (GateType)bReadByte();
                        clLogicGate.enOutputTrigger = (OutputTrigger)bReadByte();
                        clLogicGate.boDelayEnable = (bReadByte() != 0);
                        // The output delay is a word that stReadDelay scales to 100 ms steps.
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

                        // 16 field bytes: eight single bytes, the delay word, the lock-module word
                        // and the two object reference words.
                        m_wCurrentBlockAddress += 16;

                        // block Length (including type, blockSize, caption) and gate parameters
                        clParent.wScannedChildBlockSize +=
                            (ushort)(1 + 2 + 2 + 16);

                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // 19 = 21 - 2. A gate with three inputs (size 10) and one output
                                // (size 9) has size 19 + 3 × 12 + 11 = 66.
                                clLogicGate.wScannedChildBlockSize = 19;

                                if (clLogicGate.wScannedChildBlockSize != clLogicGate.wBlockSize)
                                {

                                    if (clLogicGate.wScannedChildBlockSize < clLogicGate.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clLogicGate);

                                        if (clLogicGate.wScannedChildBlockSize != clLogicGate.wBlockSize)
                                        {
                                            string strMessage = "Scanned child block size does not match to the " +
                                                "expected block size in parameter block: " + clLogicGate.enParamDesc;

                                            throw new ConfigurationException(strMessage);
                                        }

                                        // Adds only the inputs and output, 66 - 19 = 47 for that
                                        // gate, after the 21 header bytes counted earlier.
                                        clParent.wScannedChildBlockSize += (ushort)
                                            (clLogicGate.wScannedChildBlockSize - 19);
                                    } // if memory is not completly scanned yet.
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clLogicGate.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clParent.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Logical Input ######

                    case ParamDesc.LogicInput:

                        // Inputs are valid only inside a logic gate.
                        if (clParent.GetType() != typeof(LogicGate))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 10 = 3 + 7: logic byte, reset-state flag, object type byte and the two
                        // object reference words.
                        if (wBlockSize != 10)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        LogicGate.Input clLogicGateInput = new LogicGate.Input();
                        clLogicGateInput.wAddress = wAddress;
                        clLogicGateInput.wBlockSize = wBlockSize;
                        clLogicGateInput.enParamDesc = enParamDesc;
                        clLogicGateInput.wCaptionReference = wCaptionReference;
                        clLogicGateInput.strCaption = strCaption;
                        clLogicGateInput.enInputLogic = (InputOutputLogic)bReadByte();
                        clLogicGateInput.boStateAfterReset = (bReadByte() != 0);
                        clLogicGateInput.enObjectType = (ObjectType)bReadByte();
                        clLogicGateInput.wObjectReferenceExternal = wReadWord();
                        clLogicGateInput.wObjectReferenceInternal = wReadWord();

                        // The inputs array grows by copying for each input block, so inputs keep
                        // file order. An empty array is replaced by a one-element array.
                        if (((LogicGate)clParent).aclInputs.Length == 0)
                        {
                            ((LogicGate)clParent).aclInputs = new LogicGate.Input[1];
                            ((LogicGate)clParent).aclInputs[0] = clLogicGateInput;
                        }
                        else
                        {
                            List<LogicGate.Input> abTempInputList = new List<LogicGate.Input>(
                                ((LogicGate)clParent).aclInputs);
                            abTempInputList.Add(clLogicGateInput);
                            ((LogicGate)clParent).aclInputs = abTempInputList.ToArray();
                        }

                        m_wCurrentBlockAddress += 7;

                        clParent.wScannedChildBlockSize += (ushort)(clLogicGateInput.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Logical Output ######

                    case ParamDesc.LogicOutput:

                        if (clParent.GetType() != typeof(LogicGate))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        if (wBlockSize != 9)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        // A gate holds a single output. The block goes into clOutput, so a later
                        // output block replaces an earlier one.
                        LogicGate.Output clLogicGateOutput = new LogicGate.Output();
                        clLogicGateOutput.wAddress = wAddress;
                        clLogicGateOutput.wBlockSize = wBlockSize;
                        clLogicGateOutput.enParamDesc = enParamDesc;
                        clLogicGateOutput.wCaptionReference = wCaptionReference;
                        clLogicGateOutput.strCaption = strCaption;
                        clLogicGateOutput.enOutputLogic = (InputOutputLogic)bReadByte();
                        clLogicGateOutput.enObjectType = (ObjectType)bReadByte();
                        clLogicGateOutput.wObjectReferenceExternal = wReadWord();
                        clLogicGateOutput.wObjectReferenceInternal = wReadWord();

                        ((LogicGate)clParent).clOutput = clLogicGateOutput;

                        // 6 field bytes; 5 + 6 = 11 = 9 + 2.
                        m_wCurrentBlockAddress += 6;

                        clParent.wScannedChildBlockSize += (ushort)(clLogicGateOutput.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### TimerModule ######

                    case ParamDesc.TimerGeneral:

                        // Timer modules may only sit directly on a page.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        TimerModule clTimerModule = new TimerModule();

                        if (!m_clParentList.Contains(clParent))
                        {
                            m_clParentList.Add(clParent);
                        }

                        clTimerModule.wAddress = wAddress;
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

                        // Eight field bytes: two flags and three words. The header totals 13
                        // bytes, so the module counts itself as 11.
                        m_wCurrentBlockAddress += 8;

                        // block Length (including type, blockSize, caption) and timer parameters
                        clParent.wScannedChildBlockSize +=
                            (ushort)(1 + 2 + 2 + 8);

                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // Example: a module with one channel of size 17 + 26 = 43, holding
                                // two switch times of size 11, has size 11 + 45 = 56.
                                clTimerModule.wScannedChildBlockSize = 11;

                                if (clTimerModule.wScannedChildBlockSize != clTimerModule.wBlockSize)
                                {

                                    if (clTimerModule.wScannedChildBlockSize < clTimerModule.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clTimerModule);

                                        if (clTimerModule.wScannedChildBlockSize != clTimerModule.wBlockSize)
                                        {
                                            string strMessage = "Scanned child block size does not match to the " +
                                                "expected block size in parameter block: " + clTimerModule.enParamDesc;

                                            throw new ConfigurationException(strMessage);
                                        }

                                        // Adds only the channels' bytes: 56 - 11 = 45 in that
                                        // example, after the 13 header bytes counted earlier.
                                        clParent.wScannedChildBlockSize += (ushort)
                                            (clTimerModule.wScannedChildBlockSize - 11);
                                    } // if memory is not completly scanned yet.
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clTimerModule.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clParent.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Timer Channel ######

                    case ParamDesc.TimerChannel:

                        // Channels are valid only inside a timer module, and each channel can hold
                        // switch-time blocks of its own.
                        if (clParent.GetType() != typeof(TimerModule))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        TimerModule.Channel clChannel = new TimerModule.Channel();

                        // Registers the timer module, not the channel, as a parent for later
                        // top-level blocks.
                        if (!m_clParentList.Contains(clParent))
                        {
                            m_clParentList.Add(clParent);
                        }

                        clChannel.wAddress = wAddress;
                        clChannel.wBlockSize = wBlockSize;
                        clChannel.enParamDesc = enParamDesc;
                        clChannel.wCaptionReference = wCaptionReference;
                        clChannel.strCaption = strCaption;
                        clChannel.enTimeChannelFunction = (TimeChannelFunc)bReadByte();
                        clChannel.enSceneFunction = (ButtonFunction)bReadByte();
                        clChannel.enValueType = (DataPointTypeValueView)bReadByte();
                        clChannel.enValueSubType = (ViewFormat)bReadByte();
                        clChannel.enThermostatInputObjects = (ThermostatInputObjects)bReadByte();
                        clChannel.boChannelLockable = (bReadByte() != 0);
                        clChannel.wChannelLockModuleID = wReadWord();
                        clChannel.enChannelLockBehavior = (LockBehavior)bReadByte();
                        clChannel.boSendOnUnlock = (bReadByte() != 0);
                        clChannel.wObjectReferenceExternal = wReadWord();
                        clChannel.wObjectReferenceInternal = wReadWord();

                        // Channels are appended in file order, the order in which
                        // OldSceneConceptSupportForTimerModule and Write later iterate them.
                        if (((TimerModule)clParent).aclChannels.Length == 0)
                        {
                            ((TimerModule)clParent).aclChannels = new TimerModule.Channel[1];
                            ((TimerModule)clParent).aclChannels[0] = clChannel;
                        }
                        else
                        {
                            List<TimerModule.Channel> clTemp = new List<TimerModule.Channel>(
                                ((TimerModule)clParent).aclChannels);
                            clTemp.Add(clChannel);
                            ((TimerModule)clParent).aclChannels = clTemp.ToArray();
                        }

                        // 14 field bytes: six single bytes, the lock-module word, two more bytes
                        // and the two reference words. The header totals 19 bytes, so the channel
                        // counts itself as 17.
                        m_wCurrentBlockAddress += 14;

                        // block Length (including type, blockSize, caption) and channel parameters
                        clParent.wScannedChildBlockSize +=
                            (ushort)(1 + 2 + 2 + 14);

                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                clChannel.wScannedChildBlockSize = 17;

                                if (clChannel.wScannedChildBlockSize != clChannel.wBlockSize)
                                {

                                    if (clChannel.wScannedChildBlockSize < clChannel.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clChannel);

                                        if (clChannel.wScannedChildBlockSize != clChannel.wBlockSize)
                                        {
                                            string strMessage = "Scanned child block size does not match to the " +
                                                "expected block size in parameter block: " + clChannel.enParamDesc;

                                            throw new ConfigurationException(strMessage);
                                        }

                                        // Adds only the channel's switch times: 43 - 17 = 26 for a
                                        // channel with two of them.
                                        clParent.wScannedChildBlockSize += (ushort)
                                            (clChannel.wScannedChildBlockSize - 17);
                                    } // if memory is not completly scanned yet.
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clChannel.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clParent.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Switch Time ######

                    case ParamDesc.TimerSwitchTime:

                        // Switch times are valid only inside a timer channel.
                        if (clParent.GetType() != typeof(TimerModule.Channel))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 11 = 3 + 8: four value bytes, three time bytes and one week-day byte.
                        // Write patches offsets 5 to 12, which covers all of them.
                        if (wBlockSize != 11)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        TimerModule.SwitchTime clSwitchTime = new TimerModule.SwitchTime();
                        clSwitchTime.wAddress = wAddress;
                        clSwitchTime.wBlockSize = wBlockSize;
                        clSwitchTime.enParamDesc = enParamDesc;
                        clSwitchTime.wCaptionReference = wCaptionReference;
                        clSwitchTime.strCaption = strCaption;
                        // The value bytes are stored reversed, the first byte read at index 3.
                        // Write reverses them again, so each byte returns to its original address.
                        clSwitchTime.abValue[3] = bReadByte();
                        clSwitchTime.abValue[2] = bReadByte();
                        clSwitchTime.abValue[1] = bReadByte();
                        clSwitchTime.abValue[0] = bReadByte();
                        // The time is read after the value bytes, from offsets 9 to 11.
                        clSwitchTime.stSwitchTime = stReadTime();
                        clSwitchTime.clWeekDay = clReadWeekDay();
                        
                        if (((TimerModule.Channel)clParent).aclSwitchTimes.Length == 0)
                        {
                            ((TimerModule.Channel)clParent).aclSwitchTimes = new TimerModule.SwitchTime[1];
                            ((TimerModule.Channel)clParent).aclSwitchTimes[0] = clSwitchTime;
                        }
                        else
                        {
                            List<TimerModule.SwitchTime> clTemp = new List<TimerModule.SwitchTime>(
                                ((TimerModule.Channel)clParent).aclSwitchTimes);
                            clTemp.Add(clSwitchTime);
                            ((TimerModule.Channel)clParent).aclSwitchTimes = clTemp.ToArray();
                        }

                        m_wCurrentBlockAddress += 8;

                        clParent.wScannedChildBlockSize += (ushort)(clSwitchTime.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Alarm ######

                    case ParamDesc.AlarmGeneral:

                        // Alarm modules may only sit directly on a page.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        AlarmModule clAlarmModule = new AlarmModule();

                        if (!m_clParentList.Contains(clParent))
                        {
                            m_clParentList.Add(clParent);
                        }

                        clAlarmModule.wAddress = wAddress;
                        clAlarmModule.wBlockSize = wBlockSize;
                        clAlarmModule.enParamDesc = enParamDesc;
                        clAlarmModule.wCaptionReference = wCaptionReference;
                        clAlarmModule.strCaption = strCaption;
                        clAlarmModule.wMaxEntryCount = wReadWord();
                        clAlarmModule.boAlarmSoundUserDefined = (bReadByte() > 0);
                        // The alarm sound file name is resolved from X0000 like the font name; the
                        // language path is restored afterwards.
                        string strTempLanguagePath = m_strLanguagePath;
                        m_strLanguagePath = @"X0000" + @"\";
                        clAlarmModule.strAlarmSoundFile = strResolveStringResource(wReadWord());
                        m_strLanguagePath = strTempLanguagePath;
                        // The volume lies at offset 10 of the block, the byte that Write patches.
                        clAlarmModule.enVolume = (Volume)bReadByte();
                        clParent.clInteractionUnits.Add(clAlarmModule);

                        // Six field bytes. The header totals 11 bytes, so the module counts itself
                        // as 9.
                        m_wCurrentBlockAddress += 6;

                        // block Length (including type, blockSize, caption) and alarm parameters
                        clParent.wScannedChildBlockSize +=
                            (ushort)(1 + 2 + 2 + 6);

                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                clAlarmModule.wScannedChildBlockSize = 9;

                                if (clAlarmModule.wScannedChildBlockSize != clAlarmModule.wBlockSize)
                                {

                                    if (clAlarmModule.wScannedChildBlockSize < clAlarmModule.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clAlarmModule);

                                        if (clAlarmModule.wScannedChildBlockSize != clAlarmModule.wBlockSize)
                                        {
                                            string strMessage = "Scanned child block size does not match to the " +
                                                "expected block size in parameter block: " + clAlarmModule.enParamDesc;

                                            throw new ConfigurationException(strMessage);
                                        }

                                        // Adds only the messages' bytes; a module with two
                                        // messages of size 28 has size 9 + 60 = 69 and adds 60
                                        // here.
                                        clParent.wScannedChildBlockSize += (ushort)
                                            (clAlarmModule.wScannedChildBlockSize - 9);
                                    } // if memory is not completly scanned yet.
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clAlarmModule.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clParent.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Alarm Message ######

                    case ParamDesc.AlarmMessage:

                        if (clParent.GetType() != typeof(AlarmModule))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 28 = 3 + 25: flag and enum bytes, the symbol and page words, the
                        // confirmation text word, the entry-count word and the two object
                        // reference words.
                        if (wBlockSize != 28)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        AlarmModule.Message clMessage = new AlarmModule.Message();
                        clMessage.wAddress = wAddress;
                        clMessage.wBlockSize = wBlockSize;
                        clMessage.enParamDesc = enParamDesc;
                        clMessage.wCaptionReference = wCaptionReference;
                        clMessage.strCaption = strCaption;
                        clMessage.boGeneratePopUp = (bReadByte() != 0);
                        clMessage.wSymbolReference = wReadWord();
                        clMessage.enAlarmDataPointType = (DataPointTypeAlarm)bReadByte();
                        clMessage.enAlarmTrigger = (OnOffTelegram)bReadByte();
                        clMessage.boBuzzer = (bReadByte() != 0);
                        clMessage.enBuzzerTimeout = (BuzzerTimeout)bReadByte();
                        clMessage.boSendOnConfirmation = (bReadByte() != 0);
                        clMessage.enConfirmationValue = (OnOffTelegram)bReadByte();
                        clMessage.strConfirmationString = strResolveStringResource(wReadWord());
                        clMessage.boExternalConfirmation = (bReadByte() != 0);
                        clMessage.enExternalConfirmationTrigger = (OnOffTelegram)bReadByte();
                        clMessage.wPageID = wReadWord();
                        clMessage.boHistoryEntry = (bReadByte() != 0);
                        clMessage.wMaxEntryCount = wReadWord();
                        clMessage.boAppearEntry = (bReadByte() != 0);
                        clMessage.boDisAppearEntry = (bReadByte() != 0);
                        clMessage.boConfirmationEntry = (bReadByte() != 0);
                        clMessage.wObjectReferenceExternal = wReadWord();
                        clMessage.wObjectReferenceInternal = wReadWord();                        

                        // Messages are appended in file order by copying the array into a list and
                        // back.
                        if (((AlarmModule)clParent).aclMessages.Length == 0)
                        {
                            ((AlarmModule)clParent).aclMessages = new AlarmModule.Message[1];
                            ((AlarmModule)clParent).aclMessages[0] = clMessage;
                        }
                        else
                        {
                            List<AlarmModule.Message> clTemp = new List<AlarmModule.Message>(
                                ((AlarmModule)clParent).aclMessages);
                            clTemp.Add(clMessage);
                            ((AlarmModule)clParent).aclMessages = clTemp.ToArray();
                        }

                        m_wCurrentBlockAddress += 25;

                        clParent.wScannedChildBlockSize += (ushort)(clMessage.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Presence simulation ######

                    case ParamDesc.PresenceSimulationGeneral:

                        // Presence simulation may only sit directly on a page.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        PresenceSimulation clPresenceSimulation = new PresenceSimulation();

                        if (!m_clParentList.Contains(clParent))
                        {
                            m_clParentList.Add(clParent);
                        }

                        clPresenceSimulation.wAddress = wAddress;
                        clPresenceSimulation.wBlockSize = wBlockSize;
                        clPresenceSimulation.enParamDesc = enParamDesc;
                        clPresenceSimulation.wCaptionReference = wCaptionReference;
                        clPresenceSimulation.strCaption = strCaption;
                        // Recording mode is the byte at offset 6, right after the time span at
                        // offset 5; Write patches only the mode.
                        clPresenceSimulation.enRecordingTimeSpan = (RecordingTimeSpan)bReadByte();
                        clPresenceSimulation.enRecordingMode = (RecordingMode)bReadByte();
                        clPresenceSimulation.enPlayingStartDelay = (PlayingStartDelay)bReadByte();
                        clPresenceSimulation.wObjectReferenceExternal = wReadWord();
                        clPresenceSimulation.wObjectReferenceInternal = wReadWord();
                        clParent.clInteractionUnits.Add(clPresenceSimulation);

                        // Seven field bytes. The header totals 12 bytes, so the simulation counts
                        // itself as 10.
                        m_wCurrentBlockAddress += 7;

                        // block Length (including type, blockSize, caption) and presence simulation parameters
                        clParent.wScannedChildBlockSize +=
                            (ushort)(1 + 2 + 2 + 7);

                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                clPresenceSimulation.wScannedChildBlockSize = 10;

                                if (clPresenceSimulation.wScannedChildBlockSize != clPresenceSimulation.wBlockSize)
                                {

                                    if (clPresenceSimulation.wScannedChildBlockSize < clPresenceSimulation.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clPresenceSimulation);

                                        if (clPresenceSimulation.wScannedChildBlockSize != clPresenceSimulation.wBlockSize)
                                        {
                                            string strMessage = "Scanned child block size does not match to the " +
                                                "expected block size in parameter block: " + clPresenceSimulation.enParamDesc;

                                            throw new ConfigurationException(strMessage);
                                        }

                                        // Adds only the channels' bytes; with three channels of
                                        // size 8 the simulation has size 10 + 30 = 40 and adds 30
                                        // here.
                                        clParent.wScannedChildBlockSize += (ushort)
                                            (clPresenceSimulation.wScannedChildBlockSize - 10);
                                    } // if memory is not completly scanned yet.
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clPresenceSimulation.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }

                                if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                                {
                                    if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                                    {
                                        // read next child blocks
                                        ReadBlock(clParent);
                                    }
                                    else
                                    {
                                        string strMessage = "Scanned child block size overflow in parameter block: " +
                                            clParent.enParamDesc;
                                        throw new ConfigurationException(strMessage);
                                    }
                                }
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Presence Simulation Channel ######

                    case ParamDesc.PresenceSimulationChannel:

                        if (clParent.GetType() != typeof(PresenceSimulation))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 8 = 3 + 5: data type byte and two object reference words.
                        if (wBlockSize != 8)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        PresenceSimulation.Channel clPSChannel = new PresenceSimulation.Channel();
                        clPSChannel.wAddress = wAddress;
                        clPSChannel.wBlockSize = wBlockSize;
                        clPSChannel.enParamDesc = enParamDesc;
                        clPSChannel.wCaptionReference = wCaptionReference;
                        clPSChannel.strCaption = strCaption;
                        clPSChannel.enDataType = (DataTypePresSimu)bReadByte();
                        clPSChannel.wObjectReferenceExternal = wReadWord();
                        clPSChannel.wObjectReferenceInternal = wReadWord();

                        // Channels are appended in file order, like timer channels.
                        if (((PresenceSimulation)clParent).aclChannels.Length == 0)
                        {
                            ((PresenceSimulation)clParent).aclChannels = new PresenceSimulation.Channel[1];
                            ((PresenceSimulation)clParent).aclChannels[0] = clPSChannel;
                        }
                        else
                        {
                            List<PresenceSimulation.Channel> clTemp = new List<PresenceSimulation.Channel>(
                                ((PresenceSimulation)clParent).aclChannels);
                            clTemp.Add(clPSChannel);
                            ((PresenceSimulation)clParent).aclChannels = clTemp.ToArray();
                        }

                        m_wCurrentBlockAddress += 5;

                        clParent.wScannedChildBlockSize += (ushort)(clPSChannel.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ####### Thermostat ######

                    case ParamDesc.Thermostat:

                        // Thermostats may only sit directly on a page.
                        if (clParent.GetType() != typeof(Page))
                        {
                            throw new ConfigurationException("Invalid parent: " + clParent.GetType() +
                                " for parameter block: " + enParamDesc);
                        }

                        // 71 = 3 + 68: 64 single-byte settings followed by the two object
                        // reference words. Write patches none of them.
                        if (wBlockSize != 71)
                        {
                            throw new ConfigurationException("Expected and actual block size is not compliant. " +
                                "Parameter block: " + enParamDesc);
                        }

                        Thermostat clThermostat = new Thermostat();
                        clThermostat.wAddress = wAddress;
                        clThermostat.wBlockSize = wBlockSize;
                        clThermostat.enParamDesc = enParamDesc;
                        clThermostat.wCaptionReference = wCaptionReference;
                        clThermostat.strCaption = strCaption;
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
                        clThermostat.bValveOnTime = (bReadByte());
                        clThermostat.boExternalTempSensor = (bReadByte() != 0);
                        clThermostat.enDeltaTempAutoSend = (DeltaTempAutoSend)bReadByte();
                        clThermostat.enOffsetSign = (OffsetSign)bReadByte();
                        clThermostat.bTempOffset = (bReadByte());
                        clThermostat.enTempCycleTime = (OutputCycleTime)bReadByte();
                        clThermostat.enControlOutputCh1 = (InputOutputLogic)bReadByte();
                        clThermostat.enControlOutputCh2 = (InputOutputLogic)bReadByte();
                        clThermostat.bControlValueAutoSend = bReadByte();
                        clThermostat.enControlValueCycleTime = (ControlValueCycleTime)bReadByte();
                        clThermostat.enOutputCycleTime = (OutputCycleTime)bReadByte();
                        clThermostat.enOutputFilter = (OuputFilter)bReadByte();
                        clThermostat.bOutputMinCh1 = (bReadByte());
                        clThermostat.bOutputMaxCh1 = (bReadByte());
                        clThermostat.bOutputMinCh2 = (bReadByte());
                        clThermostat.bOutputMaxCh2 = (bReadByte());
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
                        clThermostat.bFanLevelMinMed = (bReadByte());
                        clThermostat.bFanLevelMedMax = (bReadByte());
                        clThermostat.bFanHysteresis = (bReadByte());
                        clThermostat.bAfterVentilation = bReadByte();
                        clThermostat.enWarmStartMode = (WarmStartMode)bReadByte();
                        clThermostat.bWarmStartTemperatur = bReadByte();
                        clThermostat.bWarmStartDelay = bReadByte();
                        clThermostat.boFanCyclicOn = (bReadByte() != 0);
                        clThermostat.bFanCyclicOffTime = (bReadByte());
                        clThermostat.bFanCyclicOnTime = (bReadByte());
                        clThermostat.wObjectReferenceExternal = wReadWord();
                        clThermostat.wObjectReferenceInternal = wReadWord();
                        clParent.clInteractionUnits.Add(clThermostat);

                        // 68 field bytes; 5 + 68 = 73 = 71 + 2.
                        m_wCurrentBlockAddress += 68;

                        clParent.wScannedChildBlockSize += (ushort)(clThermostat.wBlockSize + 2);
                        if (clParent.wScannedChildBlockSize != clParent.wBlockSize)
                        {
                            if (clParent.wScannedChildBlockSize < clParent.wBlockSize)
                            {
                                // read next child blocks
                                ReadBlock(clParent);
                            } // if memory is not completly scanned yet.
                            else
                            {
                                string strMessage = "Scanned child block size overflow in parameter block: " +
                                    clParent.enParamDesc;
                                throw new ConfigurationException(strMessage);
                            }
                        }
                        break;

                    // ######## Not handled parameter blocks #########

                    default:
                        // Any descriptor without a case stops the read. The raw byte is shown in
                        // hex because it may have no enum name.
                        throw new ConfigurationException("Unknown parameter descriptor: 0x" + bParamDescHex.ToString("X"));
                } // switch object type
            }
            catch (Exception ex)
            {
                // ReadBlock recurses for every sibling and child, so a failure deep in the file is
                // wrapped once per recursion level, each level adding "Reading configuration block
                // failed.".
                string strMessage = "Reading configuration block failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // ReadBlock()

        /// <summary>
        /// Writes new text(s) to the corresponding text file(s) in regards to the given reference.
        /// If a valid language id is given only the text with the corresponding language id is writen.
        /// If "InvalidLanguageID" is give the text is written to all given references regardless to any language id.
        /// </summary>
        /// <param name="wTextReference">Is the text reference used to find the file.</param>
        /// <param name="strText">Is the new text.</param>
        /// <param name="bLanguageID">Is the language ID of the text to be written. "InvalidLanguageID" writes all texts
        /// in any language referenced by the given text reference without considering the language ID.</param>
        public void ChangeText(ushort wTextReference, string strText, byte bLanguageID)
        {
            try
            {
                // UInt16.MaxValue stands for "no text" in strResolveStringResource, so it is
                // rejected in the else branch below instead of written.
                if (wTextReference != UInt16.MaxValue)
                {
                    // Reference 0x001A gives X001A.txt, the same name that
                    // strResolveStringResource reads.
                    string strFile = "X" + wTextReference.ToString("X4") + ".txt";
                    string strPath = m_strDirectoryConfigurationData + @"\txt\";

                    // 255 selects every language folder; any other value selects exactly one
                    // folder.
                    if (bLanguageID != 255)
                    {
                        // The byte is formatted with four hex digits, so language 7 maps to folder
                        // X0007, the same naming as the language path built from wLanguageID.
                        string strLanguage = "X" + bLanguageID.ToString("X4") + @"\";
                        string strFilePath = strPath + strLanguage + strFile;

                        if (File.Exists(strFilePath))
                        {
                            // The file is overwritten, not appended, so it then holds only strText
                            // and a line break; strResolveStringResource reads that first line
                            // back.
                            using (StreamWriter clStreamWriter = new StreamWriter(strFilePath, false, Encoding.UTF8))
                            {
                                clStreamWriter.WriteLine(strText);
                            }
                        }
                        else
                        {
                            // No file means string resource does not exist, so there is nothing to overwrite.
                            throw new ConfigurationException("File does not exist: " + strFile);
                        }
                    } // if valid language ID
                    else
                    {
                        // Every subfolder of txt counts as a language folder, including X0000.
                        string[] strPathsLanguage = Directory.GetDirectories(strPath);

                        foreach (string strPathTemp in strPathsLanguage)
                        {
                            string strFilePath = Path.Combine(strPathTemp, strFile);

                            // A subfolder without this file stops the loop with an exception, and
                            // folders handled before it keep the new text.
                            if (File.Exists(strFilePath))
                            {
                                // The explicit try/finally disposes the writer even when WriteLine
                                // throws, as the using block does in the single-language branch.
                                StreamWriter clStreamWriter = new StreamWriter(strFilePath, false, Encoding.UTF8);

                                try
                                {
                                    clStreamWriter.WriteLine(strText);
                                }
                                finally
                                {
                                    if (clStreamWriter != null)
                                    {
                                        clStreamWriter.Dispose();
                                    }
                                } // finally
                            }
                            else
                            {
                                // No file means string resource does not exist, so there is nothing to overwrite.
                                throw new ConfigurationException("File does not exist: " + strFile);
                            } // if file not exists

                        } // foreach language subdirectory
                    } // if all languages
                }
                else
                {
                    // Do not write invalid text references.
                    throw new ConfigurationException("Invalid Text reference: " +
                        wTextReference.ToString());
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Changing text failed!";
                throw new ConfigurationException(strMessage, ex);
            }
        } // ChangeText()

        /// <summary>
        /// Writes configuration data.
        /// </summary>
        public void Write()
        {
            // Declared before the try so that catch and finally can tell whether a backup was
            // made. Until the backup is created, neither restore nor delete takes place.
            string strBackupFile = "";

            try
            {
                m_clLogFile.WriteLine(ToString() + ".Write()", LogCategory.Debug);

                // An empty page list means Read has not filled the model; Clear also empties it.
                if (clPages.Count == 0)
                {
                    throw new ConfigurationException("In-memory object representation of the ETS configuration " +
                        "is empty. Read() must be called before.");
                }

                GeneralSettings clGeneralSettings = null;
                PresenceSimulation clPresenceSimulation = null;
                TimerModule clTimerModule = null;
                AlarmModule clAlarmModule = null;
                SceneConfiguration clSceneConfiguration = null;

                // Maps file addresses to the byte that must be stored there. A duplicate address
                // means two fields claim the same byte and is reported as an error.
                Dictionary<ushort, byte> clMemoryToBeWritten = new Dictionary<ushort, byte>();

                // find all instances of the inner ETS configuration representation that need to be writen

                foreach (Page clPageTemp in clPages)
                {
                    // Each of the five scans keeps the last matching unit in page order, so at
                    // most one block per type is written back. Only units directly on a page are
                    // seen, including those on the hidden timer-scene page.
                    foreach (InteractionUnit clInteractionUnitTemp in clPageTemp.clInteractionUnits)
                    {
                        if (clInteractionUnitTemp.GetType() == typeof(GeneralSettings))
                        {
                            clGeneralSettings = (GeneralSettings)clInteractionUnitTemp;
                        }
                    } // foreach element in page
                }

                foreach (Page clPageTemp in clPages)
                {
                    foreach (InteractionUnit clInteractionUnitTemp in clPageTemp.clInteractionUnits)
                    {
                        if (clInteractionUnitTemp.GetType() == typeof(PresenceSimulation))
                        {
                            clPresenceSimulation = (PresenceSimulation)clInteractionUnitTemp;
                        }
                    } // foreach element in page
                }

                foreach (Page clPageTemp in clPages)
                {
                    foreach (InteractionUnit clInteractionUnitTemp in clPageTemp.clInteractionUnits)
                    {
                        if (clInteractionUnitTemp.GetType() == typeof(TimerModule))
                        {
                            clTimerModule = (TimerModule)clInteractionUnitTemp;
                        }
                    } // foreach element in page
                }

                foreach (Page clPageTemp in clPages)
                {
                    foreach (InteractionUnit clInteractionUnitTemp in clPageTemp.clInteractionUnits)
                    {
                        if (clInteractionUnitTemp.GetType() == typeof(AlarmModule))
                        {
                            clAlarmModule = (AlarmModule)clInteractionUnitTemp;
                        }
                    } // foreach element in page
                }

                foreach (Page clPageTemp in clPages)
                {
                    foreach (InteractionUnit clInteractionUnitTemp in clPageTemp.clInteractionUnits)
                    {
                        if (clInteractionUnitTemp.GetType() == typeof(SceneConfiguration))
                        {
                            clSceneConfiguration = (SceneConfiguration)clInteractionUnitTemp;
                        }
                    } // foreach element in page
                }

                // find the corresponding hex addresses and write them to the memory list

                if (clGeneralSettings != null)
                {
                    m_clLogFile.WriteLine(ToString() + ".Write(); GeneralSettings; address: 0x" + 
                        clGeneralSettings.wAddress.ToString("X4") + 
                        "; caption: " + clGeneralSettings.strCaption + 
                        "; parameter descriptor: " + clGeneralSettings.enParamDesc + 
                        "; block size: " + clGeneralSettings.wBlockSize, 
                        LogCategory.Debug);

                    ushort wAddress = 0;
                    byte bValue = 0;

                    try
                    {
                        // Offsets are relative to the block's wAddress, where its size word
                        // starts. Offsets 11 and 12 hold the language ID, high byte first, as
                        // ReadBlock reads it.
                        wAddress = (ushort)(clGeneralSettings.wAddress + 11);
                        // Language 0x0107 writes 0x01 at offset 11 and 0x07 at offset 12.
                        bValue = (byte)(clGeneralSettings.wLanguageID >> 8);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }

                    try
                    {
                        wAddress = (ushort)(clGeneralSettings.wAddress + 11 + 1);
                        bValue = (byte)(clGeneralSettings.wLanguageID);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }

                    try
                    {
                        // Offsets 34 to 37 are active brightness, stand-by mode, stand-by timeout
                        // and stand-by brightness, in the order ReadBlock reads them.
                        wAddress = (ushort)(clGeneralSettings.wAddress + 34);
                        bValue = (byte)(clGeneralSettings.bBrightnessActive);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }

                    try
                    {
                        wAddress = (ushort)(clGeneralSettings.wAddress + 35);
                        bValue = (byte)(clGeneralSettings.enStandByMode);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }

                    try
                    {
                        wAddress = (ushort)(clGeneralSettings.wAddress + 36);
                        bValue = (byte)(clGeneralSettings.enStandByTimeout);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }

                    try
                    {
                        wAddress = (ushort)(clGeneralSettings.wAddress + 37);
                        bValue = (byte)(clGeneralSettings.bBrightnessStandBy);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }

                    try
                    {
                        // Offset 51 is the night-reduction brightness; offsets 38 to 50 are not
                        // written.
                        wAddress = (ushort)(clGeneralSettings.wAddress + 51);
                        bValue = (byte)(clGeneralSettings.bBrightnessNightReduction);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }

                    try
                    {
                        wAddress = (ushort)(clGeneralSettings.wAddress + 52);
                        // Convert.ToByte maps true to 1 and false to 0; ReadBlock reads any
                        // nonzero byte back as true.
                        bValue = Convert.ToByte(clGeneralSettings.boButtonFeedback);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }

                    try
                    {
                        wAddress = (ushort)(clGeneralSettings.wAddress + 53);
                        bValue = (byte)(clGeneralSettings.enButtonFeedbackVolume);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }

                    try
                    {
                        // Offset 54, the clock view mode, is skipped. Offsets 55 and 56 are the
                        // last GeneralSettings bytes written.
                        wAddress = (ushort)(clGeneralSettings.wAddress + 55);
                        bValue = Convert.ToByte(clGeneralSettings.boAutomaticSummerWinterAdjust);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }

                    try
                    {
                        wAddress = (ushort)(clGeneralSettings.wAddress + 56);
                        bValue = Convert.ToByte(clGeneralSettings.boTimeSynchronisation);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }
                }
                else
                {
                    // A model without GeneralSettings is rejected before any file is touched, so
                    // no backup exists yet.
                    throw new ConfigurationException("GeneralSettings not found.");
                }

                if (clPresenceSimulation != null)
                {
                    m_clLogFile.WriteLine(ToString() + ".Write(); PresenceSimulation; address: 0x" +
                        clPresenceSimulation.wAddress.ToString("X4") +
                        "; caption: " + clPresenceSimulation.strCaption +
                        "; parameter descriptor: " + clPresenceSimulation.enParamDesc +
                        "; block size: " + clPresenceSimulation.wBlockSize, 
                        LogCategory.Debug);

                    ushort wAddress = 0;
                    byte bValue = 0;

                    try
                    {
                        // Offset 6 is the recording mode; the recording time span at offset 5 is
                        // not written.
                        wAddress = (ushort)(clPresenceSimulation.wAddress + 6);
                        bValue = (byte)(clPresenceSimulation.enRecordingMode);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }
                }

                // The null checks allow timer modules without channels and channels without switch
                // times.
                if (clTimerModule != null &&
                    clTimerModule.aclChannels != null)
                {
                    foreach(TimerModule.Channel clChannel in clTimerModule.aclChannels)
                    {
                        if (clChannel.aclSwitchTimes != null)
                        {
                            foreach(TimerModule.SwitchTime clSwitchTime in clChannel.aclSwitchTimes)
                            {
                                m_clLogFile.WriteLine(ToString() + ".Write(); TimerModule; address: 0x" +
                                    clSwitchTime.wAddress.ToString("X4") +
                                    "; caption: " + clSwitchTime.strCaption +
                                    "; parameter descriptor: " + clSwitchTime.enParamDesc +
                                    "; block size: " + clSwitchTime.wBlockSize,
                                    LogCategory.Debug);

                                // Value bytes go to offsets 5 to 8 in the reverse of their array
                                // order, abValue[3] to offset 5, matching how ReadBlock read them.
                                for (byte bIndex = 0; bIndex < 4; bIndex++)
                                {
                                    ushort wAddressTemp = (ushort)(clSwitchTime.wAddress + 5 + bIndex);
                                    byte bValueTemp = clSwitchTime.abValue[3 - bIndex];

                                    try
                                    {
                                        clMemoryToBeWritten.Add(wAddressTemp, bValueTemp);
                                    }
                                    catch (ArgumentException ex)
                                    {
                                        string strErrorMessage = "The address: 0x" + wAddressTemp.ToString("X4") +
                                            " already exists in the dictionary: clMemoryToBeWritten";
                                        throw new ConfigurationException(strErrorMessage, ex);
                                    }
                                } // for all value bytes in reversed order

                                // The DateTime is converted back to three bytes, and index 2 goes
                                // to offset 9, mirroring stReadTime.
                                byte[] abSwitchTime = TypeConversion.abDateTimeToDPT10(clSwitchTime.stSwitchTime);

                                for (byte bIndex = 0; bIndex < 3; bIndex++)
                                {
                                    ushort wAddressTemp = (ushort)(clSwitchTime.wAddress + 9 + bIndex);
                                    byte bValueTemp = abSwitchTime[2 - bIndex];

                                    try
                                    {
                                        clMemoryToBeWritten.Add(wAddressTemp, bValueTemp);
                                    }
                                    catch (ArgumentException ex)
                                    {
                                        string strErrorMessage = "The address: 0x" + wAddressTemp.ToString("X4") +
                                            " already exists in the dictionary: clMemoryToBeWritten";
                                        throw new ConfigurationException(strErrorMessage, ex);
                                    }
                                } // for all time bytes in reversed order

                                byte bWeekDay = TimerModule.SwitchTime.WeekDay.BooleanToByte(clSwitchTime.clWeekDay);

                                // Offset 12 holds the packed week-day byte.
                                ushort wAddressTempWeekDay = (ushort)(clSwitchTime.wAddress + 12);
                                byte bValueTempWeekDay = bWeekDay;

                                try
                                {
                                    clMemoryToBeWritten.Add(wAddressTempWeekDay, bValueTempWeekDay);
                                }
                                catch (ArgumentException ex)
                                {
                                    string strErrorMessage = "The address: 0x" + wAddressTempWeekDay.ToString("X4") +
                                        " already exists in the dictionary: clMemoryToBeWritten";
                                    throw new ConfigurationException(strErrorMessage, ex);
                                }
                            } // foreach switch time
                        } // if timer switch times are given
                    } // foreach timer channel
                } // if timer channels are given

                if (clAlarmModule != null)
                {
                    m_clLogFile.WriteLine(ToString() + ".Write(); AlarmModule; address: 0x" +
                        clAlarmModule.wAddress.ToString("X4") +
                        "; caption: " + clAlarmModule.strCaption +
                        "; parameter descriptor: " + clAlarmModule.enParamDesc +
                        "; block size: " + clAlarmModule.wBlockSize,
                        LogCategory.Debug);

                    ushort wAddress = 0;
                    byte bValue = 0;

                    try
                    {
                        // Offset 10 holds the volume; the sound settings before it are not
                        // written.
                        wAddress = (ushort)(clAlarmModule.wAddress + 10);
                        bValue = (byte)(clAlarmModule.enVolume);
                        clMemoryToBeWritten.Add(wAddress, bValue);
                    }
                    catch (ArgumentException ex)
                    {
                        string strErrorMessage = "The address: 0x" + wAddress.ToString("X4") +
                            " already exists in the dictionary: clMemoryToBeWritten";
                        throw new ConfigurationException(strErrorMessage, ex);
                    }
                }

                // All three parts must exist; scenes are only written when a type block has
                // defined the value widths.
                if (clSceneConfiguration != null &&
                    clSceneConfiguration.aclScenes != null &&
                    clSceneConfiguration.aclSceneValueObjects != null)
                {
                    // Each scene is written into its own block: value n lies at offset 6 + n,
                    // after size word, descriptor, caption word and scene number.
                    for (byte bSceneID = 0; bSceneID < clSceneConfiguration.aclScenes.Length; bSceneID++)
                    {
                        if (clSceneConfiguration.aclScenes[bSceneID].Length > 0)
                        {
                            // The log line uses the first value's header data, which all values of
                            // a scene share.
                            m_clLogFile.WriteLine(ToString() + ".Write(); SceneConfiguration; address: 0x" +
                                clSceneConfiguration.aclScenes[bSceneID][0].wAddress.ToString("X4") +
                                "; caption: " + clSceneConfiguration.aclScenes[bSceneID][0].strCaption +
                                "; parameter descriptor: " + clSceneConfiguration.aclScenes[bSceneID][0].enParamDesc +
                                "; block size: " + clSceneConfiguration.aclScenes[bSceneID][0].wBlockSize,
                                LogCategory.Debug);
                        }

                        for (byte bChannel = 0; bChannel < clSceneConfiguration.aclScenes[bSceneID].Length; bChannel++)
                        {
                            ushort wAddressTemp = (ushort)(clSceneConfiguration.aclScenes[bSceneID][bChannel].wAddress + 6 + bChannel);
                            byte bValueTemp;

                            // The width is taken from the channel with the same index; both widths
                            // are written as a single byte.
                            if (clSceneConfiguration.aclSceneValueObjects[bChannel].enSceneValueType == SceneValueType.Width1Bit)
                            {
                                bValueTemp = (byte)clSceneConfiguration.aclScenes[bSceneID][bChannel].enSceneValue1Bit;
                            }
                            else if (clSceneConfiguration.aclSceneValueObjects[bChannel].enSceneValueType == SceneValueType.Width8Bit)
                            {
                                bValueTemp = (byte)clSceneConfiguration.aclScenes[bSceneID][bChannel].enSceneValue8Bit;
                            }
                            else
                            {
                                throw new ConfigurationException("Unkown scene value datatype: " + 
                                    clSceneConfiguration.aclSceneValueObjects[bChannel].enSceneValueType);
                            }

                            try
                            {
                                clMemoryToBeWritten.Add(wAddressTemp, bValueTemp);
                            }
                            catch (ArgumentException ex)
                            {
                                string strErrorMessage = "The address: 0x" + wAddressTemp.ToString("X4") +
                                    " already exists in the dictionary: clMemoryToBeWritten";
                                throw new ConfigurationException(strErrorMessage, ex);
                            }
                        }
                    }
                }

                // if anything has changed write to "*.hex" file
                if (clMemoryToBeWritten.Count > 0)
                {
                    // The backup name gets ".tmp" appended until it names no existing file:
                    // config.hex.tmp, then config.hex.tmp.tmp, and so on. Copying with overwrite
                    // false fails rather than replace a file.
                    strBackupFile = m_strFileConfigurationData + ".tmp";
                    while (File.Exists(strBackupFile))
                    {
                        strBackupFile += ".tmp";
                    }
                    File.Copy(m_strFileConfigurationData, strBackupFile, false);

                    // File.CreateText truncates the original, which is then rebuilt record by
                    // record from the backup. A failure from here on leaves a partial file until
                    // the catch copies the backup back.
                    using (StreamWriter clStreamWriter = File.CreateText(m_strFileConfigurationData))
                    {
                        using (StreamReader clStreamReader = File.OpenText(strBackupFile))
                        {
                            // hex file record storage
                            FileRecordHex clRecord = new FileRecordHex();

                            // iterate trough hex file
                            while (!clStreamReader.EndOfStream)
                            {
                                try
                                {
                                    // Every record is passed through, changed or not, so the
                                    // output keeps the backup's record layout and differs only in
                                    // patched data bytes.
                                    FileCoder.ParseHexFileData(clStreamReader, ref clRecord);
                                }
                                catch (Exception ex)
                                {
                                    string strMessage = "Parsing from *.hex file failed.";
                                    throw new ConfigurationException(strMessage, ex);
                                }

                                // replace the data in record that differ from the ETS file representation
                                for (byte bIndex = 0; bIndex < clRecord.bDataLength; bIndex++)
                                {
                                    // Addresses are the record address plus the index. A
                                    // GeneralSettings block at 0x4820 has its language high byte
                                    // at 0x482B, found at index 11 of a record starting at 0x4820.
                                    ushort wAddress = (ushort)(clRecord.wAddress + bIndex);
                                    byte bNewValue;

                                    // Bytes whose address is not in the dictionary keep the value
                                    // from the backup.
                                    if (clMemoryToBeWritten.TryGetValue(wAddress, out bNewValue))
                                    {
                                        clRecord.abData[bIndex] = bNewValue;
                                    }
                                }

                                FileCoder.WriteHexFileData(clStreamWriter, clRecord);
                            }
                        }
                    }

                    m_clLogFile.WriteLine(ToString() + ".Write(); successful", LogCategory.Debug);
                }
                else
                {
                    m_clLogFile.WriteLine(ToString() + ".Write(); no memory to be written", LogCategory.Debug);
                }
            }
            catch (Exception ex)
            {
                // The failure is logged at error level before the rollback.
                m_clLogFile.WriteLine(ToString() + ".Write(); failed", LogCategory.Error);

                // Rollback if backup file exists
                if (File.Exists(strBackupFile))
                {
                    // Overwriting with the backup restores the file as it was before Write and
                    // undoes a partly written file.
                    File.Copy(strBackupFile, m_strFileConfigurationData, true);
                }

                string strMessage = "Writing configuration failed.";
                throw new ConfigurationException(strMessage, ex);
            }
            finally
            {
                // remove backup file if exists
                if (File.Exists(strBackupFile))
                {
                    // The backup is deleted both after success and after a rollback.
                    File.Delete(strBackupFile);
                }
            }
        } // Write()

        /// <summary>
        /// Resets the in-memory representation of the configuration.
        /// </summary>
        public void Clear()
        {
            try
            {
                m_clLogFile.WriteLine(ToString() + ".Clear()", LogCategory.Debug);

                // Resets the same parse state as the constructor but keeps the paths and the log
                // file. Afterwards the model is empty, and Write refuses to run until Read fills
                // it again.
                m_strLanguagePath = null;
                m_bUnInitializedLanguagePathHitCount = 0;
                // Restarting the counter at 0 gives the same state machine numbers on every Read
                // of the same file.
                m_wStateMachineInstance = 0;
                m_wCurrentBlockAddress = 0;
                m_clHexRecord = new FileRecordHex();
                m_wHexRecordCurrentPosition = 0;
                m_clFileConfigurationDataStream = null;
                // A fresh parent list drops the parents registered by the previous read; Read then
                // adds a new dummy page.
                m_clParentList = new List<InteractionUnit>();
                clPages = new List<Page>();
            }
            catch (Exception ex)
            {
                string strMessage = "Clearing configuration failed.";
                throw new ConfigurationException(strMessage, ex);
            }
        } // Clear()

        #endregion // Methods
    }
}
