/*
 * Watches the state machine and the Bcu interface through their heartbeat events. Each heartbeat
 * sets that part's running flag, and each Trigger call checks both flags and then clears them. If
 * either part sent no heartbeat since the previous successful Trigger, a warning is logged for it
 * and Program.WatchdogForce(false) is called. The flags are set only by the heartbeat handlers and
 * cleared only by Trigger, so Trigger is meant to be called repeatedly.
 */
using FileHandling.Logging;
using VisualStateInterface;
using BcuInterfacing;

namespace GUI
    {
    class Watchdog
        {
        #region ------------------ Module variables ------------------

        private bool m_boVisualStateRunning;
        private int m_sdwVisualStatePeriod;

        private bool m_boBcuInterfaceRunning;
        private int m_sdwBcuInterfacePeriod;

        #endregion ------------------ Module variables ------------------
        #region ------------------ Constructor ------------------

        public Watchdog()
            {
            Program.clStateMachine.HeartBeat += new VisualStateInterface.HeartBeatDelegate(clStateMachine_HeartBeat);
            Program.clBcuInterface.HeartBeat += new BcuInterfacing.HeartBeatDelegate(clBcuInterface_HeartBeat);
            }

        #endregion ------------------ Constructor ------------------
        #region ------------------ Public Methods  ------------------

        public void Trigger()
            {
            // Stays true only when both heartbeats were seen; each missing one sets it to false.
            bool boBigError = true;
            if (m_boVisualStateRunning == false)
                {
                Program.clLogFile.WriteLine("State Machine is not running!", LogCategory.Warning);
                boBigError = false;
                }
            if (m_boBcuInterfaceRunning == false)
                {
                Program.clLogFile.WriteLine("Bcu Interface is not running!", LogCategory.Warning);
                boBigError = false;
                }

            if (boBigError == true)
                {
                // Clearing both flags means the next Trigger passes only if both heartbeats arrive
                // again in between.
                m_boVisualStateRunning = false;
                m_boBcuInterfaceRunning = false;
                }
            else
                {
                // The flags are not cleared on this path, so a part that did send a heartbeat
                // still counts as running at the next Trigger.
                Program.clLogFile.WriteLine("Force Watchdog", LogCategory.Warning);

                Program.WatchdogForce(false);
                } 
            }
        #endregion ------------------ Public Methods  ------------------

        private void clStateMachine_HeartBeat(int sdwPeriod)
            {
            m_boVisualStateRunning = true;
            m_sdwVisualStatePeriod = sdwPeriod;
            }
        private void clBcuInterface_HeartBeat(int sdwPeriod)
            {
            m_boBcuInterfaceRunning = true;
            m_sdwBcuInterfacePeriod = sdwPeriod;

            }
        }
    }
