using System.Windows.Forms;
using TemperatureControl;

namespace GUI
{
    /// <summary>
    ///  Proxy class for thermostat related queries and events. If any thermostat event is received, it
    /// will be delegated to the UI thread.
    /// </summary>
    internal class ThermostatProxy
    {
        /// <summary>
        /// These events are raised only on the start page's UI thread, through the BeginInvoke
        /// handlers below.
        /// </summary>
        public event Thermostat.ThermostatModeDelegate RegulatorStateChanged;
        public event Thermostat.SetPointModeDelegate SetPointModeChange;
        public event Thermostat.TemperatureValueDelegate RoomTemperatureReport;
        public event Thermostat.SetPointsDelegate BaseSetPointChanged;

        /// <summary>
        /// Stub that always reports Off.
        /// </summary>
        public Thermostat.RegulatorMode enGetRegulatorMode()
        {
            return Thermostat.RegulatorMode.Off;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ThermostatProxy()
        {
        }

        /// <summary>
        /// Thermostat's set point mode chanted (needed to fire the event in thread Page::Run
        /// </summary>
        /// <param name="enSetPointMode"></param>
        private void FireSetPointModeChange(Configuration.SetPointMode enSetPointMode)
        {
            // Runs on the UI thread through BeginInvoke; subscribers are checked again at this
            // point, since they may have detached while the call was queued.
            if (SetPointModeChange != null)
            {
                SetPointModeChange(enSetPointMode);
            }
        }

        /// <summary>
        /// Thermostat's regulator state changed (needed to fire the event in thread Page::Run).
        /// </summary>
        /// <param name="enRegulatorMode"></param>
        private void FireRegulatorStateChange(Thermostat.RegulatorMode enRegulatorMode)
        {
            if (RegulatorStateChanged != null)
            {
                RegulatorStateChanged(enRegulatorMode);
            }
        }

        /// <summary>
        /// Thermostat's base set point changed (needed to fire the event in thread Page::Run).
        /// </summary>
        /// <param name="clNominalTemperatures"></param>
        private void FireBaseSetPointChanged(Thermostat.NominalTemperatures clNominalTemperatures)
        {
            if (BaseSetPointChanged != null)
            {
                BaseSetPointChanged(clNominalTemperatures);
            }
        }

        #region Thermostat event handlers that will delegate into UI thread

        /// <summary>
        /// SetPointModeChange event received
        /// </summary>
        /// <param name="enSetPointMode"></param>
        private void m_clThermostat_SetPointModeChange(Configuration.SetPointMode enSetPointMode)
        {
            // BeginInvoke queues the call and returns at once, so the thermostat thread never
            // waits for the UI. It needs Program.clStartPage to exist with a window handle.
            Program.clStartPage.BeginInvoke(new Thermostat.SetPointModeDelegate(FireSetPointModeChange),
                                            new object[1] { enSetPointMode });
        }

        /// <summary>
        /// RegulatorState event received
        /// </summary>
        /// <param name="enRegulatorMode"></param>
        private void m_clThermostat_RegulatorModeChanged(Thermostat.RegulatorMode enRegulatorMode)
        {
            // The mode is passed as a boxed argument in the object array; the delegate type must
            // match FireRegulatorStateChange's signature, or the invoke fails at run time.
            Program.clStartPage.BeginInvoke(new Thermostat.ThermostatModeDelegate(FireRegulatorStateChange),
                                            new object[1] { enRegulatorMode });
        }

        /// <summary>
        /// BaseSetPoint event received.
        /// </summary>
        /// <param name="clNominalTemperatures"></param>
        private void m_clThermostat_BaseSetPointChanged(Thermostat.NominalTemperatures clNominalTemperatures)
        {
            // Only the reference is queued, so the UI sees whatever state the object has when the
            // call runs.
            Program.clStartPage.BeginInvoke(new Thermostat.SetPointsDelegate(FireBaseSetPointChanged),
                                            new object[1] { clNominalTemperatures });
        }

        #region Temperature report (needed to fire event in thread Page::Run

        /// <summary>
        /// Raised on the UI thread after the queued BeginInvoke from
        /// m_clThermostat_RoomTemperatureReport runs.
        /// </summary>
        private void ReportRoomTemperature(float flTemperature)
        {
            if (RoomTemperatureReport != null)
            {
                RoomTemperatureReport(flTemperature);
            }
        }
        #endregion

        /// <summary>
        /// RoomTemperature event received.
        /// </summary>
        /// <param name="flTemperature"></param>
        private void m_clThermostat_RoomTemperatureReport(float flTemperature)
        {
            // The float is boxed into the argument array and unboxed when the delegate runs on the
            // UI thread.
            Program.clStartPage.BeginInvoke(new Thermostat.TemperatureValueDelegate(ReportRoomTemperature),
                                            new object[1] { flTemperature });
        }
        #endregion
        #region Public queries to thermostat implementation
        /// <summary>
        /// Query to thermostat
        /// </summary>
        /// <param name="enSetPointMode"></param>
        public void SetSetPointMode(Configuration.SetPointMode enSetPointMode)
        {
        }

        /// <summary>
        /// Query to thermostat
        /// </summary>
        /// <param name="enRegulatorMode"></param>
        /// <param name="enSetPointMode"></param>
        /// <param name="flTemperature"></param>
        public void SetTemperature(Thermostat.RegulatorMode enRegulatorMode, Configuration.SetPointMode enSetPointMode, float flTemperature)
        {
        }

        /// <summary>
        /// Query to thermostat
        /// </summary>
        /// <param name="enRegulatorMode"></param>
        /// <returns></returns>
        public Thermostat.NominalTemperatures clGetTemperatures(Thermostat.RegulatorMode enRegulatorMode)
        {
            // Stub that returns a default instance whatever mode is passed.
            return new Thermostat.NominalTemperatures();
        }
        #endregion
    }
}
