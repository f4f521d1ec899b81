using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using ConversionCollection;
using ExternalGetTemparatureValue;
using Configuration;
using BcuInterfacing;
using FileHandling.Logging;
using DeviceSettings;

namespace TemperatureControl
{

    /// <summary>
    /// class that contains all variables for the thermostat
    /// </summary>
    internal class Thermostat
    {
        #region Constants
        /// <summary>
        /// cycle time in ms
        /// </summary>
        private const Int32 m_csdwCycleTime = 10000;

        /// <summary>
        /// time division (minutes divider) for logging temperature
        /// </summary>
        private const UInt32 cdwLogDivider = 6;
        #endregion

        #region Types
        /// <summary>
        /// Defines all variables for the internal state of the regulator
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

        /// <summary>
        /// offsets for all relevant object numbers
        /// </summary>
        private class ObjectNumbers
        {
            public Byte bOutputChannel0;
            public Byte bOutputChannel1;
            public Byte bSetPointStatus;
            public Byte bRoomTemperature;
            public Byte bStatus;
        }

        /// <summary>
        /// switching hysteresis calculation for two (or three) position control
        /// </summary>
        private class SwitchingHysteresis
        {
            public Single flHysteresis;
            public Int32 sdwOn;
            public Int32 sdwOff;
        }

        /// <summary>
        /// PI control coefficients.
        /// </summary>
        private class PiCoefficients
        {
            public Single flFactor;
            public Int32 a1;
            public Single b0;
            public Single b1;
        }

        /// <summary>
        /// Action that is performed for a specific object range with a specific object offset
        /// </summary>
        private delegate void ThermostatObjectUpdate(Byte bFirstObjOffset, Byte bObjOffset, Byte[] abObjValue);

        /// <summary>
        /// delegate that is called if an exception occurs
        /// </summary>
        /// <param name="clException">occured exception</param>
        public delegate void ExceptionDelegate(Exception clException);

        /// <summary>
        /// data for object update event
        /// </summary>
        private class ThermostatObjectBlock
        {
            /// <summary>
            /// member for the thermostat object update delegate (or event handler)
            /// </summary>
            public ThermostatObjectUpdate clThermostatObjectUpdate;
            /// <summary>
            /// Object id of first object of this block. All other object ids are created by adding an offset to this object id
            /// </summary>
            public Byte bFirstObject;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="clThermostatObjectUpdateLocal">Update delegate</param>
            /// <param name="bFirsObjectLocal">Offset id of the first object</param>
            public ThermostatObjectBlock(ThermostatObjectUpdate clThermostatObjectUpdateLocal, Byte bFirsObjectLocal)
            {
                clThermostatObjectUpdate = new ThermostatObjectUpdate(clThermostatObjectUpdateLocal);
                bFirstObject = bFirsObjectLocal;
            }
        }
        #endregion

        #region Member
        /// <summary>
        /// list for object update events
        /// </summary>
        private Dictionary<byte, ThermostatObjectBlock> m_clThermostatObjectUpdateHandlersByObjNr;
        /// <summary>
        /// Used if an exception occures within the thermostat loop.
        /// </summary>
        public event ExceptionDelegate ExceptionOccured;
        /// <summary>
        /// thermostat data (nominal values, control object numbers, etc.) from application configuration
        /// </summary>
        private Configuration.Thermostat m_clThermostatConfiguration;
        /// <summary>
        /// Interface to communicate with the BCU.
        /// </summary>
        private BcuInterfacing.BcuInterface m_clBcuInterface;
        /// <summary>
        /// parameters from ThermostatSettings.xml file
        /// </summary>
        private Dictionary<string, string> m_clThermostatSettings;
        /// <summary>
        /// contains the object numbers for all objects used in the thermostat modul
        /// </summary>
        private ObjectNumbers m_clObjNr;

        /// <summary>
        /// regulator mode for external use.
        /// </summary>
        public enum RegulatorMode : byte
        {
            Off = 0,
            Heat = 1,
            Cool = 2
        };

        /// <summary>
        /// regulator mode
        /// </summary>
        private volatile RegulatorMode m_enRegulatorMode;
        /// <summary>
        /// Set Point Mode (without Base Set Point, the informtion about the used nominal values)
        /// Default: Comfort
        /// </summary>
        private volatile Configuration.SetPointMode m_enSetPointMode = Configuration.SetPointMode.Comfort;
        /// <summary>
        /// Setpoint Object for lock variable
        /// </summary>
        private object m_clNominalTemperatureLock = new object();

        //---------------------
        //state
        //---------------------
        /// <summary>
        /// NominalTemperatures for heating (received from ETS or internaly calculated)
        /// </summary>
        private NominalTemperatures m_clNominalHeat;
        /// <summary>
        /// NominalTemperatures for cooling (received from ETS or internaly calculated)
        /// </summary>
        private NominalTemperatures m_clNominalCool;
        /// <summary>
        /// indicates if on object (Cool/Heat) is OFF(=false) or ON(=true)
        /// </summary>
        private Boolean m_boCool = false;
        /// <summary>
        /// indicates if two stage extended step is on or not locked by an object so the extended step can switch on
        /// </summary>
        private Boolean m_boExtendedLock = false;
        /// <summary>
        /// base set point temperature (depending on Heat/Cool mode and startup delays)
        /// </summary>
        private Single m_flNominalBase = 0;
        /// <summary>
        /// last output values (array offset is regulator channel number)
        /// </summary>
        private byte[] m_abLastOutput = new byte[] { 0xFF, 0x00 };
        /// <summary>
        /// Minimum telegram distance last output value (calculated from configuration parameter value automatic cycle time * 2 +1) (array offset is regulator channel number)
        /// </summary>
        private byte[] m_abDeltaOutput;
        /// <summary>
        /// last error values PI control algorithm (array offset is regulator channel number)
        /// </summary>
        private Single[] m_aflE = new Single[2];
        /// <summary>
        /// last output values PI control algorithm (array offset is regulator channel number)
        /// </summary>
        private Single[] m_aflU = new Single[2];
        /// <summary>
        /// calculated PI control values (array offset is regulator channel number)
        /// </summary>
        private Byte[] m_abU = new Byte[3];
        /// <summary>
        /// last protection activation occurd (night frost, heat protection)
        /// </summary>
        private DateTime m_clLastValveMove = new DateTime();
        //------------------
        //control output telegram
        //--------------------
        /// <summary>
        /// regulator output values for sending (array offset is regulator channel number)
        /// </summary>
        private byte[] m_abObjectOutput = new byte[2];
        /// <summary>
        /// last PWM control values (array offset is regulator channel number)
        /// </summary>
        private byte[] m_abLastPwmOutput = new byte[2];
        /// <summary>
        /// off time of the current PWM cycle
        /// </summary>
        private UInt32 m_dwOffTime;
        /// <summary>
        /// last set point sent to the BCU
        /// </summary>
        private Single m_flLastSetPoint;

        #region Switch parameters
        private SwitchingHysteresis m_clExtended;
        private SwitchingHysteresis m_clHysteresisHeat;
        private SwitchingHysteresis m_clHysteresisCool;
        private SwitchingHysteresis m_clHysteresis;
        #endregion

        #region PI Coefficients
        private PiCoefficients m_clPiCoeffHeat;
        private PiCoefficients m_clPiCoeffCool;
        private PiCoefficients m_clPiCoefficients;
        #endregion

        //------------------
        //output timer
        //------------------
        /// <summary>
        /// last state that was sent to BCU
        /// </summary>
        private Byte m_bLastState;
        /// <summary>
        /// PWM cycle timer, minutes => 1/60 => cycle counter (only channel 0)
        /// </summary>
        private UInt32 m_dwPwmCycleTimer;
        /// <summary>
        /// output (PWM) cycle timer, minutes => 1/60 => cycle counter (only channel 0)
        /// </summary>
        private UInt32 m_dwOutputCycleTimer;
        /// <summary>
        /// temperature output timer
        /// </summary>
        private UInt32 m_dwTempOutputTimer;
        /// <summary>
        /// minimum distance timer for output
        /// </summary>
        private UInt32 m_dwOutputFilterTimer;
        /// <summary>
        /// valve protection activation timer
        /// </summary>
        private Int32 m_sdwValveProtectionTimer;
        /// <summary>
        /// Comfort Extension timer
        /// </summary>
        private Int32 m_sdwComfortExtensionTimer;
        /// <summary>
        /// cycle counter for logging the room temperature
        /// </summary>
        private UInt32 dwLogDivider = 6;
        #region Log File
        /// <summary>
        /// log file
        /// </summary>
        private FileLoggerTxt m_clLogFile;
        private FileLoggerTxt m_clRoomTemperatureLog;
        private FileLoggerTxt m_clCurrentOffsetLog;
        #endregion
        /// <summary>
        /// instance of SGT260 external temperature sensor
        /// </summary>
        private ExternalTemparatureSensor m_clExternalTemperatureSensor;
        /// <summary>
        /// cycle timer to read the temperature and regulate the temperature
        /// </summary>
        private System.Threading.Timer m_clCycleTimer;
        /// <summary>
        /// local room temperature
        /// </summary>
        private Single m_flRoomTemperature = 0;
        /// <summary>
        /// local received external room temperature (if available)
        /// </summary>
        private Single m_flRoomTemperatureExternal = 0;
        /// <summary>
        /// last sent room temperature value to BCU
        /// </summary>
        private Single m_flLastSentTemperature = 0;
        /// <summary>
        /// Log Temperature
        /// </summary>
        private Boolean m_boLogRoomTemperature = false;
        #region Temperature Offset
        /// <summary>
        /// If true the temperature that was measured by the sensor is corrected by a temperature offset
        /// </summary>
        private Boolean m_boCorrectTemperature = true;
        /// <summary>
        /// factor for the display brightness in the steady state calculation
        /// </summary>
        private Single m_flFactor = 5;
        /// <summary>
        /// base offset for steady state calculation
        /// </summary>
        private Single m_flAdditionalOffset = 1.3f;
        /// <summary>
        /// base offset for steady state calculation
        /// </summary>
        private Single m_flBaseOffset = 7.8f;
        /// <summary>
        /// Steady state offset for the current brightness level
        /// </summary>
        private Single m_flSteadyStateOffset = 0;
        /// <summary>
        /// Time constant for the exponential function in the offset calculation
        /// </summary>
        private UInt32 m_dwTau = 1500; // tau = 1500s
        /// <summary>
        /// Current offset
        /// </summary>
        private Single m_flCurrentOffset = 0;
        /// <summary>
        /// Brightness level in the last control cycle
        /// </summary>
        private byte m_bBrightnessLastCycle = 0;
        /// <summary>
        /// Time of the previous timeslice
        /// </summary>
        private UInt32 m_dwTime = 0;
        /// <summary>
        /// if true the offset was calulated completly for a new brightness level
        /// </summary>
        private bool m_boOffsetCalculationRunning = true;
        /// <summary>
        /// Start offset for offset calculation
        /// </summary>
        private Single m_flStartOffset = 0;
        #endregion

        /// <summary>
        /// method delegate that is called on a regulator mode change
        /// </summary>
        /// <param name="enRegulatorMode">new regulator mode</param>
        public delegate void ThermostatModeDelegate(RegulatorMode enRegulatorMode);
        /// <summary>
        /// regulator mode change event handler
        /// </summary>
        public event ThermostatModeDelegate RegulatorStateChanged;
        /// <summary>
        /// indicated if the last received regulator mode setting was send to the BCU (regulator mode is preferred over the set point mode)
        /// message is send in the case every time a new set point mode was set so it should be send once during regulator mode
        /// operation (comfort to standy!)
        /// </summary>
        private RegulatorMode m_enRegulatorModeLast;
        /// <summary>
        /// inidicates if the last regulator was reported
        /// if standby is displayed on the regulator and the mode is switched to cool (thermal actuator will do nothing, because already closed)
        /// so its wrong to report that the thermal actuator is closed but in the regulator the standby set point is displayed and not the cooling setpoint
        /// </summary>
        private RegulatorMode m_enRegulatorStateReported;

        /// <summary>
        /// method delegate that is called on a set point mode change
        /// </summary>
        /// <param name="enSetPointMode">new set poing mode</param>
        public delegate void SetPointModeDelegate(Configuration.SetPointMode enSetPointMode);
        /// <summary>
        /// set point mode event handler
        /// </summary>
        public event SetPointModeDelegate SetPointModeChange;

        #region Human Interaction Process Functions
        /// <summary>
        /// delegate that is called when the room temperature is changed
        /// </summary>
        /// <param name="flTemperature">new temperature</param>
        public delegate void TemperatureValueDelegate(Single flTemperature);
        /// <summary>
        /// room temperature change event handler
        /// </summary>
        public event TemperatureValueDelegate RoomTemperatureReport;

        /// <summary>
        /// delegate that is called when the nominal base is changed
        /// </summary>
        /// <param name="clNominalTemperatures">new nominal temperatures</param>
        public delegate void SetPointsDelegate(NominalTemperatures clNominalTemperatures);
        /// <summary>
        /// base set point change event handler
        /// </summary>
        public event SetPointsDelegate BaseSetPointChanged;
        #endregion
        #endregion

        /// <summary>
        /// Thermostat constructor.
        /// </summary>
        /// <param name="clConfiguration">Application configuration</param>
        /// <param name="clBcuInterface">Interface to communicate with the BCU</param>
        /// <param name="strThermostatDirectory">Directory for thermostat specific configuration files and log files</param>
        /// <param name="enLogLevel">Log level</param>
        public Thermostat(Config clConfiguration, BcuInterface clBcuInterface, 
              String strThermostatDirectory, LogLevel enLogLevel)
        {
            //---------------------------------
            // get thermostat specific configuration parameters from application settings
            //---------------------------------
            m_clThermostatConfiguration = clGetThermostatConfiguration(clConfiguration);

            if (m_clThermostatConfiguration != null)
            {
                m_clBcuInterface = clBcuInterface;

                //--------------------------------------
                // get stored settings from thermostat settings file
                //--------------------------------------
                String strPath = Path.Combine(strThermostatDirectory, "ThermostatSettings.xml");
                if (File.Exists(strPath) == true)
                {
                    m_clThermostatSettings = ThermostatSettings.clRead(strPath);
                    if (m_clThermostatSettings != null) SetThermostatParameters();
                }

                m_clExternalTemperatureSensor = new ExternalTemparatureSensor();

                //------------------------------------------
                // Logfile initialisation
                //-------------------------------------------
                string strLogPath = Path.Combine(strThermostatDirectory, "LogFile.txt");
                m_clLogFile = new FileLoggerTxt(strLogPath, enLogLevel);
                strLogPath = Path.Combine(strThermostatDirectory, "RoomTemperature.txt");
                m_clRoomTemperatureLog = new FileLoggerTxt(strLogPath, LogLevel.DataTelegrams);
                strLogPath = Path.Combine(strThermostatDirectory, "Offset.txt");
                m_clCurrentOffsetLog = new FileLoggerTxt(strLogPath, LogLevel.DataTelegrams);

                InitRegulator();

                //------------------------------------------
                // init event handling blocks for object reception
                //------------------------------------------
                m_clObjNr = new ObjectNumbers();
                Byte bFirstObjectOffset = (byte)m_clThermostatConfiguration.wObjectReferenceExternal;
                Byte objectOffset = 0;
                m_clThermostatObjectUpdateHandlersByObjNr = new Dictionary<byte, ThermostatObjectBlock>();
              
                //------
                // set point mode
                //------
                ThermostatObjectBlock clObjBlock = new ThermostatObjectBlock(this.SetPointModeChanged, 0);
                m_clThermostatObjectUpdateHandlersByObjNr.Add(0, clObjBlock);
           
                objectOffset = 1;

                if (m_clThermostatConfiguration.enThermostatInputObjects == ThermostatInputObjects.SingleObjects)
                {
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(1, clObjBlock);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(2, clObjBlock);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(3, clObjBlock);
                    objectOffset = 4;
                }

                if ((m_clThermostatConfiguration.enHeatCool == HeatCool.Heat) ||
                    (m_clThermostatConfiguration.enHeatCool == HeatCool.Cool) ||
                        ((m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool) &&
                        (m_clThermostatConfiguration.enHeatCoolMapping == HeatCoolMapping.Together)))
                {
                    m_clObjNr.bOutputChannel0 = (Byte)(bFirstObjectOffset + objectOffset);
                    objectOffset++;
                }
                else
                {
                    m_clObjNr.bOutputChannel0 = (Byte)(bFirstObjectOffset + objectOffset);
                    objectOffset++;
                    m_clObjNr.bOutputChannel1 = (Byte)(bFirstObjectOffset + objectOffset);
                    objectOffset++;
                }

                //------
                // setpoint value
                //-------
                clObjBlock = new ThermostatObjectBlock(this.SetPointChanged, objectOffset);
                m_clThermostatObjectUpdateHandlersByObjNr.Add(objectOffset, clObjBlock);
                objectOffset++;
                m_clObjNr.bSetPointStatus = (Byte)(bFirstObjectOffset + objectOffset);
                objectOffset++;


                //----------
                // current room temperature (if received)
                //--------
                if (m_clThermostatConfiguration.boExternalTempSensor == true)
                {
                    clObjBlock = new ThermostatObjectBlock(this.RoomTemperatureChanged, objectOffset);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(objectOffset, clObjBlock);
                }
                else
                {
                    m_clObjNr.bRoomTemperature = (Byte)(bFirstObjectOffset + objectOffset);
                }
                objectOffset++;

                //--------
                // Heat Cool switching object
                //----------
                if ((m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool) &&
                   (m_clThermostatConfiguration.enSwitchHeatCool == SwitchHeatCool.WithObject))
                {
                    clObjBlock = new ThermostatObjectBlock(this.HeatCoolSettingChanged, objectOffset);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(objectOffset, clObjBlock);
                    objectOffset++;
                }

                //------
                //lock two stage extended step
                //------
                if ((m_clThermostatConfiguration.enHeatCool == HeatCool.HeatTwoStage) ||
                    (m_clThermostatConfiguration.enHeatCool == HeatCool.CoolTwoStage))
                {
                    clObjBlock = new ThermostatObjectBlock(this.LockExtendedStepChanged, objectOffset);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(objectOffset, clObjBlock);
                    objectOffset++;
                }

                //------
                //status object
                //----
                if (m_clThermostatConfiguration.enThermostatInputObjects == ThermostatInputObjects.SingleObjects)
                {
                    m_clObjNr.bStatus = (Byte)(bFirstObjectOffset + objectOffset);
                    objectOffset++;
                }
                else
                {
                    m_clObjNr.bStatus = bFirstObjectOffset;
                }

                
                //fan
                if (m_clThermostatConfiguration.boFanActive == true)
                {
                    //fan steps
                    clObjBlock = new ThermostatObjectBlock(this.FanSpeedChanged, objectOffset);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(objectOffset, clObjBlock);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add((Byte)(objectOffset + 1), clObjBlock);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add((Byte)(objectOffset + 2), clObjBlock);
                    objectOffset += 4;
                    //fan automatic
                    clObjBlock = new ThermostatObjectBlock(this.FanAutomaticChanged, objectOffset);
                    m_clThermostatObjectUpdateHandlersByObjNr.Add(objectOffset, clObjBlock);
                }

                //---------------------------------------------------
                // message reception from BCU, event handling
                //---------------------------------------------------
                m_clBcuInterface.OnObjectUpdated += new BcuInterface.ObjectUpdatedEventHandler(this.m_clBcuInterface_OnObjectUpdated);

                //---------------------------------------------
                // calculate the offset for the current setting
                //-------------------------------------------
                try
                {
                    // At this point strLogPath still holds the Offset.txt path from the last
                    // assignment above. This is the file the finalizer writes, so the offset saved
                    // at shutdown is read back here.
                    if (File.Exists(strLogPath) == true)
                    {
                        StreamReader clReader = new StreamReader(strLogPath, System.Text.Encoding.UTF8);
                        String strText;
                        using (clReader)
                        {
                            strText = clReader.ReadLine();
                        }
                        String strDateTime = strText.Substring(0, 19);
                        Int32 sdwSplitChar = strText.IndexOf(';');
                        // The first line is expected to start with a 19-character date/time stamp,
                        // with the offset after the first ';'. Any parse failure is caught below,
                        // which leaves m_flCurrentOffset at 0.
                        String strOffset = strText.Substring(sdwSplitChar + 1, strText.Length - (sdwSplitChar + 1));
                        DateTime clLastWriteTime = DateTime.Parse(strDateTime);
                        Single flOffset = Single.Parse(strOffset);

                        DateTime clTime = DateTime.Now;
                        // set the measurement circuit off phase to the last measured one
                        // until the sensor is supplied again with power the duration
                        // elapsed since power off is unknown
                        clTime = clTime.AddMinutes(-2);
                        TimeSpan clTimeDifference = clTime - clLastWriteTime;

                        // The cast runs before the sign check. A negative span only has its Ticks
                        // tested, and in that case the stored offset is used unchanged.
                        UInt32 dwDifferenceTime = (UInt32)clTimeDifference.TotalSeconds;
                        //measurement time diference too large
                        if (clTimeDifference.Ticks < 0)
                        {
                            m_flCurrentOffset = flOffset;
                        }
                        else if (clTimeDifference.TotalHours < 1)
                        {
                            // The saved offset is decayed with the same time constant used by
                            // CorrectTemperature. Example: offset 3.0 K after 600 s gives
                            // exp(-600/1500) = 0.67, so the offset becomes 2.0 K. A gap of one
                            // hour or more falls through to the estimate from the set point
                            // instead.
                            Double flExp = Math.Exp(-(double)dwDifferenceTime / (double)m_dwTau);
                            Single flFactor = (Single)flExp;
                            m_flCurrentOffset = flOffset * flFactor;
                        }
                        else
                        {
                            // A stored offset older than an hour is treated as fully decayed, so
                            // it is estimated again from the current reading.
                            m_flCurrentOffset = flGetOffsetBySetPoint();
                        }
                    }
                    else
                    {
                        m_flCurrentOffset = flGetOffsetBySetPoint();

                    }
                }
                catch (Exception e)
                {
                    m_clLogFile.WriteLine("Reading temperature offset failed! " + e.Message, LogCategory.Errors);
                }

                //--------------------------
                // initialize all thermostat parameters with configuration parameters and thermostat settings from file
                //------------------------
                m_enSetPointMode = m_clThermostatConfiguration.enStartUpMode;
            }
        }

        /// <summary>
        /// is called in the constructor method
        /// </summary>
        /// <returns></returns>
        private float flGetOffsetBySetPoint()
        {
            Single flMeasuredTemperature;
            Single flOffset = 0f;
            // This uses the configured base set point, not m_flNominalBase, because it runs from
            // the constructor before any bus set point arrives.
            Single flBaseSetPoint = m_clThermostatConfiguration.bNominalBase;

            flMeasuredTemperature = m_clExternalTemperatureSensor.GetTemparature();
            //no time out 
            if (flMeasuredTemperature > -19.5f)
            {
                // The room is assumed to sit at the base set point, and any excess is attributed
                // to self-heating. Example: measured 24.0 with base 21 gives an offset of 3.0. A
                // reading below base is clamped to 0.
                flOffset = flMeasuredTemperature - flBaseSetPoint;
                if (flOffset < 0) flOffset = 0;
            }

            return flOffset;
        }

        /// <summary>
        /// Starts the thermostat
        /// </summary>
        public void Init()
        {
            if (m_clThermostatConfiguration != null)
            {
                // This is a one-shot timer with period Infinite. CycleTimer rearms it in its
                // finally block, so cycles never overlap. The effective period is 10 s plus the
                // processing time.
                m_clCycleTimer = new System.Threading.Timer(this.CycleTimer, null, m_csdwCycleTime, Timeout.Infinite);
            }
        }

        #region Human Interaction Process Functions
        /// <summary>
        /// gets the absolute set point temperatures in heat or cool mode
        /// </summary>
        /// <returns>absolute set point temperatures</returns>
        public NominalTemperatures clGetTemperatures(RegulatorMode enRegulatorMode)
        {
            if (enRegulatorMode == RegulatorMode.Heat)
            {
                return m_clNominalHeat;
            }
            if (enRegulatorMode == RegulatorMode.Cool)
            {
                return m_clNominalCool;
            }

            if ((m_clThermostatConfiguration.enHeatCool == HeatCool.Heat) ||
                (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool) ||
                (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatTwoStage))
            {
                return m_clNominalHeat;
            }
            else
            {
                return m_clNominalCool;
            }
        }

        /// <summary>
        /// returns the current regulator mode
        /// </summary>
        /// <returns>current regulator mode</returns>
        public RegulatorMode enGetRegulatorMode()
        {
            return m_enRegulatorMode;
        }

        /// <summary>
        /// sets an new set point mode
        /// </summary>
        /// <param name="enSetPointMode">new set point mode</param>
        public void SetSetPointMode(Configuration.SetPointMode enSetPointMode)
        {
            m_enSetPointMode = enSetPointMode;

            //start comfort extension
            if (enSetPointMode == Configuration.SetPointMode.ComfortExtension)
            {
                // The timer counts 10-second cycles, so minutes are multiplied by 6. Example: 60
                // min gives 360 cycles, which is 3600 s. Only the heat duration is used as the
                // source here.
                m_sdwComfortExtensionTimer = (Int32)((Single)m_clNominalHeat.flDurationComfortExtension * 6);
            }
            else
            {
                //round duration to 30 minute steps
                m_clNominalHeat.flDurationComfortExtension = (Single)((UInt32)((m_clNominalHeat.flDurationComfortExtension + 15) / 30) * 30);
                m_clNominalCool.flDurationComfortExtension = (Single)((UInt32)((m_clNominalCool.flDurationComfortExtension + 15) / 30) * 30);
            }

            // The event is raised on every call, even when the mode is unchanged.
            if (SetPointModeChange != null)
            {
                SetPointModeChange(enSetPointMode);
            }
        }

        /// <summary>
        /// sets a new temperature value
        /// </summary>
        /// <param name="enRegulatorMode">regulator mode</param>
        /// <param name="enSetPointMode">set point mode</param>
        /// <param name="flTemperature">new temperature</param>
        public void SetTemperature(RegulatorMode enRegulatorMode, Configuration.SetPointMode enSetPointMode, 
                                    Single flTemperature)
        {
            // The lock only covers the delta updates. SetNominalValues takes the same lock again
            // afterwards, so readers can briefly see new deltas alongside old absolute values.
            lock (m_clNominalTemperatureLock)
            {
                Single flBaseTemperature = m_clThermostatConfiguration.bNominalBase;

                //heat
                if (enRegulatorMode == RegulatorMode.Heat)
                {
                    Single flDelta;
                    switch (enSetPointMode)
                    {
                        case Configuration.SetPointMode.Comfort:
                            // User changes are stored as deltas from the configured base, never as
                            // absolutes. Heat and cool receive the same delta so that switching
                            // modes keeps the user's adjustment.
                            flDelta = flTemperature - flBaseTemperature;
                            m_clNominalHeat.flDeltaComfort = flDelta;
                            m_clNominalCool.flDeltaComfort = flDelta;
                            break;

                        case Configuration.SetPointMode.StandBy:
                            // Example: base 21, standby heat reduction 2, requested 18.5. The
                            // delta is 18.5 - 19 = -0.5.
                            flDelta = flTemperature - (flBaseTemperature - m_clThermostatConfiguration.bNominalStandByHeat);
                            m_clNominalHeat.flDeltaStandBy = flDelta;
                            m_clNominalCool.flDeltaStandBy = flDelta;
                            break;

                        case Configuration.SetPointMode.Night:
                            flDelta = flTemperature - (flBaseTemperature - m_clThermostatConfiguration.bNominalNightHeat);
                            m_clNominalHeat.flDeltaNight = flDelta;
                            m_clNominalCool.flDeltaNight = flDelta;
                            break;

                        case Configuration.SetPointMode.ComfortExtension:
                            // Here the value is a duration. SetNominalValues adds this delta back
                            // to bComfortExtension, so the resulting duration equals the value
                            // passed in.
                            m_clNominalCool.flDeltaComfortExtension = flTemperature - m_clThermostatConfiguration.bComfortExtension;
                            m_clNominalHeat.flDeltaComfortExtension = flTemperature - m_clThermostatConfiguration.bComfortExtension;
                            break;
                    }

                }//cool
                else
                {
                    // The cool set points lie above base by the dead zone only in HeatAndCool
                    // mode. The delta has to be taken against the same reference that
                    // SetNominalValues uses, or the stored value will shift.
                    Single flDeadZone = 0;

                    if (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool)
                    {
                        flDeadZone = m_clThermostatConfiguration.bDeadZoneHeatCool;
                    }

                    Single flDelta;
                    switch (enSetPointMode)
                    {
                        case Configuration.SetPointMode.Comfort:
                            flDelta = flTemperature - (flBaseTemperature + flDeadZone);
                            m_clNominalCool.flDeltaComfort = flDelta;
                            m_clNominalHeat.flDeltaComfort = flDelta;
                            break;

                        case Configuration.SetPointMode.StandBy:
                            flDelta = flTemperature - (flBaseTemperature + flDeadZone + m_clThermostatConfiguration.bNominalStandByCool);
                            m_clNominalCool.flDeltaStandBy = flDelta;
                            m_clNominalHeat.flDeltaStandBy = flDelta;
                            break;

                        case Configuration.SetPointMode.Night:
                            flDelta = flTemperature - (flBaseTemperature + flDeadZone + m_clThermostatConfiguration.bNominalNightCool);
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

            // Passing false keeps the deltas just written. Passing true would wipe them.
            SetNominalValues(false);
        }
        #endregion

        #region Event handling
        /// <summary>
        /// calls all thermostat object update delegates on reception of an object from the BCU if an object was registered
        /// </summary>
        /// <param name="bObjectNumber">object number of received message</param>
        /// <param name="abObjectValue">Object value of received message</param>
        private void m_clBcuInterface_OnObjectUpdated(byte bObjectNumber, byte[] abObjectValue)
        {
            try
            {
                // This is byte arithmetic, so numbers below the reference wrap around to large
                // offsets. Telegrams whose offset is not registered are silently ignored.
                byte bObjOffset = (byte)(bObjectNumber - (byte)m_clThermostatConfiguration.wObjectReferenceExternal);
                ThermostatObjectBlock clObjectBlock;

                if (m_clThermostatObjectUpdateHandlersByObjNr.TryGetValue(bObjOffset, out clObjectBlock))
                {
                    // Handlers receive offsets relative to the reference. They add the reference
                    // back when they need absolute object numbers.
                    clObjectBlock.clThermostatObjectUpdate(clObjectBlock.bFirstObject, bObjOffset, abObjectValue);
                }
            }
            catch (Exception e)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(e);
                }
            }
        }

        /// <summary>
        /// handles reception of set point change telegram
        /// </summary>
        /// <param name="bFirsObjOffset">offset of the first object of the block</param>
        /// <param name="bObjOffset">offset of the received object</param>
        /// <param name="abObjValue">object value</param>
        private void SetPointModeChanged(Byte bFirsObjOffset, Byte bObjOffset, Byte[] abObjValue)
        {
            try
            {
                // This converts back to absolute object numbers for the BCU reads in
                // enSingleBitObjectsToState.
                byte bFirstObject = (byte)(bFirsObjOffset + (byte)m_clThermostatConfiguration.wObjectReferenceExternal);
                byte bObj = (byte)(bObjOffset + (byte)m_clThermostatConfiguration.wObjectReferenceExternal);

                Configuration.SetPointMode enSetPointMode;
                if (m_clThermostatConfiguration.enThermostatInputObjects == ThermostatInputObjects.SingleObjects)
                {
                    enSetPointMode = enSingleBitObjectsToState(bFirstObject, bObj, abObjValue);
                }
                else
                {
                    enSetPointMode = enDpt20_102ToState(abObjValue);
                    // The received value is stored as the last state. UpdateStatus will then not
                    // echo the same DPT value straight back to the bus.
                    m_bLastState = abObjValue[0];
                }

                SetSetPointMode(enSetPointMode);
                m_clLogFile.WriteLine("SetPointModeChanged, Set Point Mode: " + m_enSetPointMode.ToString(), LogCategory.DataTelegrams);
            }
            catch (Exception e)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(e);
                }
            }
        }

        /// <summary>
        /// called if a new set point (nominal base value) is received
        /// </summary>
        /// <param name="bFirsObjOffset">offset of the first object of the block</param>
        /// <param name="bObjOffset">offset of the received object</param>
        /// <param name="abObjValue">object value of set point telegram</param>
        private void SetPointChanged(Byte bFirsObjOffset, Byte bObjOffset, Byte[] abObjValue)
        {
            try
            {
                m_flNominalBase = (Single)TypeConversion.dByteArrayEIS5ToDouble(abObjValue);
                // The configuration decides whether a base set point from the bus clears the
                // user's local deltas.
                SetNominalValues(m_clThermostatConfiguration.boNominalBaseReceive);
                if (BaseSetPointChanged != null)
                {
                    // Any mode other than Heat, including Off, reports the cool set points.
                    if (m_enRegulatorMode == RegulatorMode.Heat)
                    {
                        BaseSetPointChanged(m_clNominalHeat);
                    }
                    else
                    {
                        BaseSetPointChanged(m_clNominalCool);
                    }
                }

                m_clLogFile.WriteLine("SetPointChanged, Base SetPoint: " + m_flNominalBase.ToString("F1"), LogCategory.DataTelegrams);
            }
            catch (Exception e)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(e);
                }
            }
        }

        /// <summary>
        /// if the external temperature measurement is used (configuration) this method is called if a new telegram
        /// was received. stores the measured temperature value
        /// </summary>
        /// <param name="bFirstObjOffset">offset of the first object of the block</param>
        /// <param name="bObjOffset">offset of the received object</param>
        /// <param name="abObjValue">object value (measured temperature)</param>
        private void RoomTemperatureChanged(Byte bFirstObjOffset, Byte bObjOffset, Byte[] abObjValue)
        {
            try
            {
                // The value is only stored here. It is picked up on the next control cycle in
                // CalculateTemperature.
                m_flRoomTemperatureExternal = (Single)TypeConversion.dByteArrayEIS5ToDouble(abObjValue);
                m_clLogFile.WriteLine("RoomTemperatureChanged, Temperature: " + m_flRoomTemperatureExternal.ToString("F1"), LogCategory.DataTelegrams);
            }
            catch (Exception e)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(e);
                }
            }
        }

        /// <summary>
        /// called on reception of a new switch heat/cool object value
        /// </summary>
        /// <param name="bFirsObjOffset">offset of the first object of the block</param>
        /// <param name="bObjOffset">offset of the received object</param>
        /// <param name="abObjValue">object value</param>
        private void HeatCoolSettingChanged(Byte bFirsObjOffset, Byte bObjOffset, Byte[] abObjValue)
        {
            try
            {
                // Any non-zero first byte selects cooling.
                if (abObjValue[0] > 0)
                {
                    m_boCool = true;
                }
                else
                {
                    m_boCool = false;
                }
                m_clLogFile.WriteLine("HeatCoolSettingChanged, boCool = " + m_boCool.ToString(), LogCategory.DataTelegrams);
            }
            catch (Exception e)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(e);
                }
            }
        }

        /// <summary>
        /// called on reception of a new lock object value
        /// </summary>
        /// <param name="bFirsObjOffset">offset of the first object of the block</param>
        /// <param name="bObjOffset">offset of the received object</param>
        /// <param name="abObjValue">object value</param>
        private void LockExtendedStepChanged(Byte bFirsObjOffset, Byte bObjOffset, Byte[] abObjValue)
        {
            try
            {
                if (abObjValue[0] > 0)
                {
                    m_boExtendedLock = true;
                }
                else
                {
                    m_boExtendedLock = false;
                }
                m_clLogFile.WriteLine("LockExtendedStepLockChanged, Lock = " + m_boExtendedLock.ToString(), LogCategory.DataTelegrams);
            }
            catch (Exception e)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(e);
                }
            }
        }

        /// <summary>
        /// called on reception of a fan speed command
        /// </summary>
        /// <param name="bFirsObjOffset">offset of the first object of the block</param>
        /// <param name="bObjOffset">offset of the received object</param>
        /// <param name="abObjValue">object value</param>
        private void FanSpeedChanged(Byte bFirsObjOffset, Byte bObjOffset, Byte[] abObjValue)
        {
            m_clLogFile.WriteLine("FanSpeedChanged", LogCategory.DataTelegrams);
        }

        /// <summary>
        /// called on reception of a new automatic fan state
        /// </summary>
        /// <param name="bFirsObjOffset">offset of the first object of the block</param>
        /// <param name="bObjOffset">offset of the received object</param>
        /// <param name="abObjValue">object value</param>
        private void FanAutomaticChanged(Byte bFirsObjOffset, Byte bObjOffset, Byte[] abObjValue)
        {
            m_clLogFile.WriteLine("FanAutomaticChanged", LogCategory.DataTelegrams);
        }
        #endregion

        #region Configuration
        /// <summary>
        /// gets the first (if more than one exist) thermostat configurations from app configuration
        /// </summary>
        /// <param name="clConfiguration">app configuration</param>
        /// <returns>thermostat configuration from app configuration</returns>
        private Configuration.Thermostat clGetThermostatConfiguration(Config clConfiguration)
        {
            foreach (Configuration.Page clPage in clConfiguration.clPages)
            {
                if (clPage.enParamDesc == ParamDesc.PageFunctionPredefined)
                {
                    // Only the first interaction unit of a predefined function page is examined.
                    // The first matching page wins.
                    if (clPage.clInteractionUnits[0].enParamDesc == ParamDesc.Thermostat)
                    {
                        return (Configuration.Thermostat)clPage.clInteractionUnits[0];
                    }
                }
            }

            return null;
        }
        #endregion

        #region Init Regulator
        /// <summary>
        /// Initializes parameter for the selected regulator mode.
        /// Its called in the constructor after all application configuration parameters (ETS) are set
        /// </summary>
        private void InitRegulator()
        {
            m_clNominalHeat = new NominalTemperatures();
            m_clNominalCool = new NominalTemperatures();

            m_clPiCoeffHeat = new PiCoefficients();
            m_clPiCoeffCool = new PiCoefficients();

            m_clHysteresisHeat = new SwitchingHysteresis();
            m_clHysteresisCool = new SwitchingHysteresis();

            // The enum value is the time in minutes. Multiplying by 6 gives a count of 10-second
            // cycles. Example: 5 gives 30 cycles, which is 300 s.
            m_dwOutputCycleTimer = (UInt16)(((Byte)m_clThermostatConfiguration.enOutputCycleTime) * 6);

            if (m_clThermostatConfiguration.enOutputFilter == OuputFilter.OneTelegramPerMinute)
            {
                // 6 cycles of 10 s allows at most one output telegram per minute.
                // SendRegulatedVariables reloads the same value after each send.
                m_dwOutputFilterTimer = 6; // ten seconds (10s*x)
            }

            m_flNominalBase = m_clThermostatConfiguration.bNominalBase;
            // The user deltas start at zero, and the absolute set points are derived from the
            // configured base.
            SetNominalValues(true);

            //PI control parameter
            Boolean boHeatValve = (m_clThermostatConfiguration.enHeatCool == HeatCool.Heat)
                                                     || (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool)
                                                     || (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatTwoStage);
            if (boHeatValve == true)
            {
                if ((m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlContinuing) ||
                   (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlSwitching))
                {
                    if (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlContinuing)
                    {
                        // The percentage span is scaled to 0..255. Example: min 10 %, max 90 %
                        // gives 80 * 2.55 = 204. A switching PI output uses the full 255 because
                        // it feeds the PWM.
                        m_clPiCoeffHeat.flFactor = (Single)((m_clThermostatConfiguration.bOutputMaxCh1 - m_clThermostatConfiguration.bOutputMinCh1) * 2.55);
                    }
                    else
                    {
                        m_clPiCoeffHeat.flFactor = 255f;
                    }

                    Int32 sdwIntegralHeat = m_clThermostatConfiguration.bIntegralCh1;
                    // The proportional band is configured in tenths of a kelvin. Example: 20 gives
                    // 2.0 K, the error at which the P part reaches full output.
                    Single flPGainHeat = m_clThermostatConfiguration.bProportionalCh1 / 10f;

                    if (sdwIntegralHeat != 0)
                    {
                        // This is the incremental PI form u[k] = u[k-1] + b0*e[k] + b1*e[k-1],
                        // with a sample time of 10 s and the integral time in minutes (60 s each).
                        Single flNum = m_clPiCoeffHeat.flFactor * 10f;
                        Single flDenum = flPGainHeat * 2.0f * 60f * sdwIntegralHeat;
                        Single flNum2 = m_clPiCoeffHeat.flFactor;
                        Single flDenum2 = flPGainHeat;
                        m_clPiCoeffHeat.a1 = -1;
                        // Worked example: F = 255, band 2.0 K, integral time 60 min. Then
                        // 2550/14400 = 0.177 and 255/2.0 = 127.5, so b0 = 127.68 and b1 = -127.32.
                        m_clPiCoeffHeat.b0 = (flNum / flDenum) + (flNum2 / flDenum2);
                        m_clPiCoeffHeat.b1 = (flNum / flDenum) - (flNum2 / flDenum2);
                    }
                    else
                    {
                        // With integral time 0 the controller is proportional only. a1 = 0 drops
                        // the previous output and b1 = 0 drops the previous error.
                        m_clPiCoeffHeat.a1 = 0;
                        m_clPiCoeffHeat.b0 = m_clPiCoeffHeat.flFactor / flPGainHeat;
                        m_clPiCoeffHeat.b1 = 0f;
                    }
                }
                else if ((m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.TwoPointControlContinuing) ||
                   (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.TwoPointControlSwitching))
                {
                    m_clHysteresisHeat.flHysteresis = m_clThermostatConfiguration.bHysteresisCh1 / 10f;
                    // Switching two-point control outputs 1/0 instead of scaled bytes. The minimum
                    // is forced to 0, so the neutral-zone offset and the inversion formula stay at
                    // 0/1.
                    if (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.TwoPointControlSwitching)
                    {
                        m_clHysteresisHeat.sdwOn = 1;
                        m_clHysteresisHeat.sdwOff = 0;
                        m_clThermostatConfiguration.bOutputMinCh1 = 0;
                    }
                    else
                    {
                        // Example: max 100 % gives 255 and min 20 % gives 51.
                        m_clHysteresisHeat.sdwOn = (Int16)(m_clThermostatConfiguration.bOutputMaxCh1 * 2.55);
                        m_clHysteresisHeat.sdwOff = (Int16)(m_clThermostatConfiguration.bOutputMinCh1 * 2.55);
                    }
                }
            }
            // && binds tighter than ||. This reads as (Cool or CoolTwoStage with PI on mode 1) or
            // (HeatAndCool with PI on mode 2).
            if (((m_clThermostatConfiguration.enHeatCool == HeatCool.Cool) ||
                (m_clThermostatConfiguration.enHeatCool == HeatCool.CoolTwoStage)) &&
             ((m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlContinuing) ||
              (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlSwitching)) ||

             (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool) &&
              ((m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.PIControlContinuing) ||
              (m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.PIControlSwitching)))
            {
                Int32 sdwIntegralHeatCool;
                Single flPGainHeatCool;

                if (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool)
                {
                    if (m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.PIControlContinuing)
                    {
                        m_clPiCoeffCool.flFactor = (Single)((m_clThermostatConfiguration.bOutputMaxCh2 - m_clThermostatConfiguration.bOutputMinCh2) * 2.55);
                    }
                    else
                    {
                        m_clPiCoeffCool.flFactor = 255f;
                    }
                    sdwIntegralHeatCool = m_clThermostatConfiguration.bIntegralCh2;
                    flPGainHeatCool = m_clThermostatConfiguration.bProportionalCh2 / 10f;
                }
                else
                {
                    if (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlContinuing)
                    {
                        m_clPiCoeffCool.flFactor = (Single)((m_clThermostatConfiguration.bOutputMaxCh1 - m_clThermostatConfiguration.bOutputMinCh1) * 2.55);
                    }
                    else
                    {
                        m_clPiCoeffCool.flFactor = 255f;
                    }
                    sdwIntegralHeatCool = m_clThermostatConfiguration.bIntegralCh1;
                    flPGainHeatCool = m_clThermostatConfiguration.bProportionalCh1 / 10f;

                }

                if (sdwIntegralHeatCool != 0)
                {
                    Single flNum = m_clPiCoeffCool.flFactor * 10f;
                    Single flDenum = flPGainHeatCool * 2.0f * 60f * sdwIntegralHeatCool;
                    Single flNum2 = m_clPiCoeffCool.flFactor;
                    Single flDenum2 = flPGainHeatCool;
                    m_clPiCoeffCool.a1 = -1;
                    m_clPiCoeffCool.b0 = (flNum / flDenum) + (flNum2 / flDenum2);
                    m_clPiCoeffCool.b1 = (flNum / flDenum) - (flNum2 / flDenum2);
                }
                else
                {
                    m_clPiCoeffCool.a1 = 0;
                    m_clPiCoeffCool.b0 = m_clPiCoeffCool.flFactor / flPGainHeatCool;
                    m_clPiCoeffCool.b1 = 0f;
                }
            }
            else
            {
                if ((m_clThermostatConfiguration.enHeatCool == HeatCool.Cool) ||
                    (m_clThermostatConfiguration.enHeatCool == HeatCool.CoolTwoStage) ||
                    (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool))
                {
                    // The cool hysteresis is always taken from the channel 1 parameter, even in
                    // HeatAndCool mode.
                    m_clHysteresisCool.flHysteresis = m_clThermostatConfiguration.bHysteresisCh1 / 10f;
                    if (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool)
                    {
                        if (m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.TwoPointControlSwitching)
                        {
                            m_clHysteresisCool.sdwOn = 1;
                            m_clHysteresisCool.sdwOff = 0;
                            m_clThermostatConfiguration.bOutputMinCh2 = 0;
                        }
                        else
                        {
                            m_clHysteresisCool.sdwOn = (Int16)(m_clThermostatConfiguration.bOutputMaxCh2 * 2.55);
                            m_clHysteresisCool.sdwOff = (Int16)(m_clThermostatConfiguration.bOutputMinCh2 * 2.55);
                        }

                    }
                    else if (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.TwoPointControlSwitching)
                    {
                        m_clHysteresisCool.sdwOn = 1;
                        m_clHysteresisCool.sdwOff = 0;
                        m_clThermostatConfiguration.bOutputMinCh1 = 0;
                    }
                    else
                    {
                        m_clHysteresisCool.sdwOn = (Int16)(m_clThermostatConfiguration.bOutputMaxCh1 * 2.55);
                        m_clHysteresisCool.sdwOff = (Int16)(m_clThermostatConfiguration.bOutputMinCh1 * 2.55);
                    }
                }
            }

            //-------------------
            // calculate duration of last output minimum received telegram distance
            //-------------------
            m_abDeltaOutput = new byte[2];
            // The auto-send threshold is scaled to a 0..255 step of (2x+1)/2 percent. Example: 2
            // gives 5 * 255 / 200 = 6 in integer arithmetic.
            m_abDeltaOutput[0] = (Byte)((m_clThermostatConfiguration.bControlValueAutoSend * 2 + 1) * 255 / 200);
            m_abDeltaOutput[1] = m_abDeltaOutput[0];

            if ((m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlSwitching) ||
                (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.TwoPointControlSwitching))
            {
                // Switching outputs are only ever 0 or 1, so a threshold of 1 sends every change.
                m_abDeltaOutput[0] = 1;
            }

            if ((m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.PIControlSwitching) ||
                (m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.TwoPointControlSwitching))
            {
                m_abDeltaOutput[1] = 1;
            }

            //---------------------
            //additional extedned step
            //----------------------
            if ((m_clThermostatConfiguration.enHeatCool == HeatCool.HeatTwoStage) ||
                (m_clThermostatConfiguration.enHeatCool == HeatCool.CoolTwoStage))
            {
                m_clExtended = new SwitchingHysteresis();
                // The extended-step hysteresis is in tenths of a kelvin. RegulateTemperature
                // applies it on both sides of bLevelGap.
                m_clExtended.flHysteresis = m_clThermostatConfiguration.bHysteresisCh2 / 10f;
                if (m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.TwoPointControlSwitching)
                {
                    //overwrite output enable value
                    if (m_abDeltaOutput[1] > 0)
                    {
                        m_abDeltaOutput[1] = 1;
                    }

                    m_clExtended.sdwOn = 1;
                    m_clExtended.sdwOff = 0;
                }
                else
                {
                    m_clExtended.sdwOn = (Int16)(m_clThermostatConfiguration.bOutputMaxCh2 * 2.55);
                    m_clExtended.sdwOff = (Int16)(m_clThermostatConfiguration.bOutputMinCh2 * 2.55);
                }
            }
        }
        #endregion

        #region Computation
        /// <summary>
        /// sets new nominal values for comfort, standby, night mode and building protection
        /// </summary>
        /// <param name="boResetUserSetting">if true, a new base set point was receives (HMI or bus)
        /// and the local user offset (from the display of the controller) shall be set to zero</param>
        private void SetNominalValues(Boolean boResetUserSetting)
        {
            lock (m_clNominalTemperatureLock)
            {
                // true means a new base set point takes over and local user adjustments are
                // discarded.
                if (boResetUserSetting == true)
                {
                    m_clNominalHeat.flDeltaComfort = 0;
                    m_clNominalHeat.flDeltaStandBy = 0;
                    m_clNominalHeat.flDeltaNight = 0;
                    m_clNominalHeat.flDeltaComfort = 0;

                    m_clNominalCool.flDeltaComfort = 0;
                    m_clNominalCool.flDeltaStandBy = 0;
                    m_clNominalCool.flDeltaNight = 0;
                    m_clNominalHeat.flDeltaComfort = 0;
                }

                // Example (heat): base 21, standby reduction 2, delta 0 gives a standby of 19.
                // Example (cool, HeatAndCool): dead zone 3, standby raise 2 gives 26.
                m_clNominalHeat.flComfort = m_flNominalBase
                                            + m_clNominalHeat.flDeltaComfort;
                m_clNominalHeat.flStandBy = m_flNominalBase
                                            - m_clThermostatConfiguration.bNominalStandByHeat
                                            + m_clNominalHeat.flDeltaStandBy;
                m_clNominalHeat.flNight = m_flNominalBase
                                            - m_clThermostatConfiguration.bNominalNightHeat
                                            + m_clNominalHeat.flDeltaNight;
                // The protection levels are absolute configured values. They do not depend on the
                // base or on any user deltas.
                m_clNominalHeat.flBuildingProtection = m_clThermostatConfiguration.bFrostProtectionLevel;
                m_clNominalHeat.flDurationComfortExtension = m_clThermostatConfiguration.bComfortExtension
                                                    + m_clNominalHeat.flDeltaComfortExtension;

                Single flDeadZone = 0;
                if (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool)
                {
                    flDeadZone = m_clThermostatConfiguration.bDeadZoneHeatCool;
                }

                m_clNominalCool.flComfort = m_flNominalBase + flDeadZone
                                             + m_clNominalCool.flDeltaComfort;
                m_clNominalCool.flStandBy = m_flNominalBase + flDeadZone
                                             + m_clThermostatConfiguration.bNominalStandByCool
                                             + m_clNominalCool.flDeltaStandBy;
                m_clNominalCool.flNight = m_flNominalBase + flDeadZone
                                             + m_clThermostatConfiguration.bNominalNightCool
                                             + m_clNominalCool.flDeltaNight;
                m_clNominalCool.flBuildingProtection = m_clThermostatConfiguration.bHeatProtectionLevel;
                // The cool duration is built from the heat delta. SetTemperature always writes
                // both deltas to the same value.
                m_clNominalCool.flDurationComfortExtension = m_clThermostatConfiguration.bComfortExtension
                                                    + m_clNominalHeat.flDeltaComfortExtension;
            }
        }

        /// <summary>
        /// sets the thermostat parameters read from the thermostat settings file
        /// </summary>
        private void SetThermostatParameters()
        {
            try
            {
                String strValue;
                if (m_clThermostatSettings.TryGetValue("CorrectTemperature", out strValue) == true)
                {
                    m_boCorrectTemperature = Boolean.Parse(strValue);
                }
                if (m_clThermostatSettings.TryGetValue("LogTemperature", out strValue) == true)
                {
                    m_boLogRoomTemperature = Boolean.Parse(strValue);
                }

            }
            catch (Exception e)
            {
                // This propagates out of the constructor, so a malformed boolean in the settings
                // file prevents construction.
                throw new ThermostatException("Unexpected Exception in SetThermostatParameters!", e);
            }
        }
        #endregion

        #region Control Cycle Thread
        /// <summary>
        /// called on cycle timer expiry
        /// </summary>
        /// <param name="clState">unused</param>
        private void CycleTimer(object clState)
        {
            try
            {
                // Timers are decremented before any use this cycle. A timer reloaded with n
                // therefore expires after n cycles, which is n * 10 s.
                SubTimers();
                CalculateTemperature();
                if (m_boLogRoomTemperature == true)
                {
                    LogRoomTemperature();
                }
                // A room temperature of exactly 0 is treated as not yet available, for example
                // before the first external telegram arrives. Regulation, outputs and status are
                // all skipped.
                if (m_flRoomTemperature != 0)
                {
                    RegulateTemperature();
                    CalculateOutput();
                    SendRegulatedVariables();
                    UpdateStatus();
                }
            }
            catch (Exception e)
            {
                if (ExceptionOccured != null)
                {
                    ExceptionOccured(e);
                }
            }
            finally
            {
                // The timer is rearmed in finally so the loop keeps running after an exception.
                m_clCycleTimer.Change(m_csdwCycleTime, Timeout.Infinite);
            }
        }

        /// <summary>
        /// local status display (12) update if changed
        /// arrows: heat/cool
        /// circle: open/closed position of thermal actuator
        /// 
        /// coding only in the case det first object of the thermostat is the local status display
        /// (not for data point type = "hvac mode")
        /// </summary>
        private void UpdateStatus()
        {
            //status oject seperate single bit
            if (m_clThermostatConfiguration.enThermostatInputObjects == ThermostatInputObjects.SingleObjects)
            {
                // The status byte holds one bit per set point mode: 1 comfort, 2 standby, 4 night,
                // 8 protection, 16 off. ComfortExtension sets none of these.
                Byte bStatus = 0;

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

                // Bit 64 means the regulator is off and bit 32 means heating. Cooling sets neither
                // bit.
                if (m_enRegulatorMode == RegulatorMode.Off)
                {
                    bStatus |= 64;
                }
                else if (m_enRegulatorMode == RegulatorMode.Heat)
                {
                    bStatus |= 32;
                }

                // Bit 128 is raised while the room temperature is below 5.
                if (m_flRoomTemperature < 5)
                {
                    bStatus |= 128;
                }

                // The byte is only sent when it changes. m_bLastState is shared with the DPT path
                // and with telegram reception.
                if (bStatus != m_bLastState)
                {
                    Byte[] abState = new Byte[1] { bStatus };
                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bStatus, abState);
                    m_bLastState = bStatus;
                }
            }
            //dpt hvac status
            else
            {
                // This is the DPT 20.102 HVAC mode: 1 comfort, 2 standby, 3 night, 4 protection.
                // Off and any unmapped mode send 0.
                Byte[] abState = abStateToDpt20_102(m_enSetPointMode);
                if (abState[0] != m_bLastState)
                {
                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bStatus, abState);
                    m_bLastState = abState[0];
                }
            }
        }

        /// <summary>
        /// Decodes the current status values to the local outputs.
        /// Checks if new values can be sent to GflObjectOutput (cycle time, value to send)
        /// </summary>
        private void SendRegulatedVariables()
        {
            //write channel 1 heat/cool stage 1

            if ((Math.Abs(m_abObjectOutput[0] - m_abLastOutput[0]) >= m_abDeltaOutput[0]) &&
                (m_abDeltaOutput[0] > 0))
            {
                // The filter timer is shared by both channels. A send on channel 0 delays channel
                // 1 by the same minute.
                if ((m_clThermostatConfiguration.enOutputFilter == OuputFilter.NoLimits) ||
                    (m_dwOutputFilterTimer == 0))
                {
                    // The last-sent value is only updated when a telegram actually goes out. A
                    // blocked change is therefore retried on the next cycle.
                    m_dwOutputFilterTimer = 6; // ten seconds (10s*x)
                    m_abLastOutput[0] = m_abObjectOutput[0];

                    byte[] abObject = new Byte[] { m_abObjectOutput[0] };
                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bOutputChannel0, abObject);
                }
            }

            //channel 2 heat/cool only heat or cool when two stage extended regulator is used, heat and cool is handled by channel 0 (heat/cool)
            if ((m_clThermostatConfiguration.enHeatCool == HeatCool.HeatTwoStage) ||
                (m_clThermostatConfiguration.enHeatCool == HeatCool.CoolTwoStage) ||
                ((m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool) &&
                 (m_clThermostatConfiguration.enHeatCoolMapping == HeatCoolMapping.Seperate)))
            {
                if ((Math.Abs(m_abObjectOutput[1] - m_abLastOutput[1]) >= m_abDeltaOutput[1]) &&
                    (m_abDeltaOutput[1] > 0))
                {
                    if ((m_clThermostatConfiguration.enOutputFilter == OuputFilter.NoLimits) ||
                        (m_dwOutputFilterTimer == 0))
                    {
                        m_dwOutputFilterTimer = 6; // ten seconds (10s*x)
                        m_abLastOutput[1] = m_abObjectOutput[1];

                        byte[] abObject = new Byte[] { m_abObjectOutput[1] };
                        m_clBcuInterface.WriteObjectValue(m_clObjNr.bOutputChannel1, abObject);
                    }
                }
            }

            //cyclic send of control values
            if (m_clThermostatConfiguration.enOutputCycleTime != OutputCycleTime.Inactive)
            {
                // The cyclic send ignores the change threshold and the output filter, and it does
                // not update m_abLastOutput.
                if (m_dwOutputCycleTimer == 0)
                {
                    // The timer is reloaded with the configured minutes times 6 cycles, as in
                    // InitRegulator.
                    m_dwOutputCycleTimer = ((UInt16)(((Byte)m_clThermostatConfiguration.enOutputCycleTime) * 6));

                    //write channel 1 heat/cool stage 1
                    byte[] abObject = new Byte[] { m_abObjectOutput[0] };
                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bOutputChannel0, abObject);

                    //channel 2 heat/cool/extended step only heat or cool when two stage extended regulator is used, heat and cool is handled by channel 0 (heat/cool)
                    if ((m_clThermostatConfiguration.enHeatCool == HeatCool.Heat) ||
                        (m_clThermostatConfiguration.enHeatCool == HeatCool.Cool) ||
                        ((m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool) &&
                         (m_clThermostatConfiguration.enHeatCoolMapping == HeatCoolMapping.Together)))
                    {
                        //nothing todo
                    }
                    else
                    {
                        if (m_dwOutputCycleTimer == 0)
                        {
                            abObject = new Byte[1];
                        }
                        abObject[0] = m_abObjectOutput[1];
                        m_clBcuInterface.WriteObjectValue(m_clObjNr.bOutputChannel1, abObject);
                    }
                }
            }
        }

        /// <summary>
        /// decrease timers in thermostat
        /// </summary>
        private void SubTimers()
        {
            // decrease timers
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

            // When comfort extension expires the mode falls to Night. This also raises
            // SetPointModeChange.
            if ((m_enSetPointMode == Configuration.SetPointMode.ComfortExtension) && (m_sdwComfortExtensionTimer == 0))
            {
                SetSetPointMode(Configuration.SetPointMode.Night);
            }

            // With no cyclic temperature send configured, the timer stays frozen. It is then never
            // 0, so only delta sends happen.
            if (m_clThermostatConfiguration.enTempCycleTime != OutputCycleTime.Inactive)
            {
                if (m_dwTempOutputTimer > 0)
                {
                    m_dwTempOutputTimer--;
                }
            }
        }

        /// <summary>
        /// Method that calculates the PWM ouput value for the given regulator channel number
        /// </summary>
        /// <param name="bObjNr">regulator channel number</param>
        /// <returns>PWM output value</returns>
        private Byte bGetPwmValue(Byte bObjNr)
        {
            Byte bSend;
            //evaluate pwm value, no control output change is allowed during
            //pwm cylce time
            //in case the control output was changed and the pwm time is not
            //expired the on/off pulse length schall be the old one until 
            //the next period starts. otherwise large control value changes might
            //lead to conditions, when the on period of the output is larger than the off time
            //and the output will never switch off

            //m_dwPwmCycleTimer is minute based with 0.1min /6 steps
            //cycle timer in seconds
            //10 s = 01/10min,  400s = 40/10 min = 40 /6 min, m_dwOffTime = m_dwPwmCycleTimer always true
            if (m_abU[bObjNr] > 0)
            {
                // A new PWM period starts only when the previous one has fully elapsed. Example:
                // cycle value 10 gives 60 cycles of 10 s.
                if (m_dwPwmCycleTimer == 0)
                {
                    //new PWM cycle, it is checked if calculated output value is larger than 0
                    m_dwPwmCycleTimer = ((UInt16)(((Byte)m_clThermostatConfiguration.enControlValueCycleTime) * 6));
                    bSend = 1;
                }

                //check if object value is 0 or 0xFF for special PWM cycle time start and let it drive to the last 
                //not valid m_abU[bObjNr] because it can changed your loop time
                if ((m_abLastPwmOutput[bObjNr] == 0) || (m_abLastPwmOutput[bObjNr] == 0xFF))
                {
                    m_dwPwmCycleTimer = ((UInt16)(((Byte)m_clThermostatConfiguration.enControlValueCycleTime) * 6));
                    bSend = 1;
                }
                //during cycle time, the new output value is larger than the last one, the output is hold for the next
                //cycle length
                //evaluates if the actual pwm time slice is larger than the off time and so
                //the output should switch off
                else if (m_dwPwmCycleTimer <= m_dwOffTime)
                {
                    bSend = 0;
                }
                //output is turned on (default value)
                else
                {
                    bSend = 1;
                }

                //send output time calculation
                //switch off pulse length calculation
                Int16 sdwCycle = (Int16)(((Byte)m_clThermostatConfiguration.enControlValueCycleTime) * 6);
                // The off time is computed after this cycle's decision, so a new value only takes
                // effect from the next tick. Example: 60-tick cycle with U = 128 gives 60 -
                // 128*60/255 = 60 - 30 = 30 off ticks.
                m_dwOffTime = (UInt16)(sdwCycle - ((m_abU[bObjNr] * sdwCycle) / 0xFF));
            }
            else
            {
                bSend = 0;
            }

            m_abLastPwmOutput[bObjNr] = m_abU[bObjNr];

            return bSend;
        }

        /// <summary>
        /// decode PI controller output to output values depending on configuration.
        /// </summary>
        private void CalculateOutput()
        {
            //calculate output values for heat/cool stage 1 and stage 2
            switch (m_enRegulatorMode)
            {
                case RegulatorMode.Heat:
                    if (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlSwitching)
                    {
                        m_abObjectOutput[0] = bGetPwmValue(0);
                    }
                    else
                    {
                        m_abObjectOutput[0] = m_abU[0];
                    }
                    // While heating, the second channel is held at its configured minimum.
                    m_abObjectOutput[1] = (Byte)(m_clThermostatConfiguration.bOutputMinCh2 * 2.55);
                    break;

                case RegulatorMode.Cool:

                    if ((m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool) &&
                       (m_clThermostatConfiguration.enHeatCoolMapping == HeatCoolMapping.Seperate))
                    {
                        if (m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.PIControlSwitching)
                        {
                            m_abObjectOutput[1] = bGetPwmValue(1);
                        }
                        else
                        {
                            m_abObjectOutput[1] = m_abU[1];
                        }
                        m_abObjectOutput[0] = (Byte)(m_clThermostatConfiguration.bOutputMinCh1 * 2.55);
                    }
                    else
                    {
                        if (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlSwitching)
                        {
                            // Cool in a single-channel configuration drives object 0, but from the
                            // cool value in m_abU[1].
                            m_abObjectOutput[0] = bGetPwmValue(1);
                        }
                        else
                        {
                            m_abObjectOutput[0] = m_abU[1];
                        }
                    }
                    break;

                case RegulatorMode.Off:
                    // In Off mode the last computed values are passed through unchanged.
                    // RegulateTemperature resets them on the mode change.
                    m_abObjectOutput[0] = m_abU[0];
                    m_abObjectOutput[1] = m_abU[1];
                    break;

                default:
                    break;
            }

            //calculate additional two stage step
            if ((m_clThermostatConfiguration.enHeatCool == HeatCool.HeatTwoStage) ||
                (m_clThermostatConfiguration.enHeatCool == HeatCool.CoolTwoStage))
            {
                // Two-stage configurations always put the extended step on channel 1, overriding
                // whatever the switch above set.
                m_abObjectOutput[1] = m_abU[2];
            }

            //overwrite outputs by valve protection (if enabled and valve protection period is running)
            if (m_clThermostatConfiguration.boValveProtection == true)
            {
                // During valve exercise, channel 0 is forced fully open: the max value for
                // continuous modes, or 1 for switching modes.
                if (m_sdwValveProtectionTimer > 0)
                {
                    if ((m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlContinuing) ||
                         (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.TwoPointControlContinuing))
                    {
                        m_abObjectOutput[0] = (byte)(m_clThermostatConfiguration.bOutputMaxCh1 * 2.55);
                    }
                    else
                    {
                        m_abObjectOutput[0] = 1;
                    }
                }
            }

            if (m_clThermostatConfiguration.enControlOutputCh1 == InputOutputLogic.Inverted)
            {
                if ((m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlSwitching) ||
                        (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.TwoPointControlSwitching))
                {
                    // Switching outputs are 0 or 1, so the inversion simply toggles bit 0.
                    m_abObjectOutput[0] ^= 0x01;
                }
                else
                {
                    // The value is mirrored within the min..max range. Example: min 0 %, max 100 %
                    // gives 255 - x, so 51 becomes 204.
                    m_abObjectOutput[0] = (byte)(m_clThermostatConfiguration.bOutputMaxCh1 * 2.55
                                                - m_abObjectOutput[0]
                                                + m_clThermostatConfiguration.bOutputMinCh1 * 2.55);
                }
            }

            if (m_clThermostatConfiguration.enControlOutputCh2 == InputOutputLogic.Inverted)
            {
                if ((m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.PIControlSwitching) ||
                        (m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.TwoPointControlSwitching))
                {
                    m_abObjectOutput[1] ^= 0x01;
                }
                else
                {
                    m_abObjectOutput[1] = (byte)(m_clThermostatConfiguration.bOutputMaxCh2 * 2.55
                                                - m_abObjectOutput[1]
                                                + m_clThermostatConfiguration.bOutputMinCh2 * 2.55);
                }
            }

            //valve protection
            if (m_clThermostatConfiguration.boValveProtection == true)
            {
                // Inversion has already been applied here, so the comparison is against what was
                // last sent on the bus.
                if (m_abObjectOutput[0] != m_abLastOutput[0])
                {
                    m_clLastValveMove = DateTime.Now;
                }
                else
                {
                    // The exercise is only started during the hour 02:00–02:59, and only if the
                    // valve has not moved for more than a full day.
                    if (DateTime.Now.Hour == 2)
                    {
                        TimeSpan clDuration = new TimeSpan();
                        clDuration = DateTime.Now - m_clLastValveMove;

                        if (clDuration.Days > 0)
                        {
                            // The on time is converted to 10-second cycles, giving configured
                            // minutes times 6.
                            m_sdwValveProtectionTimer = (Int32)(((byte)m_clThermostatConfiguration.bValveOnTime) * 6);
                            m_clLastValveMove = DateTime.Now;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Regulator main routine, calcultes PI or two position control output
        /// </summary>
        private void RegulateTemperature()
        {
            Single flCurrentSetPoint = 0;
            Boolean boPi = true;
            Byte bOutputChannel = 0;

            // The mode is recomputed from scratch every cycle. The comparison with
            // m_enRegulatorModeLast below detects changes.
            m_enRegulatorMode = RegulatorMode.Off;

            // The heat set points are selected first. Automatic heat/cool switching compares
            // against them, and Cool reselects from the cool set of set points further down.
            flCurrentSetPoint = m_clNominalHeat.flComfort;
            switch (m_enSetPointMode)
            {
                case Configuration.SetPointMode.StandBy:
                    flCurrentSetPoint = m_clNominalHeat.flStandBy;
                    break;

                case Configuration.SetPointMode.Comfort:
                case Configuration.SetPointMode.ComfortExtension:
                    flCurrentSetPoint = m_clNominalHeat.flComfort;
                    break;

                case Configuration.SetPointMode.Night:
                    flCurrentSetPoint = m_clNominalHeat.flNight;
                    break;

                case Configuration.SetPointMode.BuildingProtection:
                    flCurrentSetPoint = m_clNominalHeat.flBuildingProtection;
                    break;
            }

            //----------------------------
            // detect which regulator should be used
            //----------------------------
            if (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool)
            {
                if (m_clThermostatConfiguration.enSwitchHeatCool == SwitchHeatCool.WithObject)
                {
                    if (m_boCool == true)
                    {
                        m_enRegulatorMode = RegulatorMode.Cool;
                        boPi = ((m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.PIControlContinuing) ||
                               (m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.PIControlSwitching));
                        bOutputChannel = 1;
                    }
                    else
                    {
                        m_enRegulatorMode = RegulatorMode.Heat;
                        boPi = ((m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlContinuing) ||
                               (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlSwitching));
                        bOutputChannel = 0;
                    }
                }
                else
                {
                    // Automatic switching heats while the heat set point exceeds the room
                    // temperature minus half the dead zone. Example: comfort 21, dead zone 3 keeps
                    // heating while the room is below 22.5. The cool branch is taken above that.
                    if (flCurrentSetPoint > (m_flRoomTemperature - (m_clThermostatConfiguration.bDeadZoneHeatCool / 2)))
                    {
                        m_enRegulatorMode = RegulatorMode.Heat;
                        boPi = ((m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlContinuing) ||
                               (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlSwitching));
                        bOutputChannel = 0;
                    }
                    else
                    {
                        m_enRegulatorMode = RegulatorMode.Cool;
                        boPi = ((m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.PIControlContinuing) ||
                               (m_clThermostatConfiguration.enHeatCoolMode2 == HeatCoolMode.PIControlSwitching));
                        bOutputChannel = 1;
                    }
                }
            }
            else if ((m_clThermostatConfiguration.enHeatCool == HeatCool.Heat) ||
                (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatTwoStage))
            {
                m_enRegulatorMode = RegulatorMode.Heat;
                boPi = ((m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlContinuing) ||
                       (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlSwitching));
                bOutputChannel = 0;
            }
            else if ((m_clThermostatConfiguration.enHeatCool == HeatCool.Cool) ||
                     (m_clThermostatConfiguration.enHeatCool == HeatCool.CoolTwoStage))
            {
                m_enRegulatorMode = RegulatorMode.Cool;
                boPi = ((m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlContinuing) ||
                       (m_clThermostatConfiguration.enHeatCoolMode1 == HeatCoolMode.PIControlSwitching));
                bOutputChannel = 1;
            }

            Byte bMinOutputNeutralZone = 0;
            Single flMaxError = 0;
            Single flOffset = 0;

            RegulatorMode enRegulatorModeDisplayed = RegulatorMode.Off;
            // Set point mode Off overrides the heat/cool decision after it has been made. The
            // report flag makes sure the shutdown event fires only once.
            if (m_enSetPointMode == SetPointMode.Off)
            {
                m_enRegulatorMode = RegulatorMode.Off;
                //only report shutdown once
                if (RegulatorStateChanged != null && m_enRegulatorStateReported != RegulatorMode.Off)
                {
                    RegulatorStateChanged(RegulatorMode.Off);
                    m_enRegulatorStateReported = RegulatorMode.Off;
                }
            }

            //detect 2pipe
            if (m_clThermostatConfiguration.enHeatCoolModeDisplay == HeatCoolModeDisplay.ModeActive)
            {
                enRegulatorModeDisplayed = m_enRegulatorMode;
            }
            else
            {
                switch (m_clThermostatConfiguration.enHeatCool)
                {
                    case HeatCool.Cool:
                    case HeatCool.CoolTwoStage:
                        // This comparison uses the previous cycle's output, because m_abU is only
                        // updated further down.
                        if (m_abU[1] > (m_clThermostatConfiguration.bOutputMinCh1 * 2.55))
                        {
                            enRegulatorModeDisplayed = RegulatorMode.Cool;
                        }
                        else
                        {
                            enRegulatorModeDisplayed = RegulatorMode.Off;
                        }
                        break;

                    case HeatCool.Heat:
                    case HeatCool.HeatTwoStage:
                        if (m_abU[0] > (m_clThermostatConfiguration.bOutputMinCh1 * 2.55))
                        {
                            enRegulatorModeDisplayed = RegulatorMode.Heat;
                        }
                        else
                        {
                            enRegulatorModeDisplayed = RegulatorMode.Off;
                        }
                        break;

                    case HeatCool.HeatAndCool:
                        if (m_enRegulatorMode == RegulatorMode.Heat)
                        {
                            if (m_abU[0] > (m_clThermostatConfiguration.bOutputMinCh1 * 2.55))
                            {
                                enRegulatorModeDisplayed = RegulatorMode.Heat;
                            }
                            else
                            {
                                enRegulatorModeDisplayed = RegulatorMode.Off;
                            }
                        }
                        else if (m_enRegulatorMode == RegulatorMode.Cool)
                        {
                            if (m_abU[1] > (m_clThermostatConfiguration.bOutputMinCh2 * 2.55))
                            {
                                enRegulatorModeDisplayed = RegulatorMode.Cool;
                            }
                            else
                            {
                                enRegulatorModeDisplayed = RegulatorMode.Off;
                            }
                        }
                        else
                        {
                            enRegulatorModeDisplayed = RegulatorMode.Off;
                        }
                        break;

                }

            }

            if (m_enRegulatorMode == RegulatorMode.Heat)
            {
                // Heating error is set point minus room temperature. Cooling below reverses the
                // sign, so in both modes a positive error means the output should open.
                m_aflE[0] = (Single)(flCurrentSetPoint - m_flRoomTemperature);
                flOffset = m_aflE[0];
                bMinOutputNeutralZone = (Byte)(m_clThermostatConfiguration.bOutputMinCh1 * 2.55);
                m_clPiCoefficients = m_clPiCoeffHeat;
                // The error is clamped to the proportional band, which caps the step a single
                // sample can add.
                flMaxError = m_clThermostatConfiguration.bProportionalCh1 / 10f;
                m_clHysteresis = m_clHysteresisHeat;
                if ((RegulatorStateChanged != null) &&
                    (m_enRegulatorStateReported != enRegulatorModeDisplayed))
                {
                    RegulatorStateChanged(enRegulatorModeDisplayed);
                    m_enRegulatorStateReported = enRegulatorModeDisplayed;
                }
            }
            else if (m_enRegulatorMode == RegulatorMode.Cool)
            {
                switch (m_enSetPointMode)
                {
                    case Configuration.SetPointMode.StandBy:
                        flCurrentSetPoint = m_clNominalCool.flStandBy;
                        break;

                    case Configuration.SetPointMode.Comfort:
                    case Configuration.SetPointMode.ComfortExtension:
                        flCurrentSetPoint = m_clNominalCool.flComfort;
                        break;

                    case Configuration.SetPointMode.Night:
                        flCurrentSetPoint = m_clNominalCool.flNight;
                        break;

                    case Configuration.SetPointMode.BuildingProtection:
                        flCurrentSetPoint = m_clNominalCool.flBuildingProtection;
                        break;
                }

                m_clHysteresis = m_clHysteresisCool;
                m_aflE[0] = (Single)(m_flRoomTemperature - flCurrentSetPoint);
                flOffset = m_aflE[0];

                if (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool)
                {
                    bMinOutputNeutralZone = (Byte)(m_clThermostatConfiguration.bOutputMinCh2 * 2.55);
                    flMaxError = m_clThermostatConfiguration.bProportionalCh2 / 10f;
                }
                else
                {
                    bMinOutputNeutralZone = (Byte)(m_clThermostatConfiguration.bOutputMinCh1 * 2.55);
                    flMaxError = m_clThermostatConfiguration.bProportionalCh1 / 10f;
                }
                m_clPiCoefficients = m_clPiCoeffCool;
                if ((RegulatorStateChanged != null) &&
                    (m_enRegulatorStateReported != enRegulatorModeDisplayed))
                {
                    RegulatorStateChanged(enRegulatorModeDisplayed);
                    m_enRegulatorStateReported = enRegulatorModeDisplayed;
                }
            }

            //pi control
            if (m_enRegulatorMode != m_enRegulatorModeLast)
            {
                m_clLogFile.WriteLine("Regulator Mode: " + m_enRegulatorMode.ToString(), LogCategory.DataTelegrams);
                m_abU[0] = (byte)(m_clThermostatConfiguration.bOutputMinCh1 * 2.55);
                m_abU[1] = bMinOutputNeutralZone;
                m_aflU[0] = 0;
                m_aflU[1] = 0;
                m_aflE[0] = 0;
                m_aflE[1] = 0;
            }

            // The set point is sent only when it changes and the regulator is not Off. A change
            // made while Off is sent after leaving Off.
            if (m_flLastSetPoint != flCurrentSetPoint)
            {
                if (m_enRegulatorMode != RegulatorMode.Off)
                {
                    m_clLogFile.WriteLine("Set Point Mode: " + m_enSetPointMode.ToString(), LogCategory.DataTelegrams);
                    m_clLogFile.WriteLine("Set Point: " + flCurrentSetPoint.ToString("F1"), LogCategory.DataTelegrams);
                    m_flLastSetPoint = flCurrentSetPoint;

                    byte[] abZieltemp = TypeConversion.abDoubleToByteArrayEIS5(flCurrentSetPoint);
                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bSetPointStatus, abZieltemp);
                }

            }

            m_enRegulatorModeLast = m_enRegulatorMode;

            if (m_enRegulatorMode != RegulatorMode.Off)
            {
                if (boPi == true)
                {
                    // The PI calculation is skipped while the error is not positive and the output
                    // is already 0. This keeps the controller idle at rest instead of winding down
                    // below zero.
                    if ((m_aflE[0] > 0f) || (m_abU[bOutputChannel] > 0))
                    {
                        if (m_aflE[0] > flMaxError)
                        {
                            m_aflE[0] = flMaxError;
                        }
                        // a1 is -1 with an integral part and 0 without one, so -a1 * u[k-1] adds
                        // or drops the previous output.
                        m_aflU[0] = -m_clPiCoefficients.a1 * m_aflU[1]
                                   + m_clPiCoefficients.b0 * m_aflE[0]
                                   + m_clPiCoefficients.b1 * m_aflE[1];

                        // The output is clamped to 0..flFactor before the minimum offset is added,
                        // so the result stays within min..max.
                        if (m_aflU[0] > m_clPiCoefficients.flFactor)
                        {
                            m_aflU[0] = m_clPiCoefficients.flFactor;
                        }
                        else if (m_aflU[0] < 0)
                        {
                            m_aflU[0] = 0f;
                        }
                        // Example: min 20 % gives 51. A PI value of 100 gives 151.
                        m_abU[bOutputChannel] = (Byte)(m_aflU[0] + bMinOutputNeutralZone);
                        m_aflE[1] = m_aflE[0];
                        m_aflU[1] = m_aflU[0];

                        m_clLogFile.WriteLine("PI Control value Channel " + bOutputChannel.ToString() + ": " + m_abU[bOutputChannel].ToString(), LogCategory.DataTelegrams);
                    }
                }//two position control
                else
                {
                    // Inside the band of ±hysteresis the previous output is kept, which gives
                    // two-point switching with memory.
                    if (m_aflE[0] >= m_clHysteresis.flHysteresis)
                    {
                        m_abU[bOutputChannel] = (Byte)(m_clHysteresis.sdwOn);
                    }
                    else if (m_aflE[0] <= -m_clHysteresis.flHysteresis)
                    {
                        m_abU[bOutputChannel] = (Byte)(m_clHysteresis.sdwOff);
                    }
                }

                // Once the output is at or below the minimum, the previous error is cleared so the
                // next PI step starts without it.
                if (m_abU[bOutputChannel] <= bMinOutputNeutralZone)
                {
                    m_aflE[1] = 0;
                }


                if ((m_clThermostatConfiguration.enHeatCool == HeatCool.HeatTwoStage) ||
                    (m_clThermostatConfiguration.enHeatCool == HeatCool.CoolTwoStage))
                {
                    //check lock
                    if (m_boExtendedLock == false)
                    {
                        // flOffset is the unclamped error. Example: gap 1, hysteresis 5 (0.5 K)
                        // switches on at 1.5 K and off at 0.5 K. Between those values the previous
                        // state is kept.
                        if (flOffset >= (Single)(m_clThermostatConfiguration.bLevelGap
                                              + m_clThermostatConfiguration.bHysteresisCh2 / 10f))
                        {
                            m_abU[2] = (Byte)(m_clExtended.sdwOn);
                        }
                        else if (flOffset <= (Single)(m_clThermostatConfiguration.bLevelGap
                                                   - m_clThermostatConfiguration.bHysteresisCh2 / 10f))
                        {
                            m_abU[2] = (Byte)m_clExtended.sdwOff;
                        }
                    }
                    else
                    {
                        // A locked extended step is forced off, regardless of the error.
                        m_abU[2] = (byte)m_clExtended.sdwOff;
                    }
                }
            }
        }
        #endregion

        #region RTU
        private Byte[] abStateToDpt20_102(Configuration.SetPointMode enSetPointMode)
        {

            Byte[] abState = new Byte[] { 0 };
            switch (enSetPointMode)
            {
                case Configuration.SetPointMode.BuildingProtection:
                    abState[0] = 4;
                    break;
                case Configuration.SetPointMode.Comfort:
                    abState[0] = 1;
                    break;
                case Configuration.SetPointMode.ComfortExtension:
                    abState[0] = 1;
                    break;
                case Configuration.SetPointMode.Night:
                    abState[0] = 3;
                    break;
                case Configuration.SetPointMode.StandBy:
                    abState[0] = 2;
                    break;
            }
            return abState;
        }

        /// <summary>
        /// This is the inverse of abStateToDpt20_102. Any value other than 1..4 maps to Off.
        /// </summary>
        private Configuration.SetPointMode enDpt20_102ToState(Byte[] abValue)
        {
            Configuration.SetPointMode enSetPointMode = Configuration.SetPointMode.Off;
            switch (abValue[0])
            {
                case 1:
                    enSetPointMode = Configuration.SetPointMode.Comfort;
                    break;
                case 2:
                    enSetPointMode = Configuration.SetPointMode.StandBy;
                    break;
                case 3:
                    enSetPointMode = Configuration.SetPointMode.Night;
                    break;
                case 4:
                    enSetPointMode = Configuration.SetPointMode.BuildingProtection;
                    break;
            }

            return enSetPointMode;
        }

        private Configuration.SetPointMode enSingleBitObjectsToState(Byte bFirstObjectNr, Byte bObjectNr, Byte[] abObjectValue)
        {
            Byte[] abStates = new byte[4];

            //get statuses for building protection, comfort, standby, night
            for (byte bClassObj = 0; bClassObj < 4; bClassObj++)
            {
                // bObjectNr is absolute, so it is made relative before being compared with the
                // slot index. The slot just received uses the telegram value; the others are read
                // from the BCU.
                if (bObjectNr - (byte)m_clThermostatConfiguration.wObjectReferenceExternal != bClassObj)
                {
                    byte[] bValue = m_clBcuInterface.abGetObjectValue((Byte)(bFirstObjectNr + bClassObj));
                    abStates[bClassObj] = bValue[0];
                }
                else
                {
                    abStates[bClassObj] = abObjectValue[0];
                }
            }

            // Priority, highest first: slot 3 gives Off, slot 2 protection, slot 0 comfort, slot 1
            // night. With no slot set to 1 the result is StandBy.
            if (abStates[3] == 1)
            {
                return Configuration.SetPointMode.Off;
            }
            else if (abStates[2] == 1)
            {
                return Configuration.SetPointMode.BuildingProtection;
            }
            else if (abStates[0] == 1)
            {
                return Configuration.SetPointMode.Comfort;
            }
            else if (abStates[1] == 1)
            {
                return Configuration.SetPointMode.Night;
            }
            return Configuration.SetPointMode.StandBy;
        }

        #endregion

        #region Calculation of Temperature (when sensor is located in the thermostat)

        /// <summary>
        /// log current room temperature
        /// </summary>
        private void LogRoomTemperature()
        {
            // Logging happens every 6th cycle, once a minute.
            if (dwLogDivider > 0)
            {
                dwLogDivider--;
            }

            if (dwLogDivider == 0)
            {
                dwLogDivider = cdwLogDivider;
                UInt32 dwBrightness = DisplayBrightness.GetBrightness();
                // This logs the time elapsed since the last brightness change, not wall-clock
                // time.
                Single flMinutes = (Single)(m_dwTime) / 60f;
                String strOutput = ";" + m_flRoomTemperature.ToString("F1") + ";" + m_flCurrentOffset.ToString("F1") + ";" + flMinutes.ToString("F1") + ";" + dwBrightness.ToString();
                m_clRoomTemperatureLog.WriteLine(strOutput, LogCategory.DataTelegrams);
            }
        }

        /// <summary>
        /// calculates the room temperature using the temperature sensor which is located in the thermostat
        /// </summary>
        private void CalculateTemperature()
        {
            //if external temperture sensor is not used the internal aka inetgral sensor should be used
            if (m_clThermostatConfiguration.boExternalTempSensor == false)
            {
                Single flMeasuredTemperature = m_clExternalTemperatureSensor.GetTemparature();

                //update room temperature in case the sensor did not timeout
                if (flMeasuredTemperature > -19.5)
                {
                    m_flRoomTemperature = flMeasuredTemperature;
                }

                m_clLogFile.WriteLine("Measured External Temperature: " + m_flRoomTemperature.ToString(), LogCategory.DataTelegrams);

                if ((m_boCorrectTemperature == true) && flMeasuredTemperature > -19.5)
                {
                    // The self-heating correction runs before the user offset, and only on a fresh
                    // reading.
                    CorrectTemperature();
                }

                if (m_clThermostatConfiguration.enOffsetSign == OffsetSign.IncreaseValue)
                {
                    // The user offset is configured in tenths of a kelvin. Example: 5 gives 0.5 K.
                    m_flRoomTemperature += (m_clThermostatConfiguration.bTempOffset / 10f);
                }
                else
                {
                    m_flRoomTemperature -= (m_clThermostatConfiguration.bTempOffset / 10f);
                }
            }
            else
            {
                m_flRoomTemperature = m_flRoomTemperatureExternal;
            }

            m_clLogFile.WriteLine("Room Temperature: " + m_flRoomTemperature.ToString("F1"), LogCategory.DataTelegrams);
            if (RoomTemperatureReport != null)
            {
                RoomTemperatureReport(m_flRoomTemperature);
            }

            if (m_clThermostatConfiguration.boExternalTempSensor == false)
            {
                // A new value is sent when it has changed by the configured amount in tenths of a
                // kelvin, or when the cyclic timer has expired. Example: 5 sends on a change of
                // 0.5 K.
                if (((m_clThermostatConfiguration.enDeltaTempAutoSend != DeltaTempAutoSend.Inactive)
                   && (Math.Abs(m_flRoomTemperature - m_flLastSentTemperature)
                                        >= ((byte)m_clThermostatConfiguration.enDeltaTempAutoSend / (10f))))
                   || ((m_clThermostatConfiguration.enTempCycleTime != OutputCycleTime.Inactive)
                   && (m_dwTempOutputTimer == 0)))
                {
                    byte[] abTemp = TypeConversion.abDoubleToByteArrayEIS5(m_flRoomTemperature);
                    m_clBcuInterface.WriteObjectValue(m_clObjNr.bRoomTemperature, abTemp);
                    m_flLastSentTemperature = m_flRoomTemperature;

                    //write temp cycle timer
                    if (m_clThermostatConfiguration.enTempCycleTime != OutputCycleTime.Inactive)
                    {
                        // Any send, including one triggered by a delta, restarts the cyclic timer.
                        m_dwTempOutputTimer = (uint)(((byte)m_clThermostatConfiguration.enTempCycleTime) * 6);
                    }
                }
            }
        }

        /// <summary>
        /// Corrects the temperature with a time and brightness dependend offset.
        /// </summary>
        private void CorrectTemperature()
        {
            //Calculate Steady State Value
            byte bBrightness = (byte)DeviceSettings.DisplayBrightness.GetBrightness();
            // A brightness change starts a new transition from the current offset. The offset then
            // moves smoothly and never jumps.
            if (bBrightness != m_bBrightnessLastCycle)
            {
                if (bBrightness == 0)
                {
                    m_flSteadyStateOffset = m_flBaseOffset;
                }
                else
                {
                    Single flPercentage = bBrightness / 100f;
                    // Example: brightness 50 % gives 5 * 0.5 + 1.3 + 7.8 = 11.6 K. Brightness 0
                    // uses only the base 7.8 K, without the additional offset.
                    m_flSteadyStateOffset = ((m_flFactor * flPercentage) + m_flAdditionalOffset) + m_flBaseOffset;
                }
                m_boOffsetCalculationRunning = true;
                m_flStartOffset = m_flCurrentOffset;
                m_dwTime = 0;
                m_clLogFile.WriteLine("New Steady State Offset: " + m_flSteadyStateOffset.ToString("F1"), LogCategory.DataTelegrams);
            }

            // The brightness is stored after the comparison, so only an actual change restarts the
            // transition.
            m_bBrightnessLastCycle = bBrightness;

            if (m_boOffsetCalculationRunning == true)
            {
                Double flExp = Math.Exp(-(double)m_dwTime / (double)m_dwTau);
                Single flFactor = (Single)flExp;
                // This is a first-order approach: offset(t) = S - (S - start) * exp(-t/tau).
                // Example: S = 11.6, start 7.8, t = 1500 s gives 11.6 - 3.8 * 0.37 = 10.2.
                m_flCurrentOffset = (m_flSteadyStateOffset - (m_flSteadyStateOffset - m_flStartOffset) * flFactor);

                // After 5 tau (7500 s) the remaining gap is under 1 %. The offset snaps to steady
                // state and the calculation stops until the next brightness change.
                if (m_dwTime >= (5 * m_dwTau))
                {
                    m_clLogFile.WriteLine("Offset after 5 tau: " + m_flCurrentOffset.ToString("F1"), LogCategory.DataTelegrams);
                    m_flCurrentOffset = m_flSteadyStateOffset;
                    m_boOffsetCalculationRunning = false;
                }
                Single flMinutes = (Single)(m_dwTime) / 60f;
                m_clLogFile.WriteLine("Current Offset: " + m_flCurrentOffset.ToString("F1") + " t: " + flMinutes.ToString("F1") + "min", LogCategory.DataTelegrams);
                // Time advances by 10 s per cycle.
                m_dwTime += m_csdwCycleTime / 1000;
            }
            //Correct Temperature
            m_flRoomTemperature = (m_flRoomTemperature - m_flCurrentOffset);
        }

        /// <summary>
        /// save the current offset before the application is closed
        /// </summary>
        ~Thermostat()
        {
            // The file is rewritten with a single line. The constructor reads this line back to
            // restore the offset on the next start.
            m_clCurrentOffsetLog.Clear();
            String strOutput = ";" + m_flCurrentOffset.ToString("F1");
            m_clCurrentOffsetLog.WriteLine(strOutput, LogCategory.DataTelegrams);
        }
        #endregion
    }
}
