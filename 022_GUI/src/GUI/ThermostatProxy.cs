using System.Windows.Forms;
using GUIControls;
using TemperatureControl;
using Configuration;
using Thermostat = TemperatureControl.Thermostat;

namespace GUI
{
    //Wraps Thermostat object and event of thermostat into a multithreadinglevel. Prevents from cross multithreading exceptions
    //Look at Program.clStartPage for information
    class ThermostatProxy
    {
        /// <summary>
        /// Uses the shared Program.clThermostat instance, which must already exist when the proxy
        /// is created, or the subscriptions throw.
        /// </summary>
        private Thermostat m_clThermostat;

        public float flNominalBase
        {
            get { return m_clThermostat.flNominalBase; }
        }

        /// <summary>
        /// These events are raised only on the UI thread of Program.clStartPage, so handlers may
        /// touch controls directly.
        /// </summary>
        public event Thermostat.ThermostatModeDelegate RegulatorStateChanged;
        public event Thermostat.SetPointModeDelegate SetPointModeChange;
        public event Thermostat.TemperatureValueDelegate RoomTemperatureReport;
        public event Thermostat.SetPointsDelegate BaseSetPointChanged;

        /// <summary>
        /// The proxy never unsubscribes, so the thermostat keeps a reference to every proxy
        /// created.
        /// </summary>
        public ThermostatProxy()
        {
            this.m_clThermostat = Program.clThermostat;

            //Subscribe to a thermostat events.
            m_clThermostat.RoomTemperatureReport += new Thermostat.TemperatureValueDelegate(m_clThermostat_RoomTemperatureReport);
            m_clThermostat.BaseSetPointChanged += new Thermostat.SetPointsDelegate(m_clThermostat_BaseSetPointChanged);
            m_clThermostat.RegulatorStateChanged += new Thermostat.ThermostatModeDelegate(m_clThermostat_RegulatorStateChange);
            m_clThermostat.SetPointModeChange += new Thermostat.SetPointModeDelegate(m_clThermostat_SetPointModeChange);
        }

        /// <summary>
        /// Gets the current regulator mode.
        /// </summary>
        /// <returns>The current regulator mode.</returns>
        public Thermostat.RegulatorMode enGetRegulatorMode()
        {
            return m_clThermostat.enGetRegulatorMode();
        }

        public void SetSetPointMode(SetPointMode enSetPointMode)
        {
            m_clThermostat.SetSetPointMode(enSetPointMode);
        }

        /// <summary>
        /// Retrieves nominal temperatures for base and comfort setpoints.
        /// </summary>
        /// <returns>Nominal temperatures in an object.</returns>
        public Thermostat.NominalTemperatures clGetTemperatures(Thermostat.RegulatorMode enRegulatorMode)
        {
            // Pass on the request to actual thermostat object.
            return m_clThermostat.clGetTemperatures(enRegulatorMode);
        }

        /// <summary>
        /// Sets the nominal temperature of a setpoint mode
        /// </summary>
        /// <param name="enRegulatorMode">Regulator mode</param>
        /// <param name="enSetPointMode">Setpoint mode</param>
        /// <param name="flTemperature">Nominal temperature</param>
        public void SetTemperature(Thermostat.RegulatorMode enRegulatorMode, SetPointMode enSetPointMode, float flTemperature)
        {
            // Pass on the request to actual thermostat object.
            m_clThermostat.SetTemperature(enRegulatorMode, enSetPointMode, flTemperature);
        }


        // Methods which actually fires off the events.
        private void FireSetPointModeChange(SetPointMode enSetPointMode)
        {
            if (SetPointModeChange != null)
                SetPointModeChange(enSetPointMode);
        }
        private void FireRegulatorStateChange(Thermostat.RegulatorMode enRegulatorState)
        {
            if (RegulatorStateChanged != null)
                RegulatorStateChanged(enRegulatorState);
        }
        private void FireBaseSetPointChanged(Thermostat.NominalTemperatures clNominalTemperatures)
        {
            if (BaseSetPointChanged != null)
                BaseSetPointChanged(clNominalTemperatures);
        }
        private void FireReportRoomTemperature(float flTemperature)
        {
            if (RoomTemperatureReport != null)
                RoomTemperatureReport(flTemperature);
        }

        // Received when thermostat fires an event.
        private void m_clThermostat_SetPointModeChange(SetPointMode enSetPointMode)
        {
            // BeginInvoke queues the call on the UI thread and returns at once, so the thermostat
            // thread never waits for the UI. It requires clStartPage's handle to exist, and events
            // are raised later, in posting order.
            Program.clStartPage.BeginInvoke(new Thermostat.SetPointModeDelegate(this.FireSetPointModeChange), new object[] { enSetPointMode });
        }
        private void m_clThermostat_RegulatorStateChange(Thermostat.RegulatorMode enRegulatorState)
        {
            Program.clStartPage.BeginInvoke(new Thermostat.ThermostatModeDelegate(this.FireRegulatorStateChange), new object[] { enRegulatorState });
        }
        private void m_clThermostat_BaseSetPointChanged(Thermostat.NominalTemperatures clNominalTemperatures)
        {
            Program.clStartPage.BeginInvoke(new Thermostat.SetPointsDelegate(this.FireBaseSetPointChanged), new object[] { clNominalTemperatures });
        }
        private void m_clThermostat_RoomTemperatureReport(float flTemperature)
        {
            // The float is boxed into the argument array; the value is passed by copy, so later
            // readings do not change a queued report.
            Program.clStartPage.BeginInvoke(new Thermostat.TemperatureValueDelegate(this.FireReportRoomTemperature), new object[] { flTemperature });
        }
    }
}
