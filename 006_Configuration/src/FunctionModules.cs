/*
 * Holds configuration settings for timer, alarm, presence simulation and thermostat modules as
 * public fields, with defaults set in constructors that first run the InteractionUnit base
 * constructor. TimerModule owns an array of its nested Channel, each Channel owns an array of
 * SwitchTime, and each SwitchTime owns one WeekDay. The only logic is in WeekDay, which reads and
 * writes a per-day flag and converts between seven booleans and one packed byte. The internal
 * constants give block sizes and byte offsets. The byte-backed enums at the end supply the value
 * sets the fields use.
 */
using System;
using System.Collections.Generic;

namespace Configuration
{
    /// <summary>
    /// Every array in this tree starts empty rather than null, so a fresh module can be walked with
    /// Length-based loops before anything is added.
    /// </summary>
    public class TimerModule : InteractionUnit
    {
        #region Constants

        /// <summary>
        /// In every module and entry type in this file the three sizes differ in the same way: the
        /// WithoutLength value is 2 less than the full size and the WithoutHeader value is 5 less,
        /// here 13, 11 and 8.
        /// </summary>
        internal const ushort cwBlockSizeTimerModule = 13;
        internal const ushort cwBlockSizeTimerModuleWithoutLength = 11;
        internal const ushort cwBlockSizeTimerModuleWithoutHeader = 8;

        #endregion
        #region Public Members

        public bool boUserEditEnable;
        public bool boTimerLockable;
        /// <summary>
        /// Starts at 0xFFFF, the same starting value given to wChannelLockModuleID,
        /// wSymbolReference and wPageID in this file.
        /// </summary>
        public ushort wTimerLockModuleID;

        /// <summary>
        /// Arrays have a fixed length, so adding a channel means assigning a new, longer array to
        /// this field.
        /// </summary>
        public Channel[] aclChannels;

        /// <summary>
        /// Dictionary.Add throws ArgumentException for a key that is already present, while the
        /// indexer overwrites the stored value for that key.
        /// </summary>
        public Dictionary<ushort, ushort> clStateMachineInstancesByExternalObjects;

        #endregion
        #region Initialization

        /// <summary>
        /// Leaves editing enabled and locking off, and creates an empty channel array and
        /// dictionary so neither field is null after construction.
        /// </summary>
        public TimerModule()
            : base()
        {
            boUserEditEnable = true;
            boTimerLockable = false;
            wTimerLockModuleID = 0xFFFF;
            aclChannels = new Channel[0];
            clStateMachineInstancesByExternalObjects = new Dictionary<ushort, ushort>();
        }

        #endregion
        #region Nested Classes

        /// <summary>
        /// A separate type from PresenceSimulation.Channel. When both outer classes are in scope,
        /// each must be named through its outer class.
        /// </summary>
        public class Channel : InteractionUnit
        {
            #region Constants

            /// <summary>
            /// Follows the same 2 and 5 differences: 19, 17 and 14.
            /// </summary>
            internal const ushort cwBlockSizeTimerChannel = 19;
            internal const ushort cwBlockSizeTimerChannelWithoutLength = 17;
            internal const ushort cwBlockSizeTimerChannelWithoutHeader = 14;

            #endregion
            #region Public Members

            public TimeChannelFunc enTimeChannelFunction;
            public ButtonFunction enSceneFunction;
            public DataPointTypeValueView enValueType;
            /// <summary>
            /// Not assigned in the constructor, so it starts as 0, which is ViewFormat.Percent.
            /// </summary>
            public ViewFormat enValueSubType;
            public ThermostatInputObjects enThermostatInputObjects;
            public bool boChannelLockable;
            public ushort wChannelLockModuleID;
            public LockBehavior enChannelLockBehavior;
            public bool boSendOnUnlock;

            /// <summary>
            /// Holds the switch times of this channel only. Each entry carries its own value bytes,
            /// time and day flags.
            /// </summary>
            public SwitchTime[] aclSwitchTimes;

            #endregion
            #region Initialization

            /// <summary>
            /// Sets switch as the default function, Scene1 as the scene, EightBitPercentAngle as
            /// the value type, and locking off with KeepStateAndLock as the lock behavior.
            /// </summary>
            public Channel()
                : base()
            {
                enTimeChannelFunction = TimeChannelFunc.Switch;
                enSceneFunction = ButtonFunction.Scene1;
                enValueType = DataPointTypeValueView.EightBitPercentAngle;
                enThermostatInputObjects = ThermostatInputObjects.SingleObjects;
                boChannelLockable = false;
                wChannelLockModuleID = 0xFFFF;
                enChannelLockBehavior = LockBehavior.KeepStateAndLock;
                boSendOnUnlock = false;
                aclSwitchTimes = new SwitchTime[0];
            }

            #endregion
        }

        /// <summary>
        /// One scheduled switching entry: the raw value bytes to use, a time, and the days on which
        /// it applies.
        /// </summary>
        public class SwitchTime : InteractionUnit
        {
            #region Constants

            /// <summary>
            /// Same size pattern as TimerModule: 13, 11 and 8.
            /// </summary>
            internal const ushort cwBlockSizeTimerSwitchTime = 13;
            internal const ushort cwBlockSizeTimerSwitchTimeWithoutLength = 11;
            internal const ushort cwBlockSizeTimerSwitchTimeWithoutHeader = 8;

            /// <summary>
            /// The offsets line up with the lengths below. The value starts at 5 and takes
            /// cbLengthValue 4 bytes, so the switch time starts at 5 + 4 = 9. The switch time takes
            /// cbLengthSwitchTime 3 bytes, so the week day byte sits at 9 + 3 = 12, the last index
            /// of a 13-byte block.
            /// </summary>
            internal const ushort cwAddressOffsetValue = 5;
            internal const ushort cwAddressOffsetSwitchTime = 9;
            internal const ushort cwAddressOffsetWeekDay = 12;

            /// <summary>
            /// Public, unlike the other constants, and used by the constructor to size abValue.
            /// </summary>
            public const byte cbLengthValue = 4;
            public const byte cbLengthSwitchTime = 3;

            #endregion
            #region Public Members

            /// <summary>
            /// Starts as 4 zero bytes (cbLengthValue). Its contents are raw bytes with no type
            /// attached in this class.
            /// </summary>
            public byte[] abValue;
            /// <summary>
            /// Starts at DateTime.MinValue, whose TimeOfDay is zero, so an unassigned entry reads
            /// as 00:00:00.
            /// </summary>
            public DateTime stSwitchTime;
            /// <summary>
            /// A new WeekDay with every day false, which BooleanToByte encodes as 0x00.
            /// </summary>
            public WeekDay clWeekDay;

            #endregion
            #region Initialization

            public SwitchTime()
                : base()
            {
                abValue = new byte[cbLengthValue];
                stSwitchTime = DateTime.MinValue;
                clWeekDay = new WeekDay();
            }

            #endregion
            #region Nested Classes

            /// <summary>
            /// Stores one flag per day. Set, Clear and boCheckIsExcecuted reach the flags through
            /// System.DayOfWeek, and the two static methods convert to and from the packed byte.
            /// </summary>
            public class WeekDay
            {
                #region Constants

                /// <summary>
                /// One bit per day from Monday at bit 0 to Sunday at bit 6. The top bit 0x80 has no
                /// day, so ByteToBoolean ignores it and BooleanToByte never sets it.
                /// </summary>
                private const byte cbMonday = 0x01;
                private const byte cbTuesday = 0x02;
                private const byte cbWednesday = 0x04;
                private const byte cbThursday = 0x08;
                private const byte cbFriday = 0x10;
                private const byte cbSaturday = 0x20;
                private const byte cbSunday = 0x40;

                #endregion
                #region Public Members

                /// <summary>
                /// The flags are public, so writing them directly has the same effect as calling
                /// Set or Clear.
                /// </summary>
                public bool boMonday;
                public bool boTuesday;
                public bool boWednesday;
                public bool boThursday;
                public bool boFriday;
                public bool boSaturday;
                public bool boSunday;

                #endregion
                #region Initialization

                /// <summary>
                /// All seven days start unset.
                /// </summary>
                public WeekDay()
                {
                    boMonday = false;
                    boTuesday = false;
                    boWednesday = false;
                    boThursday = false;
                    boFriday = false;
                    boSaturday = false;
                    boSunday = false;
                }

                #endregion
                #region Methods

                /// <summary>
                /// Sets only the flag for the given day and leaves the other six as they were.
                /// Calling it twice for the same day has no further effect.
                /// </summary>
                public void Set(DayOfWeek enWeekDay)
                {
                    try
                    {
                        switch (enWeekDay)
                        {
                            case DayOfWeek.Monday: boMonday = true; break;
                            case DayOfWeek.Tuesday: boTuesday = true; break;
                            case DayOfWeek.Wednesday: boWednesday = true; break;
                            case DayOfWeek.Thursday: boThursday = true; break;
                            case DayOfWeek.Friday: boFriday = true; break;
                            case DayOfWeek.Saturday: boSaturday = true; break;
                            case DayOfWeek.Sunday: boSunday = true; break;
                            // DayOfWeek names only the values 0 to 6, so this branch is reached
                            // only by a cast such as (DayOfWeek)7.
                            default: throw new Exceptions.ConfigurationException("Unexpected week day: " + enWeekDay.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        // Every exception is caught here, including the one thrown by the default
                        // case. The caller therefore gets an outer exception with this message and
                        // the day detail as its inner exception.
                        string strMessage = "Setting week day failed.";
                        throw new Exceptions.ConfigurationException(strMessage, ex);
                    }
                }
                /// <summary>
                /// The mirror of Set: it clears one flag and leaves the rest untouched. Unknown day
                /// values take the same double-wrapped exception path.
                /// </summary>
                public void Clear(DayOfWeek enWeekDay)
                {
                    try
                    {
                        switch (enWeekDay)
                        {
                            case DayOfWeek.Monday: boMonday = false; break;
                            case DayOfWeek.Tuesday: boTuesday = false; break;
                            case DayOfWeek.Wednesday: boWednesday = false; break;
                            case DayOfWeek.Thursday: boThursday = false; break;
                            case DayOfWeek.Friday: boFriday = false; break;
                            case DayOfWeek.Saturday: boSaturday = false; break;
                            case DayOfWeek.Sunday: boSunday = false; break;
                            default: throw new Exceptions.ConfigurationException("Unexpected week day: " + enWeekDay.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMessage = "Clearing week day failed.";
                        throw new Exceptions.ConfigurationException(strMessage, ex);
                    }
                }
                /// <summary>
                /// Returns the stored flag for the given day. Sunday maps to boSunday even though
                /// DayOfWeek numbers Sunday as 0 while the byte layout places it at the highest
                /// used bit.
                /// </summary>
                public bool boCheckIsExcecuted(DayOfWeek enWeekDay)
                {
                    try
                    {
                        switch (enWeekDay)
                        {
                            case DayOfWeek.Monday: return boMonday;
                            case DayOfWeek.Tuesday: return boTuesday;
                            case DayOfWeek.Wednesday: return boWednesday;
                            case DayOfWeek.Thursday: return boThursday;
                            case DayOfWeek.Friday: return boFriday;
                            case DayOfWeek.Saturday: return boSaturday;
                            case DayOfWeek.Sunday: return boSunday;
                            // Reached only for values outside 0 to 6. Its exception is caught
                            // below and wrapped again.
                            default: throw new Exceptions.ConfigurationException("Unexpected week day: " + enWeekDay.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMessage = "Checking switch time excecution failed.";
                        throw new Exceptions.ConfigurationException(strMessage, ex);
                    }
                }

                /// <summary>
                /// Builds a new WeekDay by testing each mask on its own. For example, 0x41 sets
                /// Monday (0x01) and Sunday (0x40) and leaves the rest false, and 0xFF sets all
                /// seven days.
                /// </summary>
                internal static WeekDay ByteToBoolean(byte bWeekDay)
                {
                    try
                    {
                        WeekDay clWeekDay = new WeekDay();

                        // Each if/else assigns both branches explicitly, so the result does not
                        // depend on the constructor's defaults.
                        if ((bWeekDay & cbMonday) == cbMonday)
                        {
                            clWeekDay.boMonday = true;
                        }
                        else
                        {
                            clWeekDay.boMonday = false;
                        }
                        if ((bWeekDay & cbTuesday) == cbTuesday)
                        {
                            clWeekDay.boTuesday = true;
                        }
                        else
                        {
                            clWeekDay.boTuesday = false;
                        }
                        if ((bWeekDay & cbWednesday) == cbWednesday)
                        {
                            clWeekDay.boWednesday = true;
                        }
                        else
                        {
                            clWeekDay.boWednesday = false;
                        }
                        if ((bWeekDay & cbThursday) == cbThursday)
                        {
                            clWeekDay.boThursday = true;
                        }
                        else
                        {
                            clWeekDay.boThursday = false;
                        }
                        if ((bWeekDay & cbFriday) == cbFriday)
                        {
                            clWeekDay.boFriday = true;
                        }
                        else
                        {
                            clWeekDay.boFriday = false;
                        }
                        if ((bWeekDay & cbSaturday) == cbSaturday)
                        {
                            clWeekDay.boSaturday = true;
                        }
                        else
                        {
                            clWeekDay.boSaturday = false;
                        }
                        if ((bWeekDay & cbSunday) == cbSunday)
                        {
                            clWeekDay.boSunday = true;
                        }
                        else
                        {
                            clWeekDay.boSunday = false;
                        }

                        return clWeekDay;
                    }
                    catch(Exception ex)
                    {
                        string strMessage = "Conversion weekday byte to boolean failed.";
                        throw new Exceptions.ConfigurationException(strMessage, ex);
                    }
                } 
                /// <summary>
                /// ORs together the mask of each set day. Monday and Friday give 0x01 | 0x10 =
                /// 0x11. A null argument raises a NullReferenceException on the first field read,
                /// which the catch wraps in a ConfigurationException.
                /// </summary>
                internal static byte BooleanToByte(WeekDay clWeekDay)
                {
                    try
                    {
                        // Starting from zero means a WeekDay with no days set encodes as 0x00.
                        byte bWeekDay = 0x00;

                        if (clWeekDay.boMonday)
                        {
                            bWeekDay |= cbMonday;
                        }
                        if (clWeekDay.boTuesday)
                        {
                            bWeekDay |= cbTuesday;
                        }
                        if (clWeekDay.boWednesday)
                        {
                            bWeekDay |= cbWednesday;
                        }
                        if (clWeekDay.boThursday)
                        {
                            bWeekDay |= cbThursday;
                        }
                        if (clWeekDay.boFriday)
                        {
                            bWeekDay |= cbFriday;
                        }
                        if (clWeekDay.boSaturday)
                        {
                            bWeekDay |= cbSaturday;
                        }
                        if (clWeekDay.boSunday)
                        {
                            bWeekDay |= cbSunday;
                        }

                        // The result always lies in 0x00 to 0x7F. Passing it back through
                        // ByteToBoolean returns the same seven flags, but a source byte with 0x80
                        // set does not survive the round trip.
                        return bWeekDay;
                    }
                    catch(Exception ex)
                    {
                        string strMessage = "Conversion weekday boolean to byte failed.";
                        throw new Exceptions.ConfigurationException(strMessage, ex);
                    }
                } 

                #endregion
            }

            #endregion
        }

        #endregion
    }
    
    /// <summary>
    /// Module-wide alarm settings plus an array of Message entries, each with its own trigger,
    /// buzzer, confirmation and history options.
    /// </summary>
    public class AlarmModule : InteractionUnit
    {
        #region Constants

        /// <summary>
        /// 11, 9 and 6, keeping the 2 and 5 differences.
        /// </summary>
        internal const ushort cwBlockSizeAlarmModule = 11;
        internal const ushort cwBlockSizeAlarmModuleWithoutLength = 9;
        internal const ushort cwBlockSizeAlarmModuleWithoutHeader = 6;

        /// <summary>
        /// Offset 10 is the last index of the 11-byte block given by cwBlockSizeAlarmModule.
        /// </summary>
        internal const ushort cwAddressOffsetVolume = 10;

        #endregion
        #region Public Members

        /// <summary>
        /// Separate from Message.wMaxEntryCount. Both start at 20 and are stored independently.
        /// </summary>
        public ushort wMaxEntryCount;
        public bool boAlarmSoundUserDefined;
        /// <summary>
        /// Not assigned in the constructor, so it stays null until set, while
        /// boAlarmSoundUserDefined starts false.
        /// </summary>
        public string strAlarmSoundFile;
        /// <summary>
        /// Defaults to Percentage080, whose numeric value is 80.
        /// </summary>
        public Volume enVolume;

        public Message[] aclMessages;
        #endregion
        #region Initialization

        /// <summary>
        /// Sets the entry limit and volume and an empty message array, leaving the sound fields at
        /// their type defaults.
        /// </summary>
        public AlarmModule()
            : base()
        {
            wMaxEntryCount = 20;
            enVolume = Volume.Percentage080;
            aclMessages = new Message[0];
        }
        #endregion
        #region Nested Classes

        /// <summary>
        /// A nested type, not a subclass of AlarmModule, so its wMaxEntryCount does not hide the
        /// outer field.
        /// </summary>
        public class Message : InteractionUnit
        {
            #region Constants

            /// <summary>
            /// 30, 28 and 25, keeping the 2 and 5 differences.
            /// </summary>
            internal const ushort cwBlockSizeAlarmModuleMessage = 30;
            internal const ushort cwBlockSizeAlarmModuleMessageWithoutLength = 28;
            internal const ushort cwBlockSizeAlarmModuleMessageWithoutHeader = 25;
            
            #endregion
            #region Public Members

            public bool boGeneratePopUp;
            public ushort wSymbolReference;
            /// <summary>
            /// DataPointTypeAlarm has only two members, DPT1 = 0 and DPT16 = 1.
            /// </summary>
            public DataPointTypeAlarm enAlarmDataPointType;
            public OnOffTelegram enAlarmTrigger;
            public bool boBuzzer;
            public BuzzerTimeout enBuzzerTimeout;
            public bool boSendOnConfirmation;
            public OnOffTelegram enConfirmationValue;
            /// <summary>
            /// Starts as an empty string rather than null, unlike AlarmModule.strAlarmSoundFile.
            /// </summary>
            public string strConfirmationString;
            public bool boExternalConfirmation;
            /// <summary>
            /// Kept even while boExternalConfirmation is false. It starts at Off.
            /// </summary>
            public OnOffTelegram enExternalConfirmationTrigger;
            public ushort wPageID;
            public bool boHistoryEntry;
            public ushort wMaxEntryCount;
            public bool boAppearEntry;
            public bool boDisAppearEntry;
            public bool boConfirmationEntry;
            #endregion
            #region Initialization

            /// <summary>
            /// An alarm is triggered by On and confirmed by sending Off. Pop-up, buzzer with a
            /// FiveMinutes timeout, and all three history entry kinds start enabled.
            /// </summary>
            public Message()
                : base()
            {
                boGeneratePopUp = true;
                wSymbolReference = 0xFFFF;
                enAlarmDataPointType = DataPointTypeAlarm.DPT1;
                enAlarmTrigger = OnOffTelegram.On;
                boBuzzer = true;
                enBuzzerTimeout = BuzzerTimeout.FiveMinutes;
                boSendOnConfirmation = true;
                enConfirmationValue = OnOffTelegram.Off;
                strConfirmationString = "";
                boExternalConfirmation = false;
                enExternalConfirmationTrigger = OnOffTelegram.Off;
                wPageID = 0xFFFF;
                boHistoryEntry = true;
                wMaxEntryCount = 20;
                boAppearEntry = true;
                boDisAppearEntry = true;
                boConfirmationEntry = true;
            }

            #endregion
        }

        #endregion
    }

    /// <summary>
    /// Holds the recording and playback settings plus an array of Channel entries that each carry
    /// only a data type.
    /// </summary>
    public class PresenceSimulation : InteractionUnit
    {
        #region Constants

        /// <summary>
        /// 12, 10 and 7, keeping the 2 and 5 differences.
        /// </summary>
        internal const ushort cwBlockSizePresenceSimulation = 12;
        internal const ushort cwBlockSizePresenceSimulationWithoutLength = 10;
        internal const ushort cwBlockSizePresenceSimulationWithoutHeader = 7;

        /// <summary>
        /// Offset 6 falls inside the 12-byte block given by cwBlockSizePresenceSimulation.
        /// </summary>
        internal const ushort cwAddressOffsetRecordingMode = 6;

        #endregion
        #region Public Members

        public RecordingTimeSpan enRecordingTimeSpan;
        public RecordingMode enRecordingMode;
        public PlayingStartDelay enPlayingStartDelay;

        /// <summary>
        /// Starts empty. Fixed length, so it is replaced as a whole to add channels.
        /// </summary>
        public Channel[] aclChannels;

        #endregion
        #region Initialization

        /// <summary>
        /// Defaults to a one-week recording span with AutoStop and a ThirtySeconds playing start
        /// delay (value 30).
        /// </summary>
        public PresenceSimulation()
            : base()
        {
            enRecordingTimeSpan = RecordingTimeSpan.OneWeek;
            enRecordingMode = RecordingMode.AutoStop;
            enPlayingStartDelay = PlayingStartDelay.ThirtySeconds;
            aclChannels = new Channel[0];
        }

        #endregion
        #region Nested Classes

        /// <summary>
        /// A separate type from TimerModule.Channel despite the shared name.
        /// </summary>
        public class Channel : InteractionUnit
        {
            #region Constants

            /// <summary>
            /// 10, 8 and 5, keeping the 2 and 5 differences.
            /// </summary>
            internal const ushort cwBlockSizePresenceSimulationChannel = 10;
            internal const ushort cwBlockSizePresenceSimulationChannelWithoutLength = 8;
            internal const ushort cwBlockSizePresenceSimulationChannelWithoutHeader = 5;

            #endregion
            #region Public Members

            /// <summary>
            /// Defaults to OneBit, which is value 0 of DataTypePresSimu.
            /// </summary>
            public DataTypePresSimu enDataType;

            #endregion
            #region Initialization

            public Channel()
                : base()
            {
                enDataType = DataTypePresSimu.OneBit;
            }

            #endregion
        }

        #endregion
    }
    
    /// <summary>
    /// Thermostat settings held as flat public fields. It has no nested entries and no arrays.
    /// </summary>
    public class Thermostat : InteractionUnit
    {
        #region Constants

        /// <summary>
        /// The largest block in this file: 73, 71 and 68, still with the 2 and 5 differences.
        /// </summary>
        internal const ushort cwBlockSizeThermostat = 73;
        internal const ushort cwBlockSizeThermostatWithoutLength = 71;
        internal const ushort cwBlockSizeThermostatWithoutHeader = 68;

        #endregion
        #region Public Members

        /// <summary>
        /// The constructor assigns none of these fields, so each starts at the zero value of its
        /// type.
        /// </summary>
        public ShowRoomTemperature enShowRoomTemperature;
        public HeatCoolModeDisplay enHeatCoolModeDisplay;
        public HeatCool enHeatCool;
        public HeatCoolMode enHeatCoolMode1;
        public HeatCoolMode enHeatCoolMode2;
        /// <summary>
        /// The numeric settings are plain bytes (0 to 255). Nothing in this class checks ranges or
        /// the order of the Min and Max pairs.
        /// </summary>
        public byte bProportionalCh1;
        public byte bIntegralCh1;
        public byte bHysteresisCh1;
        public byte bProportionalCh2;
        public byte bIntegralCh2;
        public byte bHysteresisCh2;
        public byte bNominalBase;
        public byte bNominalStandByHeat;
        public byte bNominalStandByCool;
        public byte bNominalNightHeat;
        public byte bNominalNightCool;
        public byte bFrostProtectionLevel;
        public byte bHeatProtectionLevel;
        public byte bDeadZoneHeatCool;
        public byte bLevelGap;
        public ThermostatInputObjects enThermostatInputObjects;
        public HeatCoolMapping enHeatCoolMapping;
        public SwitchHeatCool enSwitchHeatCool;
        public byte bComfortExtension;
        public SetPointMode enStartUpMode;
        public bool boValveProtection;
        public byte bValveOnTime;
        public bool boExternalTempSensor;
        public DeltaTempAutoSend enDeltaTempAutoSend;
        public OffsetSign enOffsetSign;
        public byte bTempOffset;
        /// <summary>
        /// Shares the OutputCycleTime type with enOutputCycleTime, so both accept the same four
        /// values.
        /// </summary>
        public OutputCycleTime    enTempCycleTime;
        public InputOutputLogic enControlOutputCh1;
        public InputOutputLogic enControlOutputCh2;
        public byte bControlValueAutoSend;
        public ControlValueCycleTime enControlValueCycleTime;
        public OutputCycleTime enOutputCycleTime;
        /// <summary>
        /// The type name OuputFilter is spelled as declared, and any reference to it must use that
        /// spelling.
        /// </summary>
        public OuputFilter enOutputFilter;
        public byte bOutputMinCh1;
        public byte bOutputMaxCh1;
        public byte bOutputMinCh2;
        public byte bOutputMaxCh2;
        public bool boNominalBaseReceive;
        public bool boNominalAdjust;
        public byte bNominalRiseHeatMax;
        public byte bNominalSinkHeatMax;
        public byte bNominalRiseCoolMax;
        public byte bNominalSinkCoolMax;
        public StepSize enStepSize;
        public bool boFanActive;
        public FanAutomatic enFanAutomaticHeat;
        public FanAutomatic enFanAutomaticCool;
        public byte bFanMinOutput;
        public byte bFanMaxOutput;
        public byte bFanLevelMinMed;
        public byte bFanLevelMedMax;
        public byte bFanHysteresis;
        public byte bAfterVentilation;
        public WarmStartMode enWarmStartMode;
        public byte bWarmStartTemperatur;
        public byte bWarmStartDelay;
        public bool boFanCyclicOn;
        public byte bFanCyclicOffTime;
        public byte bFanCyclicOnTime;

        #endregion
        #region Initialization

        /// <summary>
        /// The empty body leaves every field at zero or false. Most enum fields thus get their 0
        /// member, such as OutputCycleTime.Inactive and SetPointMode.StandBy, while enHeatCool
        /// holds 0, which no HeatCool member names.
        /// </summary>
        public Thermostat()
            :base()
        {
        }

        #endregion
    }
    
#region Enums

    /// <summary>
    /// Every enum below is byte-backed, so a cast from any byte succeeds even for values with no
    /// named member. Enum.IsDefined tells the two cases apart.
    /// </summary>
    public enum ActiveThermostatModes : byte
    {
        All = 0,
        StandByComfortFreezeProtection = 1,
        StandByComfort = 2
    }
    public enum ButtonControlPhilosophy : byte
    {
        TwoButton = 0,
        OneButton = 1
    }
    /// <summary>
    /// The values fall in clusters with gaps: 0 to 4 and 15, 17, 18 and 31, 33 to 36 and 47, 48 to
    /// 55, 64 and 65, then single codes up to 255. Only the listed numbers have names.
    /// </summary>
    public enum ButtonFunction : byte
    {
        SwitchToggle = 0,
        SwitchOn = 1,
        SwitchOff = 2,
        PushOnReleaseOff = 3,
        PushOffReleaseOn = 4,
        SwitchTwoButton = 15,
        DimOnBrighter = 17,
        DimOffDarker = 18,
        DimTwoButton = 31,
        ShutterUpEIB = 33,
        ShutterDownEIB = 34,
        ShutterUpBeamIT = 35,
        ShutterDownBeamIT = 36,
        ShutterTwoButton = 47,
        Scene1 = 48,
        Scene2 = 49,
        Scene3 = 50,
        Scene4 = 51,
        Scene5 = 52,
        Scene6 = 53,
        Scene7 = 54,
        Scene8 = 55,
        SceneRecall = 64,
        SceneRecallSave = 65,
        SendValue8bit = 80,
        Navigation = 208,
        Browser = 224,
        ValueSet = 240,
        SwitchControl = 241,
        ThermostatControl = 242,
        Generic = 255
    }
    public enum ButtonFunctionLeft : byte
    {
        On = 0,
        Off = 1
    }
    public enum ButtonOrder : byte
    {
        DownThenRight = 0,
        RightThenDown = 1
    }
    /// <summary>
    /// Each member's number equals the minutes in its name, for example FiveMinutes = 5.
    /// UnilConfirmation is 255.
    /// </summary>
    public enum BuzzerTimeout : byte
    {
        OneMinute = 1,
        TwoMinutes = 2,
        FiveMinutes = 5,
        TenMinutes = 10,
        ThirtyMinutes = 30,
        SixtyMinutes = 60,
        UnilConfirmation = 255
    }
    public enum ClockViewMode : byte
    {
        None = 0,
        Time = 1,
        Date = 2,
        TimeAndDate = 3
    }
    /// <summary>
    /// Values equal the minutes in the names. No member is 0, so a zeroed field of this type holds
    /// an unnamed value.
    /// </summary>
    public enum ControlValueCycleTime : byte
    {
        ThreeMinutes = 3,
        FiveMinutes = 5,
        TenMinutes = 10,
        FifteenMinutes = 15,
        TwentyMinutes = 20,
        ThirtyMinutes = 30
    }
    public enum DataPointTypeAlarm : byte
    {
        DPT1 = 0,
        DPT16 = 1
    }
    public enum DataPointTypeValueView : byte
    {
        EightBitUnsignedValue = 0,
        EightBitSignedValue = 1,
        TwoOctetUnsignedValue = 2,
        TwoOctetSignedValue = 3,
        FourOctetUnsignedValue = 4,
        FourOctetSignedValue = 5,
        TwoOctetFloatValue = 6,
        FourOctetFloatValue = 7,
        EightBitPercentAngle = 8,
        PhysicalAddress = 16,
        Time = 32
    }
    public enum DataTypePresSimu : byte
    {
        OneBit = 0,
        TwoBit = 1,
        FourBit = 3,
        OneByte = 7,
        TwoBytes = 8,
        FourBytes = 10,
        FourteenBytes = 14
    }
    /// <summary>
    /// The hex values equal the digits in the names: 0x0A is 10, 0x0F is 15 and 0x14 is 20.
    /// </summary>
    public enum DeltaTempAutoSend : byte
    {
        Inactive = 0x00,
        Kelvin01 = 0x01,
        Kelvin02 = 0x02,
        Kelvin05 = 0x05,
        Kelvin10 = 0x0A,
        Kelvin15 = 0x0F,
        Kelvin20 = 0x14
    }
    public enum DisplayStandByOff : byte
    {
        Inactive = 0,
        HighActive = 1,
        LowActive = 2
    }
    public enum FanAutomatic : byte
    {
        Automatic = 0,
        Continuing = 1
    }
    public enum FilterType : byte
    {
        SendOnlyOn = 0,
        SendOnlyOff = 1
    }
    public enum GateType : byte
    {
        AND = 0,
        OR = 1
    }
    /// <summary>
    /// Starts at 1 with no 0 member, which is why a default-initialized Thermostat.enHeatCool has
    /// no name.
    /// </summary>
    public enum HeatCool : byte
    {
        Heat = 1,
        Cool = 2,
        HeatAndCool = 3,
        HeatTwoStage = 4,
        CoolTwoStage = 5
    }
    public enum HeatCoolMapping : byte
    {
        Seperate = 0,
        Together = 1
    }
    public enum HeatCoolMode : byte
    {
        PIControlContinuing = 0,
        PIControlSwitching = 1,
        TwoPointControlContinuing = 2,
        TwoPointControlSwitching = 3
    }
    public enum HeatCoolModeDisplay : byte
    {
        ModeActive = 0,
        OnHeatCoolRequest = 1
    }
    public enum InputOutputLogic : byte
    {
        Normal = 0,
        Inverted = 1
    }
    public enum LockBehavior : byte
    {
        KeepStateAndLock = 0,
        OnDownThenLock = 1,
        OffUpThenLock = 2
    }
    public enum LockTrigger : byte
    {
        LockOnReleaseOff = 0,
        LockOffReleaseOn = 1
    }
    public enum NightReduction : byte
    {
        Inactive = 0,
        HighActive = 1,
        LowActive = 2
    }
    public enum ObjectType : byte
    {
        External = 0,
        Internal = 1
    }
    public enum OffsetSign : byte
    {
        IncreaseValue = 0,
        DecreaseValue = 1
    }
    public enum OnOffTelegram : byte
    {
        Off = 0,
        On = 1
    }
    public enum Orientation : byte
    {
        Twelve = 0,
        Three = 1,
        Six = 2,
        Nine = 3
    }
    public enum OuputFilter : byte
    {
        NoLimits = 0,
        OneTelegramPerMinute = 1
    }
    /// <summary>
    /// Shared by Thermostat.enTempCycleTime and enOutputCycleTime. The numbers match the minutes in
    /// the names, and 0 is Inactive.
    /// </summary>
    public enum OutputCycleTime : byte
    {
        Inactive = 0,
        TwoMinutes = 2,
        TenMinutes = 10,
        FortyMinutes = 40
    }
    public enum OutputTrigger : byte
    {
        InputChanged = 0,
        OutputChanged = 1
    }
    /// <summary>
    /// One-byte codes grouped by leading nibble: 0x0F and 0x10, 0x20 to 0x2F, 0x30 to 0x37, 0x40 to
    /// 0x4D, and 0x60 and 0x61.
    /// </summary>
    public enum ParamDesc : byte
    {
        StartIndicator = 0x0F,
        GeneralSettings = 0x10,
        PageGeneric = 0x20,
        PageFunction = 0x21,
        PageNavigation = 0x22,
        PageFunctionPredefined = 0x23,
        PageInternal = 0x2E,
        Container = 0x2F,
        Button = 0x30,
        BoolState = 0x31,
        ValueState = 0x32,
        ValueView = 0x33,
        ValueSet = 0x34,
        PictureBox = 0x35,
        ThermostatControl = 0x36,
        SwitchControl = 0x37,
        Thermostat = 0x40,
        TimerGeneral = 0x41,
        TimerChannel = 0x42,
        TimerSwitchTime = 0x43,
        AlarmGeneral = 0x44,
        AlarmMessage = 0x45,
        PresenceSimulationGeneral = 0x46,
        PresenceSimulationChannel = 0x47,
        LogicGate = 0x48,
        LogicInput = 0x49,
        LogicOutput = 0x4A,
        SceneConfiguration = 0x4B, 
        SceneDatatypeValue = 0x4C,
        SceneValue = 0x4D, 
        Locking = 0x60,
        PasswordUser = 0x61
    }
    /// <summary>
    /// Values equal the seconds in the names: OneMinute is 60 and TwoMinutes is 120.
    /// </summary>
    public enum PlayingStartDelay : byte
    {
        None = 0,
        TenSeconds = 10,
        ThirtySeconds = 30,
        OneMinute = 60,
        TwoMinutes = 120
    }
    public enum Presence : byte
    {
        Inactive = 0,
        WakeUpOn = 1,
        WakeUpOff = 2
    }
    public enum RecordingMode : byte
    {
        AutoStop = 0,
        Continuing = 1
    }
    public enum RecordingTimeSpan : byte
    {
        OneDay = 0,
        OneWeek = 1
    }
    /// <summary>
    /// Has a single member, so every other byte value is unnamed.
    /// </summary>
    public enum SceneCallRemote : byte
    {
        OnCallSceneOffIdle = 0
    }
    public enum SceneMode : byte
    {
        StorageDisabled = 0,
        StorageTakeOver = 1,
        StorageSelective = 2
    }
    public enum ScenePhilosophy : byte
    {
        NewConcept = 0,
        OldConcept = 1
    }
    public enum SceneValue1Bit : byte
    {
        OffUp = 0,
        OnDown = 1,
        SceneValueLocked = 2,
        SceneValueDeleted = 3,
        SceneValueUndeleted = 4
    }
    /// <summary>
    /// Each percentage member is close to that percentage of 255. For example, 20 percent gives 51
    /// exactly and 5 percent gives 12.75, stored as 13. Values 2 to 4 are taken by the three scene
    /// markers, which do not collide with any percentage because 5 percent already starts at 13.
    /// </summary>
    public enum SceneValue8Bit : byte
    {
        Percentage000 = 0,
        SceneValueLocked = 2,
        SceneValueDeleted = 3,
        SceneValueUndeleted = 4,
        Percentage005 = 13,
        Percentage010 = 26,
        Percentage015 = 38,
        Percentage020 = 51,
        Percentage025 = 64,
        Percentage030 = 77,
        Percentage035 = 89,
        Percentage040 = 102,
        Percentage045 = 115,
        /// <summary>
        /// 50 percent of 255 is 127.5, stored here as 127.
        /// </summary>
        Percentage050 = 127,
        Percentage055 = 140,
        Percentage060 = 153,
        Percentage065 = 166,
        Percentage070 = 179,
        Percentage075 = 191,
        Percentage080 = 204,
        Percentage085 = 217,
        Percentage090 = 229,
        Percentage095 = 242,
        Percentage100 = 255
    }
    public enum SceneValueType : byte
    {
        Width1Bit = 0,
        Width8Bit = 1
    }
    public enum SetPointMode : byte
    {
        StandBy = 0,
        Comfort = 1,
        Night = 2,
        BuildingProtection = 3,
        Off = 4,
        ComfortExtension = 5
    }
    public enum ShowRoomTemperature : byte
    {
        Actual = 0,
        SetPoint = 1
    }
    public enum ShutterPhilosophy : byte
    {
        EIB = 0,
        BeamIT = 1
    }
    public enum StandByMode : byte
    {
        DisplayOff = 0,
        StaticPicture = 1,
        SlideShow = 2,
        NoStandBy = 3
    }
    public enum StandByTimeout : byte
    {
        OneMinute = 1,
        TwoMinutes = 2,
        FiveMinutes = 5,
        TenMinutes = 10,
        ThirtyMinutes = 30,
        SixtyMinutes = 60
    }
    public enum StepSize : byte
    {
        HalfAKelvin = 0,
        OneKelvin = 1
    }
    public enum SwitchHeatCool : byte
    {
        Automatic = 0,
        WithObject = 1
    }
    public enum ThermostatInputObjects : byte
    {
        Konnex = 0,
        SingleObjects = 1
    }
    public enum TimeChannelFunc : byte
    {
        Switch = 0,
        Value = 1,
        Scene = 2,
        Thermostat = 3
    }
    public enum TimeDateAutoSend : byte
    {
        OncePerMinute = 0,
        OncePerHour = 1,
        OncePerDay = 2
    }
    public enum ViewFormat : byte
    {
        Percent = 0,
        Degree = 1
    }
    public enum ViewMode : byte
    {
        Text = 0,
        Symbol = 1
    }
    /// <summary>
    /// Several names share a value (Mute and Percentage000 are both 0, Medium and Percentage050 are
    /// both 50), so comparisons treat them as equal. When several names share a value,
    /// Enum.ToString does not guarantee which one it returns.
    /// </summary>
    public enum Volume : byte
    {
        Percentage000 = 0,
        Percentage010 = 10,
        Percentage020 = 20,
        Percentage030 = 30,
        Percentage040 = 40,
        Percentage050 = 50,
        Percentage060 = 60,
        Percentage070 = 70,
        Percentage080 = 80,
        Percentage090 = 90,
        Percentage100 = 100,
        /// <summary>
        /// An alias of Percentage000. Minimum, Medium and Maximum likewise alias Percentage010,
        /// Percentage050 and Percentage100.
        /// </summary>
        Mute = 0,
        Minimum = 10,
        Medium = 50,
        Maximum = 100

    }
    public enum WarmStartMode : byte
    {
        Delay = 0,
        WaterTemperature = 1
    }

#endregion
}
