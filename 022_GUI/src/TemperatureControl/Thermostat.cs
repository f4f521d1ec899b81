/*
 * Runs a room thermostat on a 10-second one-shot timer. Each cycle counts down the tick counters,
 * reads and corrects the room temperature, and chooses heating or cooling with a set point for the
 * current set point mode. It then computes PI or two-point control values and writes them,
 * together with the set point, room temperature and a status byte, to bus objects through the BCU
 * interface. Incoming bus objects arrive through OnObjectUpdated, which maps each object number,
 * relative to the configured start object, to a handler that changes the mode, base set point,
 * external temperature, heat/cool choice or stage lock. A brightness-driven exponential offset is
 * subtracted from the internal sensor reading; the finalizer saves that offset to a file that the
 * constructor reads back and decays at the next start. Init must be called after construction to
 * start the cycle, and nothing runs when no thermostat page is configured.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UserExceptions;
using ConversionCollection;
using System.IO;
using FileHandling.Logging;

namespace TemperatureControl
{
    /// <summary>
    /// Keeps all regulator state in instance fields. The cycle runs in a System.Threading.Timer
    /// callback on a thread-pool thread, and only the writes to the nominal temperature structures
    /// take a lock.
    /// </summary>
    internal class Thermostat
    {
        /// <summary>
        /// Length of one regulation cycle in milliseconds. Every counter below that is loaded with
        /// a value × 6 therefore counts in 10-second ticks, so 6 cycles make 60 s, and
        /// CorrectTemperature advances its clock by 10000 / 1000 = 10 s per cycle.
        /// </summary>
        private const int m_csdwCycleTime = 10000;
        /// <summary>
        /// Number of cycles between two lines of the room temperature log; 6 × 10 s gives one line
        /// per minute.
        /// </summary>
        private const uint cdwLogDivider = 6;

        /// <summary>
        /// Thermostat page found by clGetThermostatConfiguration. It is null when no such page
        /// exists, in which case the constructor and Init leave the object inert. InitRegulator
        /// writes minimum-output values back into this object.
        /// </summary>
        private Configuration.Thermostat m_clThermostatConfiguration;
        private BcuInterfacing.BcuInterface m_clBcuInterface;


        /// <summary>
        /// Raised with exceptions caught in the timer cycle and in the bus object handlers; with no
        /// subscriber they are dropped silently.
        /// </summary>
        public event ExceptionDelegate ExceptionOccured;

        #region object numbers
        /// <summary>
        /// Absolute bus object numbers (start object plus the offset assigned in the constructor)
        /// of the objects this class writes. Members whose object is absent from the configured
        /// layout stay 0.
        /// </summary>
        private class ObjectNumbers
        {
            public byte bOutputChannel0;
            public byte bOutputChannel1;
            public byte bSetPointStatus;
            public byte bRoomTemperature;
            public byte bStatus;
        }
        private ObjectNumbers m_clObjNr;
        #endregion

        /// <summary>
        /// Absolute set points per set point mode plus the user deltas they are built from;
        /// SetNominalValues computes the absolute members from the base set point, the configured
        /// offsets and the deltas. Because this is a struct, clGetTemperatures and
        /// BaseSetPointChanged hand out copies, not live references.
        /// </summary>
        public struct NominalTemperatures
        {
            public volatile float flComfort;
            public volatile float flStandBy;
            public volatile float flNight;
            public volatile float flDeltaComfort;
            public volatile float flDeltaStandBy;
            public volatile float flDeltaNight;
            public volatile float flBuildingProtection;
            public volatile float flDurationComfortExtension;
            public volatile float flDeltaComfortExtension;
        }
        #region member variables
        /// <summary>
        /// Heat, Cool or Off as decided by RegulateTemperature in the latest cycle. It is reset to
        /// Off at the start of every decision and is read by CalculateOutput, UpdateStatus and
        /// enGetRegulatorMode.
        /// </summary>
        private volatile RegulatorMode m_enRegulatorMode;
        private volatile Configuration.SetPointMode m_enSetPointMode;
        private NominalTemperatures m_clNominalHeat;
        private NominalTemperatures m_clNominalCool;
        /// <summary>
        /// Heat/cool choice received on the switching object; consulted only when heat/cool
        /// switching is configured as WithObject.
        /// </summary>
        private bool m_boCool;
        /// <summary>
        /// Set from the stage lock object in two-stage configurations; while it is true, the
        /// extended stage is forced to its off value.
        /// </summary>
        private bool m_boExtendedLock;
        /// <summary>
        /// Base set point; every absolute nominal temperature is an offset from it. It is loaded
        /// from configuration in InitRegulator and replaced when the base set point object arrives.
        /// </summary>
        public float flNominalBase;
        /// <summary>
        /// Guards the writes to both nominal structures in SetTemperature and SetNominalValues; the
        /// reads in RegulateTemperature do not take it.
        /// </summary>
        private object m_clNominalTemperatureLock = new object();
        /// <summary>
        /// Minimum change of a control value, in 0–255 units and per output channel, that triggers
        /// a change-driven send; set in InitRegulator.
        /// </summary>
        private byte[] m_abDeltaOutput;
        //hysteresis controller specific
        private byte[] m_abLastOutput = new byte[] { 255, 0 }; //initial values make sure the output is send

        /// <summary>
        /// Two-point controller parameters: the switching band in degrees (configured in tenths)
        /// and the control values written when the controller switches on or off.
        /// </summary>
        private class SwitchingHysteresis
        {
            public float flHysteresis;
            public int sdwOn;
            public int sdwOff;
        };
        private SwitchingHysteresis m_clExtended;
        private SwitchingHysteresis m_clHysteresisHeat;
        private SwitchingHysteresis m_clHysteresisCool;
        /// <summary>
        /// Points at the heat or cool hysteresis set chosen for the current cycle by
        /// RegulateTemperature.
        /// </summary>
        private SwitchingHysteresis m_clHysteresis;
        //pi controller specific
        float[] m_aflE = new float[2];
        float[] m_aflU = new float[2];
        /// <summary>
        /// Coefficients of the discrete PI law u[k] = -a1·u[k-1] + b0·e[k] + b1·e[k-1] used in
        /// RegulateTemperature; flFactor is the width of the output range in 0–255 units and caps
        /// u.
        /// </summary>
        private class PiCoefficients
        {
            public float flFactor;
            public int a1;
            public float b0;
            public float b1;
        }
        private PiCoefficients m_clPiCoeffHeat;
        private PiCoefficients m_clPiCoeffCool;
        private PiCoefficients m_clPiCoefficients;
        /// <summary>
        /// Control values in 0–255 units: index 0 is the heat channel, index 1 the cool channel and
        /// index 2 the extended (second) stage. CalculateOutput maps them onto the output objects.
        /// </summary>
        private byte[] m_abU = new byte[3];

        /// <summary>
        /// Values for output channels 0 and 1 after mapping, valve protection and inversion;
        /// SendRegulatedVariables compares them with m_abLastOutput.
        /// </summary>
        private byte[] m_abObjectOutput = new byte[2];
        /// <summary>
        /// Last status byte written by UpdateStatus, or the last mode byte received in the
        /// single-object layout, so that a received mode is not echoed straight back.
        /// </summary>
        private byte m_bLastState;

        /// <summary>
        /// Time at which output channel 0 last changed; used to decide when a valve protection run
        /// is due.
        /// </summary>
        private DateTime m_clLastValveMove = new DateTime();

        /// <summary>
        /// Tick counters, each decremented once per cycle by SubTimers and held at 0; each is
        /// reloaded with a configured value × 6 when its action fires.
        /// </summary>
        private uint m_dwPwmCycleTimer;
        private uint m_dwOutputCycleTimer;
        private uint m_dwTempOutputTimer;
        private uint m_dwOutputFilterTimer;
        private int m_sdwValveProtectionTimer;
        private int m_sdwComfortExtensionTimer;

        /// <summary>
        /// Whether the brightness-based offset is subtracted from the internal sensor reading; on
        /// by default and overridable through the CorrectTemperature entry of the settings file.
        /// </summary>
        private bool m_boCorrectTemperature = true;

        private FileLoggerTxt m_clLogFile;
        private FileLoggerTxt m_clRoomTemperatureLog;
        private FileLoggerTxt m_clCurrentOffsetLog;

        /// <summary>
        /// Source of the internal temperature reading; throughout this class, readings at or below
        /// -19.5 are treated as invalid.
        /// </summary>
        private ExternalGetTemparatureValue.ExternalTemparatureSensor m_clExternalTemperatureSensor;

        /// <summary>
        /// One-shot timer armed for a single due time and re-armed in the finally block of
        /// CycleTimer, so cycles never overlap and each one starts 10 s after the previous one
        /// ended.
        /// </summary>
        private Timer m_clCycleTimer;

        /// <summary>
        /// Regulated room temperature after correction. It starts at 0, and CycleTimer skips
        /// regulation while it is exactly 0.
        /// </summary>
        private float m_flRoomTemperature;
        private float m_flRoomTemperatureExternal;
        /// <summary>
        /// Offset compensation constants; these initial values are replaced by
        /// InitTemperatureOffsetCompensation. m_dwTau is the time constant, in seconds, of the
        /// exponential offset approach.
        /// </summary>
        private float m_flFactor = 5;
        private float m_flAdditionalOffset = 1.3f;
        private float m_flBaseOffset = 7.8f;
      
        private uint m_dwTau = 1500;
        /// <summary>
        /// Countdown to the next room temperature log line, reloaded from cdwLogDivider.
        /// </summary>
        private uint dwLogDivider = cdwLogDivider;

        /// <summary>
        /// Key/value pairs read from ThermostatSettings.xml; stays null when the file is missing.
        /// </summary>
        Dictionary<string, string> m_clThermostatSettings;
        /// <summary>
        /// True while the offset is still moving towards its steady-state value; it starts true, so
        /// the approach is evaluated from the first corrected cycle.
        /// </summary>
        private bool m_boOffsetCalculationRunning = true;
        private bool m_boLogRoomTemperature;
        
        /// <summary>
        /// Offset the sensor settles at for the current brightness, and the offset applied in the
        /// current cycle.
        /// </summary>
        private float m_flSteadyStateOffset;
        private float m_flCurrentOffset;

        /// <summary>
        /// Control value seen by bGetPwmValue in its previous call, per channel; a value of 0 or
        /// 255 there restarts the PWM period.
        /// </summary>
        private byte[] m_abLastPwmOutput = new byte[2];

        /// <summary>
        /// Brightness of the previous cycle; a different brightness starts a new offset transition.
        /// </summary>
        private byte m_bBrightnessLastCycle;

        /// <summary>
        /// Seconds since the current offset transition began, and the offset at that moment.
        /// </summary>
        uint m_dwTime = 0;
        float m_flStartOffset;

        /// <summary>
        /// Off portion of the PWM period in cycles, computed at the end of each bGetPwmValue call;
        /// one field serves both channels.
        /// </summary>
        private uint m_dwOffTime;
        /// <summary>
        /// Last set point written to the set point status object; because it starts at 0, the first
        /// non-Off cycle sends the set point.
        /// </summary>
        private float m_flLastSetPoint;
        /// <summary>
        /// Regulator mode of the previous cycle (used to reset the controller on a change) and the
        /// last state raised through RegulatorStateChanged (used to raise it only on a change);
        /// both start as Off.
        /// </summary>
        private RegulatorMode m_enRegulatorModeLast;
        private RegulatorMode m_enRegulatorStateReported;
        /// <summary>
        /// Room temperature last written to the bus; it is the reference for the change-driven send
        /// threshold.
        /// </summary>
        private float m_flLastSentTemperature;
        #endregion member variables

        #region object handling
        /// <summary>
        /// Handler signature for incoming objects: offset of the first object in the handler's
        /// group, offset of the object that changed (both relative to the start object), and the
        /// raw object bytes.
        /// </summary>
        private delegate void ThermostatObjectUpdate(byte bFirstObjOffset, byte bObjOffset, byte[] abObjValue);

        /// <summary>
        /// Pairs a handler with the relative number of the first object in its group, so one
        /// handler can serve several consecutive objects, as the four single-bit mode objects do.
        /// </summary>
        private class ThermostatObjectBlock
        {
            public ThermostatObjectUpdate clThermostatObjectUpdate;
            public byte bFirstObject;

            public ThermostatObjectBlock(ThermostatObjectUpdate clThermostatObjectUpdateLocal, byte bFirsObjectLocal)
            {
                clThermostatObjectUpdate = new ThermostatObjectUpdate(clThermostatObjectUpdateLocal);
                bFirstObject = bFirsObjectLocal;
            }
        }
        /// <summary>
        /// Maps object offsets, relative to the start object, to their handler blocks; filled once
        /// in the constructor.
        /// </summary>
        private Dictionary<byte, ThermostatObjectBlock> m_clThermostatObjectUpdateHandlersByObjNr;
        #endregion object handling

        #region Events
        /// <summary>
        /// Raised from within CycleTimer or from the object handlers, on the thread that runs them.
        /// </summary>
        public event ThermostatModeDelegate RegulatorStateChanged;
        public event SetPointModeDelegate SetPointModeChange;
        public event TemperatureValueDelegate RoomTemperatureReport;
        public event SetPointsDelegate BaseSetPointChanged;
        #endregion

        /// <summary>
        /// Creates an object of type Thermostat
        /// </summary>
        /// <param name="clConfiguration">The configuration needed to get to the thermostat configuration page</param>
        public Thermostat(Configuration.Config clConfiguration, BcuInterfacing.BcuInterface clBcuInterface, string strThermostatDirectory, LogLevel enLogLevel)
        {
            // Everything else depends on this page. When it is missing, the constructor returns
            // with all members unset and Init does not start the timer.
            m_clThermostatConfiguration = clGetThermostatConfiguration(clConfiguration);

            if (m_clThermostatConfiguration != null)
            {
                m_clBcuInterface = clBcuInterface;

                string strThermostatSettingsFullName = Path.Combine(strThermostatDirectory, "ThermostatSettings.xml");

                // Settings must be read before InitTemperatureOffsetCompensation runs, because
                // that method checks m_boLogRoomTemperature, which SetThermostatParameters sets
                // from them.
                if (File.Exists(strThermostatSettingsFullName))
                {
                    m_clThermostatSettings = ThermostatSettings.clRead(strThermostatSettingsFullName);

                    if (m_clThermostatSettings != null)
                    {
                        SetThermostatParameters();
                    }
                }

                // The sensor must exist before the offset restore below, which may call
                // flGetOffsetBySetPoint.
                m_clExternalTemperatureSensor = new ExternalGetTemparatureValue.ExternalTemparatureSensor();

                string strLogFileFullName = Path.Combine(strThermostatDirectory, "LogFile.txt");
                m_clLogFile = new FileLoggerTxt(strLogFileFullName, enLogLevel);

                string strRoomTempFullName = Path.Combine(strThermostatDirectory, "RoomTemperature.txt");
                m_clRoomTemperatureLog = new FileLoggerTxt(strRoomTempFullName, LogLevel.Information);

                string strOffsetFullName = Path.Combine(strThermostatDirectory, "Offset.txt");
                m_clCurrentOffsetLog = new FileLoggerTxt(strOffsetFullName, LogLevel.Information);

                // Needs m_clRoomTemperatureLog, created just above, when room temperature logging
                // is on.
                InitTemperatureOffsetCompensation();

                // Sets flNominalBase, which the offset restore below reads through
                // flGetOffsetBySetPoint.
                InitRegulator();

                // Assigns object offsets from the configured start object in a fixed order: set
                // point mode (one object, or four single-bit ones), one or two output channels,
                // base set point, set point status, room temperature, optional heat/cool switch,
                // optional stage lock, status (single-bit layout only) and optional fan objects.
                // Example for the single-bit layout, heating only, no fans: 0–3 mode inputs, 4
                // output, 5 base set point, 6 set point status, 7 room temperature, 8 status.
                m_clObjNr = new ObjectNumbers();
                // Only the low byte of the start object is used, and all sums are cast back to
                // byte, so they wrap modulo 256.
                byte bStartObjNr = (byte)m_clThermostatConfiguration.wObjectReferenceExternal;
                byte bNextObjNrLocal = 0;

                m_clThermostatObjectUpdateHandlersByObjNr = new Dictionary<byte, ThermostatObjectBlock>();
                ThermostatObjectBlock clThermostatObjectBlock = new ThermostatObjectBlock(SetPointModeChanged, 0);
                m_clThermostatObjectUpdateHandlersByObjNr.Add(0, clThermostatObjectBlock);  //set point mode
                bNextObjNrLocal = 1;
                if (m_clThermostatConfiguration.enThermostatInputObjects == Configuration.ThermostatInputObjects.SingleObjects)
                {
                    // The four single-bit mode objects share one block whose first object is 0, so
                    // SetPointModeChanged can locate and read the other three.
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(1, clThermostatObjectBlock);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(2, clThermostatObjectBlock);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(3, clThermostatObjectBlock);
                    bNextObjNrLocal = 4;
                }
                //output channel 1 & 2
                if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.Heat) ||
                    (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.Cool) ||
                    ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool) &&
                     (m_clThermostatConfiguration.enHeatCoolMapping == Configuration.HeatCoolMapping.Together)))
                {
                    //single channel signals
                    m_clObjNr.bOutputChannel0 = (byte)(bStartObjNr + bNextObjNrLocal);
                    bNextObjNrLocal++;
                }
                else
                {
                    //double channel signals
                    m_clObjNr.bOutputChannel0 = (byte)(bStartObjNr + bNextObjNrLocal);
                    bNextObjNrLocal++;
                    m_clObjNr.bOutputChannel1 = (byte)(bStartObjNr + bNextObjNrLocal);
                    bNextObjNrLocal++;
                }

                // Handlers are keyed by relative offset, while m_clObjNr stores absolute numbers
                // for writing.
                clThermostatObjectBlock = new ThermostatObjectBlock(SetPointChanged, bNextObjNrLocal);  //base setpoint
                m_clThermostatObjectUpdateHandlersByObjNr.Add(bNextObjNrLocal, clThermostatObjectBlock);
                bNextObjNrLocal++;

                m_clObjNr.bSetPointStatus = (byte)(bStartObjNr + bNextObjNrLocal);
                bNextObjNrLocal++;

                // The room temperature slot is an input when an external sensor is configured and
                // an output otherwise; it occupies one offset either way.
                if (m_clThermostatConfiguration.boExternalTempSensor)
                {
                    clThermostatObjectBlock = new ThermostatObjectBlock(RoomTemperatureChanged, bNextObjNrLocal);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(bNextObjNrLocal, clThermostatObjectBlock);
                }
                else
                {
                    m_clObjNr.bRoomTemperature = (byte)(bStartObjNr + bNextObjNrLocal);
                }
                bNextObjNrLocal++;

                if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool) &&
                    (m_clThermostatConfiguration.enSwitchHeatCool == Configuration.SwitchHeatCool.WithObject))
                {
                    clThermostatObjectBlock = new ThermostatObjectBlock(HeatCoolSettingChanged, bNextObjNrLocal);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(bNextObjNrLocal, clThermostatObjectBlock);
                    bNextObjNrLocal++;
                }

                if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatTwoStage) ||
                    (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.CoolTwoStage))
                {
                    clThermostatObjectBlock = new ThermostatObjectBlock(LockExtendedStepChanged, bNextObjNrLocal);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(bNextObjNrLocal, clThermostatObjectBlock);
                    bNextObjNrLocal++;
                }
                if (m_clThermostatConfiguration.enThermostatInputObjects == Configuration.ThermostatInputObjects.SingleObjects)
                {
                    m_clObjNr.bStatus = (byte)(bStartObjNr + bNextObjNrLocal);
                    bNextObjNrLocal++;
                }
                else
                {
                    // In the single-object layout, the status is written to the mode object at the
                    // start number, which also receives the mode.
                    m_clObjNr.bStatus = bStartObjNr;
                }
                if (m_clThermostatConfiguration.boFanActive)
                {
                    clThermostatObjectBlock = new ThermostatObjectBlock(FanSpeedChanged, bNextObjNrLocal);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(bNextObjNrLocal, clThermostatObjectBlock);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add((byte)(bNextObjNrLocal + 1), clThermostatObjectBlock);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add((byte)(bNextObjNrLocal + 2), clThermostatObjectBlock);
                    // Three speed objects share one handler; adding 4 leaves the next offset
                    // unassigned before the fan automatic object.
                    bNextObjNrLocal += 4;

                    clThermostatObjectBlock = new ThermostatObjectBlock(FanAutomaticChanged, bNextObjNrLocal);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(bNextObjNrLocal, clThermostatObjectBlock);
                }

                // Subscribing last ensures the handler table is complete before the first update
                // can arrive.
                m_clBcuInterface.OnObjectUpdated += new BcuInterfacing.BcuInterface.ObjectUpdatedEventHandler(m_clBcuInterface_OnObjectUpdated);

                try
                {
                    // Restores the offset saved by the finalizer. The first 19 characters of the
                    // first line are parsed as its date and time, and the text after the first ';'
                    // as the offset. Any read or parse failure lands in the catch and falls back
                    // to flGetOffsetBySetPoint.
                    if (File.Exists(strOffsetFullName))
                    {
                        string strLine;

                        using (StreamReader clReader = new StreamReader(strOffsetFullName, Encoding.UTF8))
                        {
                            strLine = clReader.ReadLine();
                        }

                        string strDate = strLine.Substring(0, 19);
                        int sdwIndex = strLine.IndexOf(';');
                        string strOffset = strLine.Substring(sdwIndex + 1, strLine.Length - (sdwIndex + 1));

                        DateTime clDateTime = DateTime.Parse(strDate);
                        float flOffset = float.Parse(strOffset);
                        DateTime clTimeNow = DateTime.Now;
                        // Elapsed time is counted from two minutes before now, so an entry younger
                        // than that gives a negative span and is used unchanged.
                        clTimeNow = clTimeNow.AddMinutes(-2);

                        TimeSpan clTimeSpan = clTimeNow - clDateTime;

                        if (clTimeSpan.Ticks < 0)
                        {
                            m_flCurrentOffset = flOffset;
                        }
                        else
                        {
                            if (clTimeSpan.Hours < 1)
                            {
                                // The saved offset is decayed as offset × e^(-t/τ). Example: 8.0
                                // saved, t = 1200 s, τ = 1500 s gives 8.0 × 0.449 ≈ 3.6.
                                uint dwTimeElapsed = (uint)clTimeSpan.TotalSeconds;
                                double dbEVal = Math.Exp(-(double)dwTimeElapsed / (double)m_dwTau);
                                float flEval = (float)dbEVal;

                                m_flCurrentOffset = flOffset * flEval;
                            }
                            else
                            {
                                // Older entries fall back to an estimate from the current sensor
                                // reading.
                                m_flCurrentOffset = flGetOffsetBySetPoint();
                            }
                        }
                    }
                    else
                    {
                        m_flCurrentOffset = flGetOffsetBySetPoint();
                    }
                }
                catch (Exception clException)
                {
                    m_clLogFile.WriteLine("Reading temperature offset failed! " + clException.Message, LogCategory.Error);
                    m_flCurrentOffset = flGetOffsetBySetPoint();
                }

                // The set point mode starts at the configured start-up mode; no SetPointModeChange
                // event is raised for it.
                m_enSetPointMode = m_clThermostatConfiguration.enStartUpMode;
            }
        }

        /// <summary>
        /// Selects the brightness compensation constants by comparing the OS build date with a
        /// fixed cutoff. Older builds use factor 5 with an extra 1.3; newer ones use factor 4.4
        /// with no extra. The base offset and τ are the same in both cases.
        /// </summary>
        private void InitTemperatureOffsetCompensation()
        {
            // DateTime.Parse throws on an unparseable build date string; nothing here catches
            // that, so it propagates out of the constructor.
            string strBuildDate = DeviceSettings.OSVersion.strGetBuildDate();
            DateTime clDate = new DateTime(2012, 7, 18);

            if (DateTime.Parse(strBuildDate).Date < clDate)
            {
                m_flFactor = 5;
                m_flAdditionalOffset = 1.3f;
                m_flBaseOffset = 7.8f;
                m_dwTau = 1500;
            }
            else
            {
                m_flFactor = 4.4f;
                m_flAdditionalOffset = 0;
                m_flBaseOffset = 7.8f;
                m_dwTau = 1500;
            }

            if (m_boLogRoomTemperature)
            {
                string strLogLine = "Factor: " + m_flFactor.ToString("F1") + " AdditionalOffset: " + m_flAdditionalOffset.ToString("F1") + " BaseOffset: " + m_flBaseOffset.ToString("F1");
                m_clRoomTemperatureLog.WriteLine(strLogLine, LogCategory.Information);
            }
        }

        /// <summary>
        /// Estimates the current sensor offset as reading minus base set point, floored at 0.
        /// Example: reading 29.0 and base 21 give 8.0. An invalid reading (at or below -19.5) or a
        /// reading below the set point gives 0.
        /// </summary>
        private float flGetOffsetBySetPoint()
        {
            float flOffset;
            float flOffsetLocal = 0;
            float flSetPoint = flNominalBase;

            float flExternalTemperature = m_clExternalTemperatureSensor.GetTemparature();

            if (flExternalTemperature > -19.5f)
            {
                flOffsetLocal = flExternalTemperature - flSetPoint;

                if (flOffsetLocal < 0)
                {
                    flOffsetLocal = 0;
                }
            }

            flOffset = flOffsetLocal;

            return flOffset;
        }

        public void Init()
        {
            if (m_clThermostatConfiguration != null)
            {
                // The first CycleTimer call follows 10 s after this; from then on, CycleTimer
                // re-arms itself.
                m_clCycleTimer = new Timer(CycleTimer, null, m_csdwCycleTime, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Get the nominal temperature values
        /// </summary>
        /// <param name="enRegulatorMode">The regulatormode that is currently in place</param>
        /// <returns>The structure with nominal temperatures</returns>
        public NominalTemperatures clGetTemperatures(RegulatorMode enRegulatorMode)
        {
            // Returns a copy of the heat or cool structure. For Off, it chooses by configuration:
            // heat for any heating-capable kind, cool otherwise.
            if (enRegulatorMode == RegulatorMode.Heat)
            {
                return m_clNominalHeat;
            }
            else if (enRegulatorMode == RegulatorMode.Cool)
            {
                return m_clNominalCool;
            }
            else
            {
                if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.Heat) ||
                    (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool) ||
                    (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatTwoStage))
                {
                    return m_clNominalHeat;
                }
                else
                {
                    return m_clNominalCool;
                }
            }
        }

        public RegulatorMode enGetRegulatorMode()
        {
            return m_enRegulatorMode;
        }

        /// <summary>
        /// Entering ComfortExtension loads the extension counter with duration × 6 cycles (60 gives
        /// 360 cycles = 3600 s), and SubTimers switches to Night when it runs out. Any other mode
        /// rounds both durations to the nearest multiple of 30, e.g. 70 → 60 and 75 → 90.
        /// </summary>
        public void SetSetPointMode(Configuration.SetPointMode enSetPointMode)
        {
            m_enSetPointMode = enSetPointMode;

            if (enSetPointMode == Configuration.SetPointMode.ComfortExtension)
            {
                m_sdwComfortExtensionTimer = (int)(m_clNominalHeat.flDurationComfortExtension * 6.0f);
            }
            else
            {
                m_clNominalHeat.flDurationComfortExtension = ((uint)((m_clNominalHeat.flDurationComfortExtension + 15.0f) / 30.0f)) * 30;
                m_clNominalCool.flDurationComfortExtension = ((uint)((m_clNominalCool.flDurationComfortExtension + 15.0f) / 30.0f)) * 30;
            }

            // The event is raised on every call, even when the mode is unchanged, including the
            // automatic switch to Night.
            if (SetPointModeChange != null)
            {
                SetPointModeChange(enSetPointMode);
            }
        }

        /// <summary>
        /// Turns a user-chosen absolute temperature into a delta against the configured value for
        /// that mode, stores the same delta in both the heat and cool structures, and then
        /// recomputes the absolute values. Example, heating stand-by: base 21 and stand-by
        /// reduction 2 give nominal 19, so a request for 18.5 stores -0.5.
        /// </summary>
        public void SetTemperature(RegulatorMode enRegulatorMode, Configuration.SetPointMode enSetPointMode, float flTemperature)
        {
            float flDelta;

            lock (m_clNominalTemperatureLock)
            {
                if (enRegulatorMode == RegulatorMode.Heat)
                {
                    switch (enSetPointMode)
                    {
                        case Configuration.SetPointMode.Comfort:
                            flDelta = flTemperature - flNominalBase;
                            m_clNominalHeat.flDeltaComfort = flDelta;
                            m_clNominalCool.flDeltaComfort = flDelta;
                            break;
                        case Configuration.SetPointMode.StandBy:
                            flDelta = flTemperature - (flNominalBase - m_clThermostatConfiguration.bNominalStandByHeat);
                            m_clNominalHeat.flDeltaStandBy = flDelta;
                            m_clNominalCool.flDeltaStandBy = flDelta;
                            break;
                        case Configuration.SetPointMode.Night:
                            flDelta = flTemperature - (flNominalBase - m_clThermostatConfiguration.bNominalNightHeat);
                            m_clNominalHeat.flDeltaNight = flDelta;
                            m_clNominalCool.flDeltaNight = flDelta;
                            break;
                        case Configuration.SetPointMode.ComfortExtension:
                            // For ComfortExtension the value is a duration, and the delta is taken
                            // against the configured extension length.
                            m_clNominalHeat.flDeltaComfortExtension = flTemperature - m_clThermostatConfiguration.bComfortExtension;
                            m_clNominalCool.flDeltaComfortExtension = flTemperature - m_clThermostatConfiguration.bComfortExtension;
                            break;
                    }
                }
                else
                {
                    // Cooling references sit above the base by the dead zone when both heating and
                    // cooling are configured. Example, comfort: base 21 and dead zone 2 give 23,
                    // so a request for 24 stores 1.
                    float flDeltaCool = 0;
                    if (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool)
                    {
                        flDeltaCool = m_clThermostatConfiguration.bDeadZoneHeatCool;
                    }

                    switch (enSetPointMode)
                    {
                        case Configuration.SetPointMode.Comfort:
                            flDelta = flTemperature - (flNominalBase + flDeltaCool);
                            m_clNominalCool.flDeltaComfort = flDelta;
                            m_clNominalHeat.flDeltaComfort = flDelta;
                            break;
                        case Configuration.SetPointMode.StandBy:
                            flDelta = flTemperature - (flNominalBase + flDeltaCool + m_clThermostatConfiguration.bNominalStandByCool);
                            m_clNominalCool.flDeltaStandBy = flDelta;
                            m_clNominalHeat.flDeltaStandBy = flDelta;
                            break;
                        case Configuration.SetPointMode.Night:
                            flDelta = flTemperature - (flNominalBase + flDeltaCool + m_clThermostatConfiguration.bNominalNightCool);
                            m_clNominalCool.flDeltaNight = flDelta;
                            m_clNominalHeat.flDeltaNight = flDelta;
                            break;
                        case Configuration.SetPointMode.ComfortExtension:
                            m_clNominalCool.flDeltaComfortExtension = flTemperature - m_clThermostatConfiguration.bComfortExtension;
                            m_clNominalHeat.flDeltaComfortExtension = flTemperature - m_clThermostatConfiguration.bComfortExtension;
                            break;
                    }
                }
            }

            // Runs outside the lock, because SetNominalValues takes the same lock itself.
            SetNominalValues(false);
        }

        #region delegate handler
        /// <summary>
        /// Entry point for bus object updates. It converts the absolute number to an offset from
        /// the start object (byte arithmetic, so numbers below the start wrap around) and calls the
        /// registered handler; unregistered offsets are ignored. Exceptions are reported through
        /// ExceptionOccured instead of reaching the caller.
        /// </summary>
        void m_clBcuInterface_OnObjectUpdated(byte bObjectNumber, byte[] abObjectValue)
        {
            try
            {
                ThermostatObjectBlock clThermostatObjectBlock;
                byte bObjectNumberLocal = (byte)(bObjectNumber - (byte)m_clThermostatConfiguration.wObjectReferenceExternal);

                if (m_clThermostatObjectUpdateHandlersByObjNr.TryGetValue(bObjectNumberLocal, out clThermostatObjectBlock))
                {
                    clThermostatObjectBlock.clThermostatObjectUpdate(clThermostatObjectBlock.bFirstObject, bObjectNumberLocal, abObjectValue);
                }
            }
            catch (Exception clException)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(clException);
                }
            }
        }

        /// <summary>
        /// Decodes the mode either from the four single-bit objects or from the single mode byte,
        /// then applies it through SetSetPointMode. In the single-byte layout, the received byte is
        /// stored as the last status, so UpdateStatus does not write the same value back.
        /// </summary>
        private void SetPointModeChanged(byte bFirsObjOffset, byte bObjOffset, byte[] abObjValue)
        {
            try
            {
                byte bFirstObjectNr = (byte)(bFirsObjOffset + (byte)m_clThermostatConfiguration.wObjectReferenceExternal);
                byte bObjectNr = (byte)(bObjOffset + (byte)m_clThermostatConfiguration.wObjectReferenceExternal);
                Configuration.SetPointMode enSetPointMode;

                if (m_clThermostatConfiguration.enThermostatInputObjects == Configuration.ThermostatInputObjects.SingleObjects)
                {
                    enSetPointMode = enSingleBitObjectsToState(bFirstObjectNr, bObjectNr, abObjValue);
                }
                else
                {
                    enSetPointMode = enDpt20_102ToState(abObjValue);
                    m_bLastState = abObjValue[0];
                }

                SetSetPointMode(enSetPointMode);

                m_clLogFile.WriteLine("SetPointModeChanged, Set Point Mode: " + m_enSetPointMode.ToString(), LogCategory.Information);
            }
            catch (Exception clException)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(clException);
                }
            }
        }

        /// <summary>
        /// Takes a new base set point from the EIS5-encoded object; boNominalBaseReceive decides
        /// whether user deltas are discarded. Subscribers get a copy of the heat structure while
        /// heating and of the cool structure otherwise.
        /// </summary>
        private void SetPointChanged(byte bFirsObjOffset, byte bObjOffset, byte[] abObjValue)
        {
            try
            {
                flNominalBase = (float)TypeConversion.dByteArrayEIS5ToDouble(abObjValue);

                SetNominalValues(m_clThermostatConfiguration.boNominalBaseReceive);

                if (BaseSetPointChanged != null)
                {
                    if (m_enRegulatorMode == RegulatorMode.Heat)
                    {
                        BaseSetPointChanged(m_clNominalHeat);
                    }
                    else
                    {
                        BaseSetPointChanged(m_clNominalCool);
                    }
                }

                m_clLogFile.WriteLine("SetPointChanged, Base SetPoint: " + flNominalBase.ToString("F1"), LogCategory.Information);
            }
            catch (Exception clException)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(clException);
                }
            }
        }

        /// <summary>
        /// Only stores the value; CalculateTemperature picks it up in the next cycle when an
        /// external sensor is configured.
        /// </summary>
        private void RoomTemperatureChanged(byte bFirstObjOffset, byte bObjOffset, byte[] abObjValue)
        {
            try
            {
                m_flRoomTemperatureExternal = (float)TypeConversion.dByteArrayEIS5ToDouble(abObjValue);
                m_clLogFile.WriteLine("RoomTemperatureChanged, Temperature: " + m_flRoomTemperatureExternal.ToString("F1"), LogCategory.Information);
            }
            catch (Exception clException)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(clException);
                }
            }
        }

        /// <summary>
        /// Any non-zero first byte selects cooling; an empty array throws, and the exception is
        /// reported through ExceptionOccured.
        /// </summary>
        private void HeatCoolSettingChanged(byte bFirsObjOffset, byte bObjOffset, byte[] abObjValue)
        {
            try
            {
                m_boCool = (abObjValue[0] > 0);
                m_clLogFile.WriteLine("HeatCoolSettingChanged, boCool = " + m_boCool, LogCategory.Information);
            }
            catch (Exception clException)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(clException);
                }
            }
        }

        /// <summary>
        /// Any non-zero first byte locks the extended stage; the effect appears in the next
        /// RegulateTemperature call.
        /// </summary>
        private void LockExtendedStepChanged(byte bFirsObjOffset, byte bObjOffset, byte[] abObjValue)
        {
            try
            {
                m_boExtendedLock = (abObjValue[0] > 0);
                m_clLogFile.WriteLine("LockExtendedStepLockChanged, Lock = " + m_boExtendedLock, LogCategory.Information);
            }
            catch (Exception clException)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(clException);
                }
            }
        }

        /// <summary>
        /// Fan objects are only logged; they do not influence regulation.
        /// </summary>
        private void FanSpeedChanged(byte bFirsObjOffset, byte bObjOffset, byte[] abObjValue)
        {
            m_clLogFile.WriteLine("FanSpeedChanged", LogCategory.Information);
        }

        private void FanAutomaticChanged(byte bFirsObjOffset, byte bObjOffset, byte[] abObjValue)
        {
            m_clLogFile.WriteLine("FanAutomaticChanged", LogCategory.Information);
        }
        #endregion delegate handler

        #region private functions
        /// <summary>
        /// Returns the first page with a predefined function whose first interaction unit is a
        /// thermostat; null when none matches.
        /// </summary>
        private Configuration.Thermostat clGetThermostatConfiguration(Configuration.Config clConfiguration)
        {
            foreach (Configuration.Page clPage in clConfiguration.clPages)
            {
                if ((clPage.enParamDesc == Configuration.ParamDesc.PageFunctionPredefined) &&
                    (clPage.clInteractionUnits[0].enParamDesc == Configuration.ParamDesc.Thermostat))
                {
                    return (Configuration.Thermostat)clPage.clInteractionUnits[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Derives all controller parameters from the configuration: output cycle counters, nominal
        /// temperatures, PI coefficients or two-point hysteresis for heating and cooling, send
        /// thresholds and the extended stage.
        /// </summary>
        private void InitRegulator()
        {
            m_clNominalHeat = new NominalTemperatures();
            m_clNominalCool = new NominalTemperatures();

            m_clPiCoeffHeat = new PiCoefficients();
            m_clPiCoeffCool = new PiCoefficients();
            m_clHysteresisHeat = new SwitchingHysteresis();
            m_clHysteresisCool = new SwitchingHysteresis();

            // The counter starts full, so the first cyclic send comes one full period after start.
            m_dwOutputCycleTimer = (ushort)((int)m_clThermostatConfiguration.enOutputCycleTime * 6);

            // Under the one-telegram-per-minute filter, change-driven sends are held back for the
            // first 6 cycles, i.e. 60 s.
            if (m_clThermostatConfiguration.enOutputFilter == Configuration.OuputFilter.OneTelegramPerMinute)
            {
                // output filter seconds * 6 for 10 seconds
                m_dwOutputFilterTimer = 6;
            }

            flNominalBase = m_clThermostatConfiguration.bNominalBase;

            // true discards user deltas, which are all zero at this point anyway.
            SetNominalValues(true);

            bool bPiControlled = ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.Heat) ||
                 (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool) ||
                 (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatTwoStage));
            //pi controller or heat and compressor control

            if (bPiControlled)
            {
                // Discrete PI with a 10 s sample. With a1 = -1, the law becomes an increment u[k]
                // = u[k-1] + b0·e[k] + b1·e[k-1]: F/Kp scales the change in error, and a/b =
                // 10·F/(120·Kp·Ki) integrates the error by the trapezoid rule. Kp is the
                // proportional band in degrees (configured in tenths), and Ki acts as an integral
                // time of Ki × 60 s.
                if ((m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlContinuing) ||
                    (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlSwitching))
                {
                    float a, b;
                    float flKp;
                    float flE;
                    int sdwKi;

                    if (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlContinuing)
                    {
                        // Continuous output spans max − min percent scaled to 0–255; e.g. 100 %
                        // and 20 % give 80 × 2.55 = 204. Switching output uses the full 255
                        // because bGetPwmValue turns it into a duty cycle.
                        m_clPiCoeffHeat.flFactor = (float)((m_clThermostatConfiguration.bOutputMaxCh1 - m_clThermostatConfiguration.bOutputMinCh1) * (255.0 / 100.0));
                    }
                    else
                    {
                        m_clPiCoeffHeat.flFactor = 255.0f;
                    }

                    sdwKi = m_clThermostatConfiguration.bIntegralCh1;
                    flKp = m_clThermostatConfiguration.bProportionalCh1 / 10.0f;

                    if (sdwKi != 0)
                    {
                        // Example: F = 255, Kp = 2.0, Ki = 150 give a = 2550, b = 36000 and a/b ≈
                        // 0.071; with F/Kp = 127.5, b0 ≈ 127.57 and b1 ≈ -127.43.
                        a = m_clPiCoeffHeat.flFactor * 10.0f;
                        b = flKp * 2.0f * 60.0f * sdwKi;
                        flE = m_clPiCoeffHeat.flFactor;
                        m_clPiCoeffHeat.a1 = -1;
                        m_clPiCoeffHeat.b0 = (a / b) + (flE / flKp);
                        m_clPiCoeffHeat.b1 = (a / b) - (flE / flKp);
                    }
                    else
                    {
                        // P-Control, constant kp
                        m_clPiCoeffHeat.a1 = 0;
                        // Ki of 0 gives a pure P law, u = F/Kp · e, reaching full output at an
                        // error equal to the proportional band.
                        m_clPiCoeffHeat.b0 = m_clPiCoeffHeat.flFactor / flKp;
                        m_clPiCoeffHeat.b1 = 0;
                    }
                }
                else if ((m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.TwoPointControlContinuing) ||
                         (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.TwoPointControlSwitching))
                {
                    // The band is configured in tenths of a degree, e.g. 5 → 0.5.
                    m_clHysteresisHeat.flHysteresis = (float)m_clThermostatConfiguration.bHysteresisCh1 / 10.0f;
                    if (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.TwoPointControlSwitching)
                    {
                        // Switching two-point output writes 1 or 0. The minimum output of channel
                        // 1 is forced to 0 in the shared configuration object, so every later
                        // min-output scaling on that channel gives 0.
                        m_clHysteresisHeat.sdwOn = 1;
                        m_clHysteresisHeat.sdwOff = 0;
                        m_clThermostatConfiguration.bOutputMinCh1 = 0;
                    }
                    else
                    {
                        // Continuous two-point output switches between the max and min percentages
                        // scaled to 0–255, e.g. 80 % → 204.
                        m_clHysteresisHeat.sdwOn = (short)(m_clThermostatConfiguration.bOutputMaxCh1 * 255.0 / 100.0);
                        m_clHysteresisHeat.sdwOff = (short)(m_clThermostatConfiguration.bOutputMinCh1 * 255.0 / 100.0);
                    }
                }
            }

            // Cooling PI coefficients, using the same formula as heating, when a cooling PI mode
            // is configured: channel 2 parameters for heat-and-cool, channel 1 parameters for
            // cool-only.
            if ((((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.Cool) ||
                  (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.CoolTwoStage)) &&
                 ((m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlContinuing) ||
                  (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlSwitching))) ||
                ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool) &&
                 ((m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlContinuing) ||
                  (m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlSwitching))))
            {
                float a, b;
                float flKp;
                float flE;
                int sdwKi;

                // if HeatCool than use Channel 2, if Cool Channel 1 
                if (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool)
                {
                    if (m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlContinuing)
                    {
                        m_clPiCoeffCool.flFactor = (float)((m_clThermostatConfiguration.bOutputMaxCh2 - m_clThermostatConfiguration.bOutputMinCh2) * (255.0 / 100.0));
                    }
                    else
                    {
                        m_clPiCoeffCool.flFactor = 255.0f;
                    }
                    sdwKi = m_clThermostatConfiguration.bIntegralCh2;
                    flKp = m_clThermostatConfiguration.bProportionalCh2 / 10.0f;
                }
                else
                {
                    if (m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlContinuing)
                    {
                        m_clPiCoeffCool.flFactor = (float)((m_clThermostatConfiguration.bOutputMaxCh1 - m_clThermostatConfiguration.bOutputMinCh1) * (255.0 / 100.0));
                    }
                    else
                    {
                        m_clPiCoeffCool.flFactor = 255.0f;
                    }
                    sdwKi = m_clThermostatConfiguration.bIntegralCh1;
                    flKp = m_clThermostatConfiguration.bProportionalCh1 / 10.0f;
                }

                if (sdwKi != 0)
                {
                    a = m_clPiCoeffCool.flFactor * 10.0f;
                    b = flKp * 2.0f * 60.0f * sdwKi;
                    flE = m_clPiCoeffCool.flFactor;
                    m_clPiCoeffCool.a1 = -1;
                    m_clPiCoeffCool.b0 = (a / b) + (flE / flKp);
                    m_clPiCoeffCool.b1 = (a / b) - (flE / flKp);
                }
                else
                {
                    m_clPiCoeffCool.a1 = 0;
                    m_clPiCoeffCool.b0 = m_clPiCoeffCool.flFactor / flKp;
                    m_clPiCoeffCool.b1 = 0;   
                }
            }

            //hysteresis controller
            else if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.Cool)
                  || (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.CoolTwoStage)
                  || (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool))
            {
                // Otherwise, any cooling-capable configuration gets two-point parameters: channel
                // 2 output limits for heat-and-cool, channel 1 limits otherwise.
                m_clHysteresisCool.flHysteresis = (float)m_clThermostatConfiguration.bHysteresisCh1 / 10.0f;

                if (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool)
                {
                    if (m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.TwoPointControlSwitching)
                    {
                        m_clHysteresisCool.sdwOn = 1;
                        m_clHysteresisCool.sdwOff = 0;
                        m_clThermostatConfiguration.bOutputMinCh2 = 0;
                    }
                    else
                    {
                        m_clHysteresisCool.sdwOn = (short)(m_clThermostatConfiguration.bOutputMaxCh2 * 255.0 / 100.0);
                        m_clHysteresisCool.sdwOff = (short)(m_clThermostatConfiguration.bOutputMinCh2 * 255.0 / 100.0);
                    }
                }
                else
                {
                    if (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.TwoPointControlSwitching)
                    {
                        m_clHysteresisCool.sdwOn = 1;
                        m_clHysteresisCool.sdwOff = 0;
                        m_clThermostatConfiguration.bOutputMinCh1 = 0;
                    }
                    else
                    {
                        m_clHysteresisCool.sdwOn = (short)(m_clThermostatConfiguration.bOutputMaxCh1 * 255.0 / 100.0);
                        m_clHysteresisCool.sdwOff = (short)(m_clThermostatConfiguration.bOutputMinCh1 * 255.0 / 100.0);
                    }
                }
            }

            m_abDeltaOutput = new byte[2];
            // Converts the configured percent threshold to 0–255 with rounding, in integer
            // arithmetic: 2 % → 5 × 255 / 200 = 6, and 0 % → 1. At 100 % the result 256 wraps to 0
            // in the byte cast in an unchecked context, and a zero threshold turns change-driven
            // sending off for that channel.
            m_abDeltaOutput[0] = (byte)((m_clThermostatConfiguration.bControlValueAutoSend * 2 + 1) * 255 / 200);
            m_abDeltaOutput[1] = m_abDeltaOutput[0];

            if ((m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlSwitching) ||
                (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.TwoPointControlSwitching))
            {
                // Switching outputs only take the values 0 and 1, so a threshold of 1 sends every
                // change.
                m_abDeltaOutput[0] = 1;
            }
            if ((m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlSwitching) ||
                (m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.TwoPointControlSwitching))
            {
                m_abDeltaOutput[1] = 1;
            }

            if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatTwoStage) ||
                (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.CoolTwoStage))
            {
                // Two-stage configurations get a hysteresis for the extended stage from channel 2
                // settings; the stage is driven through m_abU[2].
                m_clExtended = new SwitchingHysteresis();
                m_clExtended.flHysteresis = (float)m_clThermostatConfiguration.bHysteresisCh2 / 10.0f;
                if (m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.TwoPointControlSwitching)
                {
                    if (m_abDeltaOutput[1] > 0)
                    {
                        m_abDeltaOutput[1] = 1;
                    }
                    m_clExtended.sdwOn = 1;
                    m_clExtended.sdwOff = 0;
                }
                else
                {
                    m_clExtended.sdwOn = (short)(m_clThermostatConfiguration.bOutputMaxCh2 * 255.0 / 100.0);
                    m_clExtended.sdwOff = (short)(m_clThermostatConfiguration.bOutputMinCh2 * 255.0 / 100.0);
                }
            }
        }

        /// <summary>
        /// Rebuilds the absolute set points from flNominalBase, configured offsets and user deltas
        /// under the nominal lock. Example: base 21, stand-by heat 2 and night heat 4 give comfort
        /// 21, stand-by 19 and night 17; with dead zone 2, stand-by cool 2 and night cool 4, the
        /// cooling values are 23, 25 and 27.
        /// </summary>
        private void SetNominalValues(bool boResetUserSetting)
        {
            lock (m_clNominalTemperatureLock)
            {
                if (boResetUserSetting)
                {
                    // These resets make the absolute values below equal to the configured ones.
                    m_clNominalHeat.flDeltaComfort = 0;
                    m_clNominalHeat.flDeltaStandBy = 0;
                    m_clNominalHeat.flDeltaNight = 0;
                    m_clNominalHeat.flDeltaComfort = 0;

                    m_clNominalCool.flDeltaComfort = 0;
                    m_clNominalCool.flDeltaStandBy = 0;
                    m_clNominalCool.flDeltaNight = 0;
                    m_clNominalHeat.flDeltaComfort = 0;
                }

                m_clNominalHeat.flComfort = flNominalBase + m_clNominalHeat.flDeltaComfort;
                m_clNominalHeat.flStandBy = flNominalBase - m_clThermostatConfiguration.bNominalStandByHeat + m_clNominalHeat.flDeltaStandBy;
                m_clNominalHeat.flNight = flNominalBase - m_clThermostatConfiguration.bNominalNightHeat + m_clNominalHeat.flDeltaNight;
                // Protection levels come straight from configuration and ignore the base set
                // point.
                m_clNominalHeat.flBuildingProtection = m_clThermostatConfiguration.bFrostProtectionLevel;
                m_clNominalHeat.flDurationComfortExtension = m_clThermostatConfiguration.bComfortExtension + m_clNominalHeat.flDeltaComfortExtension;

                float flDelta = 0;
                if (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool)
                {
                    flDelta = m_clThermostatConfiguration.bDeadZoneHeatCool;
                }

                m_clNominalCool.flComfort = flNominalBase + flDelta + m_clNominalCool.flDeltaComfort;
                m_clNominalCool.flStandBy = flNominalBase + flDelta + m_clThermostatConfiguration.bNominalStandByCool + m_clNominalCool.flDeltaStandBy;
                m_clNominalCool.flNight = flNominalBase + flDelta + m_clThermostatConfiguration.bNominalNightCool + m_clNominalCool.flDeltaNight;
                m_clNominalCool.flBuildingProtection = m_clThermostatConfiguration.bHeatProtectionLevel;
                m_clNominalCool.flDurationComfortExtension = m_clThermostatConfiguration.bComfortExtension + m_clNominalHeat.flDeltaComfortExtension;
            }
        }

        /// <summary>
        /// Reads the optional CorrectTemperature and LogTemperature flags. Missing keys keep the
        /// defaults; an unparseable value is rethrown as ThermostatException, which escapes the
        /// constructor.
        /// </summary>
        private void SetThermostatParameters()
        {
            try
            {
                string strValue;

                if (m_clThermostatSettings.TryGetValue("CorrectTemperature", out strValue))
                {
                    m_boCorrectTemperature = Boolean.Parse(strValue);
                }

                if (m_clThermostatSettings.TryGetValue("LogTemperature", out strValue))
                {
                    m_boLogRoomTemperature = Boolean.Parse(strValue);
                }
            }
            catch (Exception e)
            {
                throw new ThermostatException("Unexpected Exception in SetThermostatParameters!", e);
            }
        }

        /// <summary>
        /// Runs one regulation cycle in a fixed order, because each step consumes fields set by the
        /// previous one: counters, temperature, optional logging, then, with a non-zero
        /// temperature, the control law, output mapping, sends and status. Any exception is
        /// reported, and the timer is re-armed regardless.
        /// </summary>
        private void CycleTimer(object clState)
        {
            try
            {
                SubTimers();
                CalculateTemperature();

                if (m_boLogRoomTemperature)
                {
                    LogRoomTemperature();
                }

                if (m_flRoomTemperature != 0)
                {
                    RegulateTemperature();
                    CalculateOutput();
                    SendRegulatedVariables();

                    UpdateStatus();
                }
            }
            catch (Exception clException)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(clException);
                }
            }
            finally
            {
                m_clCycleTimer.Change(m_csdwCycleTime, Timeout.Infinite);
            }
        }

        /// <summary>
        /// In the single-bit layout, builds a bit field: mode bits 1/2/4/8/16 for
        /// comfort/stand-by/night/protection/off, 32 while heating, 64 while the regulator is off,
        /// and 128 below 5 degrees. Example: comfort heating at 21 gives 1 | 32 = 33.
        /// ComfortExtension and cooling set none of these bits. Otherwise, the mode byte from
        /// abStateToDpt20_102 is sent. In both layouts, only changed values are written.
        /// </summary>
        private void UpdateStatus()
        {
            // status only changes on 1bit objects
            byte bStatus = 0;

            if (m_clThermostatConfiguration.enThermostatInputObjects == Configuration.ThermostatInputObjects.SingleObjects)
            {
                switch (m_enSetPointMode)
                {
                    case Configuration.SetPointMode.Comfort:
                        bStatus = 1;
                        break;
                    case Configuration.SetPointMode.StandBy:
                        bStatus = 2;
                        break;
                    case Configuration.SetPointMode.Night:
                        bStatus = 4;
                        break;
                    case Configuration.SetPointMode.BuildingProtection:
                        bStatus = 8;
                        break;
                    case Configuration.SetPointMode.Off:
                        bStatus = 16;
                        break;
                }

                if (m_enRegulatorMode == RegulatorMode.Off)
                {
                    bStatus |= 64;
                }
                else if (m_enRegulatorMode == RegulatorMode.Heat)
                {
                    bStatus |= 32;
                }

                if (m_flRoomTemperature < 5)
                {
                    bStatus |= 128;
                }

                if (bStatus != m_bLastState)
                {
                    byte[] abObjValue = new byte[1];
                    abObjValue[0] = bStatus;

                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bStatus, abObjValue);

                    m_bLastState = bStatus;
                }
            }
            else
            {
                byte[] abObjValue = abStateToDpt20_102(m_enSetPointMode);

                if (abObjValue[0] != m_bLastState)
                {
                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bStatus, abObjValue);

                    m_bLastState = abObjValue[0];
                }
            }
        }

        /// <summary>
        /// Change-driven send per channel happens when the value differs from the last sent one by
        /// at least the threshold and the filter is either off or its 60 s have passed. Channel 1
        /// is only considered where two output objects exist. Both channels share one filter
        /// counter, so under the filter a send on channel 0 holds back channel 1 in the same cycle.
        /// </summary>
        private void SendRegulatedVariables()
        {
            if ((Math.Abs(m_abObjectOutput[0] - m_abLastOutput[0]) >= m_abDeltaOutput[0]) &&
                (m_abDeltaOutput[0] > 0))
            {
                if ((m_clThermostatConfiguration.enOutputFilter == Configuration.OuputFilter.NoLimits) || (m_dwOutputFilterTimer == 0))
                {
                    m_dwOutputFilterTimer = 6;
                    m_abLastOutput[0] = m_abObjectOutput[0];
                    byte[] abObjValue = new byte[1];
                    abObjValue[0] = m_abObjectOutput[0];


                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bOutputChannel0, abObjValue);
                }
            }

            if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatTwoStage) ||
                (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.CoolTwoStage) ||
                ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool) &&
                 (m_clThermostatConfiguration.enHeatCoolMapping == Configuration.HeatCoolMapping.Seperate)))
            {
                if ((Math.Abs(m_abObjectOutput[1] - m_abLastOutput[1]) >= m_abDeltaOutput[1]) &&
                    (m_abDeltaOutput[1] > 0))
                {
                    if ((m_clThermostatConfiguration.enOutputFilter == Configuration.OuputFilter.NoLimits) || (m_dwOutputFilterTimer == 0))
                    {
                        m_dwOutputFilterTimer = 6;
                        m_abLastOutput[1] = m_abObjectOutput[1];
                        byte[] abObjValue = new byte[1];
                        abObjValue[0] = m_abObjectOutput[1];

                        m_clBcuInterface.WriteObjectValue(m_clObjNr.bOutputChannel1, abObjValue);
                    }
                }
            }

            // Cyclic send: when the counter reaches 0, the outputs are written regardless of
            // change and the counter restarts; m_abLastOutput is not updated here.
            if (m_clThermostatConfiguration.enOutputCycleTime != Configuration.OutputCycleTime.Inactive)
            {
                if (m_dwOutputCycleTimer == 0)
                {
                    m_dwOutputCycleTimer = (uint)((int)m_clThermostatConfiguration.enOutputCycleTime * 6);

                    byte[] abObjValue = new byte[1];
                    abObjValue[0] = m_abObjectOutput[0];

                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bOutputChannel0, abObjValue);

                    if ((m_clThermostatConfiguration.enHeatCool != Configuration.HeatCool.Heat) &&
                        (m_clThermostatConfiguration.enHeatCool != Configuration.HeatCool.Cool) &&
                        ((m_clThermostatConfiguration.enHeatCool != Configuration.HeatCool.HeatAndCool) ||
                         (m_clThermostatConfiguration.enHeatCoolMapping != Configuration.HeatCoolMapping.Together)))
                    {
                        if (m_dwOutputCycleTimer == 0)
                        {
                            abObjValue = new byte[1];
                        }
                        abObjValue[0] = m_abObjectOutput[1];

                        m_clBcuInterface.WriteObjectValue(m_clObjNr.bOutputChannel1, abObjValue);
                    }
                }
            }
        }

        /// <summary>
        /// Decrements every counter that is above 0, so each one stops at 0. The room temperature
        /// send counter only runs when cyclic temperature sending is active.
        /// </summary>
        private void SubTimers()
        {
            if (m_dwPwmCycleTimer > 0)
            {
                m_dwPwmCycleTimer--;
            }

            if (m_dwOutputCycleTimer > 0)
            {
                m_dwOutputCycleTimer--;
            }

            if (m_dwOutputFilterTimer > 0)
            {
                m_dwOutputFilterTimer--;
            }

            if (m_sdwValveProtectionTimer > 0)
            {
                m_sdwValveProtectionTimer--;
            }

            if (m_sdwComfortExtensionTimer > 0)
            {
                m_sdwComfortExtensionTimer--;
            }

            if ((m_enSetPointMode == Configuration.SetPointMode.ComfortExtension) &&
                (m_sdwComfortExtensionTimer == 0))
            {
                // Comfort extension ends by switching to Night, which also raises
                // SetPointModeChange.
                SetSetPointMode(Configuration.SetPointMode.Night);
            }

            if (m_clThermostatConfiguration.enTempCycleTime != Configuration.OutputCycleTime.Inactive)
            {
                if (m_dwTempOutputTimer > 0)
                {
                    m_dwTempOutputTimer--;
                }
            }
        }

        /// <summary>
        /// Software PWM for switching PI outputs. The period is the control value cycle time × 6
        /// cycles; m_dwPwmCycleTimer counts it down, and the output is 1 while the counter is above
        /// the off time. Example: period 12 and u = 128 give an off time of 12 − 128 × 12 / 255 =
        /// 6, so the output is on for about half the period. A previous value of 0 or 255 restarts
        /// the period with the output on, and u = 0 always gives 0.
        /// </summary>
        private byte bGetPwmValue(byte bObjNr)
        {
            byte bReturn;
            //the cycle time has to be lower than the output cycle time
            if (m_abU[bObjNr] > 0)
            {
                if (m_dwPwmCycleTimer == 0)
                {
                    m_dwPwmCycleTimer = (uint)((int)m_clThermostatConfiguration.enControlValueCycleTime * 6);
                    bReturn = 1;
                }

                if ((m_abLastPwmOutput[bObjNr] == 0) || (m_abLastPwmOutput[bObjNr] == 255))
                {
                    m_dwPwmCycleTimer = (uint)((int)m_clThermostatConfiguration.enControlValueCycleTime * 6);
                    bReturn = 1;
                }
                else
                {
                    if (m_dwPwmCycleTimer > m_dwOffTime)
                    {
                        bReturn = 1;
                    }
                    else
                    {
                        bReturn = 0;
                    }
                }
                short ssCmp = (short)((int)m_clThermostatConfiguration.enControlValueCycleTime * 6);
                // The off time is computed after the decision, so a new control value takes effect
                // from the next call.
                m_dwOffTime = (ushort)((ssCmp) - (m_abU[bObjNr] * ssCmp) / 255);
            }
            else
            {
                bReturn = 0;
            }

            m_abLastPwmOutput[bObjNr] = m_abU[bObjNr];

            return bReturn;
        }

        /// <summary>
        /// Maps control values onto the two output objects by regulator mode. Heating drives
        /// channel 0 and parks channel 1 at its minimum. Cooling drives channel 1 when heat and
        /// cool have separate objects (parking channel 0), and channel 0 otherwise. Off passes both
        /// values through. Two-stage setups put the extended stage on channel 1.
        /// </summary>
        private void CalculateOutput()
        {
            switch (m_enRegulatorMode)
            {
                case RegulatorMode.Heat:
                    if (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlSwitching)
                    {
                        m_abObjectOutput[0] = bGetPwmValue(0);
                    }
                    else
                    {
                        m_abObjectOutput[0] = m_abU[0];
                    }

                    m_abObjectOutput[1] = (byte)(m_clThermostatConfiguration.bOutputMinCh2 * 255.0 / 100.0);
                    break;
                case RegulatorMode.Cool:
                    if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool) &&
                        (m_clThermostatConfiguration.enHeatCoolMapping == Configuration.HeatCoolMapping.Seperate))
                    {
                        if (m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlSwitching)
                        {
                            m_abObjectOutput[1] = bGetPwmValue(1);
                        }
                        else
                        {
                            m_abObjectOutput[1] = m_abU[1];
                        }

                        m_abObjectOutput[0] = (byte)(m_clThermostatConfiguration.bOutputMinCh1 * 255.0 / 100.0);
                    }
                    else
                    {
                        if (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlSwitching)
                        {
                            m_abObjectOutput[0] = bGetPwmValue(1);
                        }
                        else
                        {
                            m_abObjectOutput[0] = m_abU[1];
                        }
                    }
                    break;
                case RegulatorMode.Off:
                    m_abObjectOutput[0] = m_abU[0];
                    m_abObjectOutput[1] = m_abU[1];
                    break;
            }

            // extended step
            if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatTwoStage) ||
                (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.CoolTwoStage))
            {
                m_abObjectOutput[1] = m_abU[2];
            }

            // valve protection
            if ((m_clThermostatConfiguration.boValveProtection) &&
                (m_sdwValveProtectionTimer > 0))
            {
                //valve protection open
                if ((m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlContinuing) ||
                    (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.TwoPointControlContinuing))
                {
                    // While the valve protection counter runs, continuous modes force channel 0 to
                    // its maximum and switching modes force it to 1.
                    m_abObjectOutput[0] = (byte)(m_clThermostatConfiguration.bOutputMaxCh1 * 255.0 / 100.0);
                }
                else
                {
                    m_abObjectOutput[0] = 1;
                }
            }

            // inverted values
            if (m_clThermostatConfiguration.enControlOutputCh1 == Configuration.InputOutputLogic.Inverted)
            {
                if ((m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlSwitching) ||
                    (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.TwoPointControlSwitching))
                {
                    // Switching outputs are 0 or 1, so XOR 1 swaps them.
                    m_abObjectOutput[0] ^= 1;
                }
                else
                {
                    // Continuous inversion mirrors the value within its range as max + min −
                    // value; e.g. max 255, min 0 and value 55 give 200.
                    m_abObjectOutput[0] = (byte)(m_clThermostatConfiguration.bOutputMaxCh1 * 255.0 / 100.0 - m_abObjectOutput[0] + (m_clThermostatConfiguration.bOutputMinCh1 * 255.0 / 100.0));
                }
            }
            if (m_clThermostatConfiguration.enControlOutputCh2 == Configuration.InputOutputLogic.Inverted)
            {
                if ((m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlSwitching) ||
                    (m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.TwoPointControlSwitching))
                {
                    m_abObjectOutput[1] ^= 1;
                }
                else
                {
                    m_abObjectOutput[1] = (byte)(m_clThermostatConfiguration.bOutputMaxCh2 * 255.0 / 100.0 - m_abObjectOutput[1] + (m_clThermostatConfiguration.bOutputMinCh2 * 255.0 / 100.0));
                }
            }

            //valve protection timer
            if (m_clThermostatConfiguration.boValveProtection)
            {
                // Channel 0 counts as moved when it differs from the last change-driven send. If
                // it has not moved for more than a day, the next cycle within local hour 2 starts
                // a protection run lasting bValveOnTime × 6 cycles.
                if (m_abObjectOutput[0] != m_abLastOutput[0])
                {
                    m_clLastValveMove = DateTime.Now;
                }
                else
                {
                    if (DateTime.Now.Hour == 2)
                    {
                        TimeSpan clTimeSpan = new TimeSpan();
                        clTimeSpan = DateTime.Now - m_clLastValveMove;

                        if (clTimeSpan.Days > 0)
                        {
                            m_sdwValveProtectionTimer = m_clThermostatConfiguration.bValveOnTime * 6;
                            m_clLastValveMove = DateTime.Now;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides between heating and cooling, picks the set point for the current mode, updates
        /// the reported state and set point status, and runs the PI or two-point law for the active
        /// channel, plus the extended stage in two-stage setups. Results land in m_abU for
        /// CalculateOutput.
        /// </summary>
        private void RegulateTemperature()
        {
            // Starts from the heating set point. The cooling branch below replaces it only after
            // cooling has been chosen, so the automatic heat/cool decision compares against the
            // heating value.
            float flSetPoint = m_clNominalHeat.flComfort;
            // true selects the PI law for the active channel and false the two-point law; the
            // channel number indexes m_abU.
            bool boValveOrComprOn = true;
            byte bValveOrComprCh = 0; //channel for valve or compressor control

            //calculate regulator mode
            m_enRegulatorMode = RegulatorMode.Off;

            switch (m_enSetPointMode)
            {
                case Configuration.SetPointMode.StandBy:
                    flSetPoint = m_clNominalHeat.flStandBy;
                    break;
                case Configuration.SetPointMode.Comfort:
                case Configuration.SetPointMode.ComfortExtension:
                    flSetPoint = m_clNominalHeat.flComfort;
                    break;
                case Configuration.SetPointMode.Night:
                    flSetPoint = m_clNominalHeat.flNight;
                    break;
                case Configuration.SetPointMode.BuildingProtection:
                    flSetPoint = m_clNominalHeat.flBuildingProtection;
                    break;
            }

            if (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool)
            {
                if (m_clThermostatConfiguration.enSwitchHeatCool == Configuration.SwitchHeatCool.WithObject)
                {
                    if (m_boCool)
                    {
                        m_enRegulatorMode = RegulatorMode.Cool;
                        boValveOrComprOn = ((m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlContinuing) || (m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlSwitching));
                        bValveOrComprCh = 1;
                    }
                    else
                    {
                        m_enRegulatorMode = RegulatorMode.Heat;
                        boValveOrComprOn = ((m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlContinuing) || (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlSwitching));
                        bValveOrComprCh = 0;
                    }
                }
                else
                {
                    // Automatic switching heats while the heating set point is above room
                    // temperature minus half the dead zone. Example: set point 21 and dead zone 2
                    // heat below 22 and cool from 22 upward, with a comfort cooling set point of
                    // 23.
                    if (flSetPoint > (m_flRoomTemperature - (m_clThermostatConfiguration.bDeadZoneHeatCool / 2)))
                    {
                        m_enRegulatorMode = RegulatorMode.Heat;
                        boValveOrComprOn = ((m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlContinuing) || (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlSwitching));
                        bValveOrComprCh = 0;
                    }
                    else
                    {
                        m_enRegulatorMode = RegulatorMode.Cool;
                        boValveOrComprOn = ((m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlContinuing) || (m_clThermostatConfiguration.enHeatCoolMode2 == Configuration.HeatCoolMode.PIControlSwitching));
                        bValveOrComprCh = 1;
                    }
                }
            }
            else if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.Heat) ||
                     (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatTwoStage))
            {
                m_enRegulatorMode = RegulatorMode.Heat;
                boValveOrComprOn = ((m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlContinuing) || (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlSwitching));
                bValveOrComprCh = 0;
            }
            else if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.Cool) ||
                     (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.CoolTwoStage))
            {
                m_enRegulatorMode = RegulatorMode.Cool;
                boValveOrComprOn = ((m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlContinuing) || (m_clThermostatConfiguration.enHeatCoolMode1 == Configuration.HeatCoolMode.PIControlSwitching));
                bValveOrComprCh = 1;
            }

            byte bMinOutput = 0;
            float flMax = 0;
            float flError = 0;
            RegulatorMode bRegStateRep = RegulatorMode.Off;

            // Set point mode Off forces the regulator off and raises Off only when another state
            // was reported before.
            if (m_enSetPointMode == Configuration.SetPointMode.Off)
            {
                m_enRegulatorMode = RegulatorMode.Off;

                if ((RegulatorStateChanged != null) && (m_enRegulatorStateReported != RegulatorMode.Off))
                {
                    RegulatorStateChanged(RegulatorMode.Off);
                    m_enRegulatorStateReported = RegulatorMode.Off;
                }
            }

            // Reported state is the active mode itself under ModeActive; otherwise it is heat or
            // cool only while that control value is above the channel's minimum output, else Off.
            if (m_clThermostatConfiguration.enHeatCoolModeDisplay == Configuration.HeatCoolModeDisplay.ModeActive)
            {
                bRegStateRep = m_enRegulatorMode;
            }
            else
            {
                switch (m_clThermostatConfiguration.enHeatCool)
                {
                    case Configuration.HeatCool.Cool:
                    case Configuration.HeatCool.CoolTwoStage:
                        if (m_abU[1] > (m_clThermostatConfiguration.bOutputMinCh1 * 255.0 / 100.0))
                        {
                            bRegStateRep = RegulatorMode.Cool;
                        }
                        else
                        {
                            bRegStateRep = RegulatorMode.Off;
                        }
                        break;
                    case Configuration.HeatCool.Heat:
                    case Configuration.HeatCool.HeatTwoStage:
                        if (m_abU[0] > (m_clThermostatConfiguration.bOutputMinCh1 * 255.0 / 100.0))
                        {
                            bRegStateRep = RegulatorMode.Heat;
                        }
                        else
                        {
                            bRegStateRep = RegulatorMode.Off;
                        }
                        break;
                    case Configuration.HeatCool.HeatAndCool:
                        if (m_enRegulatorMode == RegulatorMode.Heat)
                        {
                            if (m_abU[0] > (m_clThermostatConfiguration.bOutputMinCh1 * 255.0 / 100.0))
                            {
                                bRegStateRep = RegulatorMode.Heat;
                            }
                            else
                            {
                                bRegStateRep = RegulatorMode.Off;
                            }
                        }
                        else if (m_enRegulatorMode == RegulatorMode.Cool)
                        {
                            if (m_abU[1] > (m_clThermostatConfiguration.bOutputMinCh2 * 255.0 / 100.0))
                            {
                                bRegStateRep = RegulatorMode.Cool;
                            }
                            else
                            {
                                bRegStateRep = RegulatorMode.Off;
                            }
                        }
                        else
                        {
                            bRegStateRep = RegulatorMode.Off;
                        }
                        break;
                }
            }

            if (m_enRegulatorMode == RegulatorMode.Heat)
            {
                // The heating error is set point minus room temperature, so a positive error means
                // too cold; flMax, the error limit, equals the proportional band.
                m_aflE[0] = flSetPoint - m_flRoomTemperature;
                flError = m_aflE[0];
                bMinOutput = (byte)(m_clThermostatConfiguration.bOutputMinCh1 * 255.0 / 100.0);
                m_clPiCoefficients = m_clPiCoeffHeat;
                flMax = m_clThermostatConfiguration.bProportionalCh1 / 10.0f;
                m_clHysteresis = m_clHysteresisHeat;

                if ((RegulatorStateChanged != null) && (m_enRegulatorStateReported != bRegStateRep))
                {
                    RegulatorStateChanged(bRegStateRep);
                    m_enRegulatorStateReported = bRegStateRep;
                }
            }
            else if (m_enRegulatorMode == RegulatorMode.Cool)
            {
                switch (m_enSetPointMode)
                {
                    case Configuration.SetPointMode.StandBy:
                        flSetPoint = m_clNominalCool.flStandBy;
                        break;
                    case Configuration.SetPointMode.Comfort:
                    case Configuration.SetPointMode.ComfortExtension:
                        flSetPoint = m_clNominalCool.flComfort;
                        break;
                    case Configuration.SetPointMode.Night:
                        flSetPoint = m_clNominalCool.flNight;
                        break;
                    case Configuration.SetPointMode.BuildingProtection:
                        flSetPoint = m_clNominalCool.flBuildingProtection;
                        break;
                }
                m_clHysteresis = m_clHysteresisCool;
                // The cooling error is room minus set point, positive when too warm, so the same
                // PI and two-point laws serve both directions.
                m_aflE[0] = m_flRoomTemperature - flSetPoint;
                flError = m_aflE[0];

                if (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool)
                {
                    bMinOutput = (byte)(m_clThermostatConfiguration.bOutputMinCh2 * 255.0 / 100.0);
                    flMax = m_clThermostatConfiguration.bProportionalCh2 / 10.0f;
                }
                else
                {
                    bMinOutput = (byte)(m_clThermostatConfiguration.bOutputMinCh1 * 255.0 / 100.0);
                    flMax = m_clThermostatConfiguration.bProportionalCh1 / 10.0f;
                }
                m_clPiCoefficients = m_clPiCoeffCool;

                if ((RegulatorStateChanged != null) && (m_enRegulatorStateReported != bRegStateRep))
                {
                    RegulatorStateChanged(bRegStateRep);
                    m_enRegulatorStateReported = bRegStateRep;
                }
            }

            // A changed regulator mode restarts the controller: control values drop to their
            // minimums and the PI history is cleared, so output built up while heating does not
            // carry over into cooling.
            if (m_enRegulatorMode != m_enRegulatorModeLast)
            {
                m_clLogFile.WriteLine("Regulator Mode: " + m_enRegulatorMode.ToString(), LogCategory.Information);

                m_abU[0] = (byte)(m_clThermostatConfiguration.bOutputMinCh1 * 255.0 / 100.0);
                m_abU[1] = bMinOutput;
                m_aflU[0] = 0;
                m_aflU[1] = 0;
                m_aflE[0] = 0;
                m_aflE[1] = 0;
            }

            // The set point status object is written only on change and not while off;
            // m_flLastSetPoint is left unchanged while off, so the value is sent once the
            // regulator becomes active again.
            if (m_flLastSetPoint != flSetPoint)
            {
                if (m_enRegulatorMode != RegulatorMode.Off)
                {
                    m_clLogFile.WriteLine("Set Point Mode: " + m_enSetPointMode.ToString(), LogCategory.Information);
                    m_clLogFile.WriteLine("Set Point: " + flSetPoint.ToString("F1"), LogCategory.Information);
                    m_flLastSetPoint = flSetPoint;
                    byte[] abObjValue = TypeConversion.abDoubleToByteArrayEIS5(flSetPoint);
                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bSetPointStatus, abObjValue);
                }
            }

            m_enRegulatorModeLast = m_enRegulatorMode;

            if (m_enRegulatorMode != RegulatorMode.Off)
            {
                if (boValveOrComprOn)
                {
                    // The PI law runs only while there is a positive error or remaining output.
                    // Once the output is 0 and the room is at or past the set point, the law stays
                    // idle without updating its history.
                    if ((m_aflE[0] > 0) || (m_abU[bValveOrComprCh] > 0))
                    {
                        // Errors beyond the proportional band are fed in as the band itself.
                        if (m_aflE[0] > flMax)
                        {
                            m_aflE[0] = flMax;
                        }

                        #region PIControl
                        // Example with b0 ≈ 127.57 and b1 ≈ -127.43: previous u 50, previous e 0.4
                        // and e 0.5 give 50 + 63.79 − 50.97 ≈ 62.8.
                        m_aflU[0] = (-m_clPiCoefficients.a1 * m_aflU[1]) +
                                     (m_clPiCoefficients.b0 * m_aflE[0]) +
                                     (m_clPiCoefficients.b1 * m_aflE[1]);

                        if (m_aflU[0] > m_clPiCoefficients.flFactor)
                        {
                            m_aflU[0] = m_clPiCoefficients.flFactor;
                        }
                        else if (m_aflU[0] < 0)
                        {
                            m_aflU[0] = 0;
                        }

                        // The output, capped between 0 and flFactor, is shifted up by the minimum
                        // output. With min 20 % (51) and factor 204, u from 0 to 204 maps to
                        // 51..255; the fraction is truncated by the byte cast.
                        m_abU[bValveOrComprCh] = (byte)(m_aflU[0] + bMinOutput);

                        m_aflE[1] = m_aflE[0];
                        m_aflU[1] = m_aflU[0];
                        #endregion PIControl

                        m_clLogFile.WriteLine("PI Control value Channel " + bValveOrComprCh.ToString() + ": " + m_abU[bValveOrComprCh].ToString(), LogCategory.Information);

                    }
                }
                else //Hysteresis
                {
                    // Two-point law with a band of ±hysteresis around the set point; inside the
                    // band the last output is kept. Example: hysteresis 0.5 and heating set point
                    // 21 switch on at 20.4 (error 0.6) and off at 21.5 (error −0.5).
                    if (m_aflE[0] >= m_clHysteresis.flHysteresis)
                    {
                        m_abU[bValveOrComprCh] = (byte)m_clHysteresis.sdwOn;
                    }
                    else if (m_aflE[0] <= -m_clHysteresis.flHysteresis)
                    {
                        m_abU[bValveOrComprCh] = (byte)m_clHysteresis.sdwOff;
                    }

                }

                if (m_abU[bValveOrComprCh] <= bMinOutput)
                {
                    // An output at or below the minimum clears the previous error, so the next PI
                    // step starts without a stale e[k-1] term.
                    m_aflE[1] = 0;
                }

                // if extended step is controlled by the delta temperature
                if ((m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatTwoStage) ||
                    (m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.CoolTwoStage))
                {
                    // The extended stage compares the unclamped error with the level gap ± its own
                    // hysteresis. Example: gap 1 and hysteresis 5 (tenths) switch on at an error
                    // of 1.5 or more and off at 0.5 or less, holding in between. The lock forces
                    // the stage off.
                    if (!m_boExtendedLock)
                    {
                        if (flError >= (m_clThermostatConfiguration.bLevelGap + (m_clThermostatConfiguration.bHysteresisCh2 / 10.0f)))
                        {
                            m_abU[2] = (byte)m_clExtended.sdwOn; //extended step on
                        }
                        else if (flError <= (m_clThermostatConfiguration.bLevelGap - (m_clThermostatConfiguration.bHysteresisCh2 / 10.0f)))
                        {
                            m_abU[2] = (byte)m_clExtended.sdwOff; //extended step off (if hysteresis is 0)
                        }
                    }
                    else
                    {
                        m_abU[2] = (byte)(m_clExtended.sdwOff);
                    }
                }
            }
        }

        /// <summary>
        /// Encodes the set point mode as one byte: comfort and comfort extension 1, stand-by 2,
        /// night 3, building protection 4, and Off or any other mode 0.
        /// </summary>
        private byte[] abStateToDpt20_102(Configuration.SetPointMode enSetPointMode)
        {
            byte[] abValue = new byte[1] { 0 };

            switch (enSetPointMode)
            {
                case Configuration.SetPointMode.BuildingProtection:
                    abValue[0] = 4;
                    break;
                case Configuration.SetPointMode.Comfort:
                    abValue[0] = 1;
                    break;
                case Configuration.SetPointMode.ComfortExtension:
                    abValue[0] = 1;
                    break;
                case Configuration.SetPointMode.Night:
                    abValue[0] = 3;
                    break;
                case Configuration.SetPointMode.StandBy:
                    abValue[0] = 2;
                    break;
            }

            return abValue;
        }

        /// <summary>
        /// Inverse mapping of the first byte: any value other than 1–4 gives Off, so
        /// ComfortExtension cannot be received this way. An empty array throws.
        /// </summary>
        private Configuration.SetPointMode enDpt20_102ToState(byte[] abValue)
        {
            Configuration.SetPointMode enReturn = Configuration.SetPointMode.Off;

            switch (abValue[0])
            {
                case 1:
                    enReturn = Configuration.SetPointMode.Comfort;
                    break;
                case 2:
                    enReturn = Configuration.SetPointMode.StandBy;
                    break;
                case 3:
                    enReturn = Configuration.SetPointMode.Night;
                    break;
                case 4:
                    enReturn = Configuration.SetPointMode.BuildingProtection;
                    break;
            }

            return enReturn;
        }

        /// <summary>
        /// Rebuilds the mode from the four single-bit objects: the changed object's value comes
        /// from the update, and the other three are read back from the BCU. Priority runs object 3
        /// (Off), then 2 (protection), 0 (comfort) and 1 (night); with none set the mode is
        /// stand-by. Only a value of exactly 1 counts as set.
        /// </summary>
        private Configuration.SetPointMode enSingleBitObjectsToState(byte bFirstObjectNr, byte bObjectNr, byte[] abObjectValue)
        {
            byte[] abStatus = new byte[4];
            for (byte bI = 0; bI < 4; bI++)
            {
                if (bObjectNr - (byte)m_clThermostatConfiguration.wObjectReferenceExternal != bI)
                {
                    byte[] abValue = m_clBcuInterface.abGetObjectValue((byte)(bFirstObjectNr + bI));
                    abStatus[bI] = abValue[0];
                }
                else
                {
                    abStatus[bI] = abObjectValue[0];
                }
            }

            if (abStatus[3] == 1)
            {
                return Configuration.SetPointMode.Off;
            }
            else if (abStatus[2] == 1)
            {
                return Configuration.SetPointMode.BuildingProtection;
            }
            else if (abStatus[0] == 1)
            {
                return Configuration.SetPointMode.Comfort;
            }
            else if (abStatus[1] == 1)
            {
                return Configuration.SetPointMode.Night;
            }
            else
            {
                return Configuration.SetPointMode.StandBy;
            }
        }

        /// <summary>
        /// Writes one line every 6 cycles: temperature, current offset, minutes since the offset
        /// transition began and display brightness, separated by ';'.
        /// </summary>
        private void LogRoomTemperature()
        {
            if (dwLogDivider > 0)
            {
                dwLogDivider--;
            }

            if (dwLogDivider == 0)
            {
                dwLogDivider = cdwLogDivider;

                uint dwBrightness = DeviceSettings.DisplayBrightness.GetBrightness();
                float flMinutes = m_dwTime / 60.0f;
                string strLogLine = ";" + m_flRoomTemperature.ToString("F1") + ";" + m_flCurrentOffset.ToString("F1") + ";" + flMinutes.ToString("F1") + ";" + dwBrightness.ToString();
                m_clRoomTemperatureLog.WriteLine(strLogLine, LogCategory.Information);
            }
        }

        /// <summary>
        /// For the internal sensor, accepts readings above -19.5 and otherwise keeps the previous
        /// temperature, subtracts the brightness offset when correction is on, then adds or
        /// subtracts the configured offset. For an external sensor, uses the last value received
        /// from the bus. The internal temperature is then sent on a change beyond the threshold or
        /// cyclically.
        /// </summary>
        private void CalculateTemperature()
        {
            if (!m_clThermostatConfiguration.boExternalTempSensor)
            {
                float flTemp;
                
                flTemp = m_clExternalTemperatureSensor.GetTemparature();

                if (flTemp > (-19.5))
                {
                    m_flRoomTemperature = flTemp;
                }

                m_clLogFile.WriteLine("Measured External Temperature: " + m_flRoomTemperature.ToString(), LogCategory.Information);
                
                if ((m_boCorrectTemperature) && (flTemp > (-19.5)))
                {
                    CorrectTemperature();
                }

                if (m_clThermostatConfiguration.enOffsetSign == Configuration.OffsetSign.IncreaseValue)
                {
                    // The configured offset is in tenths of a degree, e.g. 5 → 0.5.
                    m_flRoomTemperature += m_clThermostatConfiguration.bTempOffset / 10.0f;
                }
                else
                {
                    m_flRoomTemperature -= m_clThermostatConfiguration.bTempOffset / 10.0f;
                }
            }
            else
            {
                m_flRoomTemperature = m_flRoomTemperatureExternal;
            }

            m_clLogFile.WriteLine("Room Temperature: " + m_flRoomTemperature.ToString("F1"), LogCategory.Information);

            if (RoomTemperatureReport != null)
            {
                RoomTemperatureReport(m_flRoomTemperature);
            }

            if (!m_clThermostatConfiguration.boExternalTempSensor)
            {
                // Change-driven send when the temperature has moved by at least the configured
                // step in tenths (e.g. 5 → 0.5 degrees) since the last send. This also restarts
                // the cyclic counter, so the next cyclic send follows a full period later.
                if ((m_clThermostatConfiguration.enDeltaTempAutoSend != Configuration.DeltaTempAutoSend.Inactive) &&
                    (Math.Abs(m_flRoomTemperature - m_flLastSentTemperature) >= ((int)m_clThermostatConfiguration.enDeltaTempAutoSend / 10.0)))
                {
                    byte[] abObjValue = TypeConversion.abDoubleToByteArrayEIS5(m_flRoomTemperature);
                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bRoomTemperature, abObjValue);
                    m_flLastSentTemperature = m_flRoomTemperature;
                    if (m_clThermostatConfiguration.enTempCycleTime != Configuration.OutputCycleTime.Inactive)
                    {
                        m_dwTempOutputTimer = (uint)((int)m_clThermostatConfiguration.enTempCycleTime * 6);
                    }
                }
                else if ((m_clThermostatConfiguration.enTempCycleTime != Configuration.OutputCycleTime.Inactive) &&
                      (m_dwTempOutputTimer == 0))
                {
                    // Cyclic send, used when no change-driven send happened and the counter has
                    // run out.
                    byte[] abObjValue = TypeConversion.abDoubleToByteArrayEIS5(m_flRoomTemperature);
                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bRoomTemperature, abObjValue);
                    m_flLastSentTemperature = m_flRoomTemperature;
                    m_dwTempOutputTimer = (uint)((int)m_clThermostatConfiguration.enTempCycleTime * 6);
                }
            }
        }

        /// <summary>
        /// On a brightness change, the target offset becomes base + factor × brightness / 100 +
        /// extra (just base at brightness 0), and a new transition starts from the current offset.
        /// Each cycle, the offset follows target − (target − start) × e^(−t/τ) and is subtracted
        /// from the temperature. Example: factor 4.4, base 7.8 and brightness 50 give a target of
        /// 10.0; after 1500 s, 63 % of the way is covered.
        /// </summary>
        private void CorrectTemperature()
        {
            byte bCurrentBrightness = (byte)DeviceSettings.DisplayBrightness.GetBrightness();
            
            if (bCurrentBrightness != m_bBrightnessLastCycle)
            {
                if (bCurrentBrightness == 0)
                {
                    m_flSteadyStateOffset = m_flBaseOffset;
                }
                else
                {
                    float flBrightness = bCurrentBrightness / 100.0f;
                    m_flSteadyStateOffset = (m_flFactor * flBrightness) + m_flAdditionalOffset + m_flBaseOffset;
                }

                m_boOffsetCalculationRunning = true;
                m_flStartOffset = m_flCurrentOffset;
                m_dwTime = 0;
                m_clLogFile.WriteLine("New Steady State Offset: " + m_flSteadyStateOffset.ToString("F1"), LogCategory.Information);
            }

            m_bBrightnessLastCycle = bCurrentBrightness;

            if (m_boOffsetCalculationRunning)
            {
                float flE;
                double dbE;

                dbE = Math.Exp(-(double)m_dwTime / (double)m_dwTau);
                flE = (float)dbE;

                m_flCurrentOffset = m_flSteadyStateOffset - ((m_flSteadyStateOffset - m_flStartOffset) * flE);

                // After 5τ (7500 s with τ = 1500), the remaining gap is below 1 %, so the offset
                // snaps to the target and updates stop until the brightness changes.
                if (m_dwTime >= (5 * m_dwTau))
                {
                    m_clLogFile.WriteLine("Offset after 5 tau: " + m_flCurrentOffset.ToString("F1"), LogCategory.Information);
                    m_flCurrentOffset = m_flSteadyStateOffset;
                    m_boOffsetCalculationRunning = false;
                }

                float flMinutes = m_dwTime / 60.0f;

                m_clLogFile.WriteLine("Current Offset: " + m_flCurrentOffset.ToString("F1") + " t: " + flMinutes.ToString("F1") + "min", LogCategory.Information);
                // t advances by one cycle, 10 s.
                m_dwTime += m_csdwCycleTime / 1000;
            }

            m_flRoomTemperature -= m_flCurrentOffset;
        }

        /// <summary>
        /// Clears the offset log and writes the current offset for the constructor to restore at
        /// the next start. As a finalizer, it runs only when the garbage collector finalizes the
        /// object.
        /// </summary>
        ~Thermostat()
        {
            if (m_clCurrentOffsetLog != null)
            {
                m_clCurrentOffsetLog.Clear();

                string strLine = ";" + m_flCurrentOffset.ToString("F1");

                m_clCurrentOffsetLog.WriteLine(strLine, LogCategory.Information);
            }
        }
        #endregion private functions

        public delegate void ExceptionDelegate(Exception clException);
        public delegate void TemperatureValueDelegate(float flTemperature);
        public delegate void SetPointsDelegate(NominalTemperatures clNominalTemperatures);
        public delegate void SetPointModeDelegate(Configuration.SetPointMode enSetPointMode);
        public delegate void ThermostatModeDelegate(RegulatorMode enRegulatorMode);

        /// <summary>
        /// Byte-backed regulator states. Off is 0, the default value, so the fields holding the
        /// previous and reported modes start as Off.
        /// </summary>
        public enum RegulatorMode : byte
        {
            Off = 0,
            Heat = 1,
            Cool = 2
        }
    }
}
