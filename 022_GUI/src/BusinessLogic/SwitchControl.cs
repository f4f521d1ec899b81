/*
 * Turns mouse-driven stepping of a three-position switch into a write to the bus. The constructor
 * takes the configuration and the TButton from the GUI button, hooks the mouse, send and
 * bus-update events, and creates both timers disabled (due time and period -1). Each Step moves
 * m_bState by one with wraparound, shows it on the multi-state view and restarts a one-shot 1000
 * ms send timeout. SendValue maps the position to one byte, returns the state to Idle and writes
 * that byte to the external object.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Xml.Serialization;

using GUI;
using Configuration;
using TableManagement;
using FileHandling;
using AlarmHandling;
using Timing;
using UserExceptions;
using Commissioning;

namespace BusinessLogic
{
    public class SwitchControl : ContainerControl
    {
        /// <summary>
        /// Valid positions are 0 through 2. ConvertToDPT2_001 throws for anything else.
        /// </summary>
        protected const byte m_cbFirstState = 0;
        protected const byte m_cbLastState = 2;
        protected byte m_bState;

        protected GUISwitchControlButton m_clGUISwitchControlButton;
        protected TButton m_clSwitchControlButton;
        protected Configuration.SwitchControl m_clConfigSwitchControl;

        public SwitchControl(GUISwitchControlButton clGUISwitchControlButton)
        {
            // m_clGUIButton, m_enState and both timers are fields inherited from ContainerControl;
            // this constructor only assigns them.
            m_clGUIButton = clGUISwitchControlButton;

            m_clGUISwitchControlButton = clGUISwitchControlButton;
            m_clConfigSwitchControl = clGUISwitchControlButton.clSwitchControl;
            m_clSwitchControlButton = (TButton) clGUISwitchControlButton.Tag;

            m_clGUISwitchControlButton.MouseDown += new MouseEventHandler(OnMouseDown);
            m_clGUISwitchControlButton.MouseUp += new MouseEventHandler(OnMouseUp);
            m_clGUISwitchControlButton.SendValue += new GUISwitchControlButton.SendValueDelegate(m_clGUISwitchControlButton_SendValue);
            m_clGUISwitchControlButton.clGUIMultiState.boBusUpdateEnabled += new GUIMultiState.boBusUpdateEnabledDelegate(clGUIMultiState_boBusUpdateEnabled);

            m_clStepTimer = new System.Threading.Timer(new System.Threading.TimerCallback(StepTimerElapsed), null, -1, -1);
            m_clSendTimeout = new System.Threading.Timer(new System.Threading.TimerCallback(SendTimeoutElapsed), null, -1, -1);
        }

        private void m_clGUISwitchControlButton_SendValue()
        {
            SendValue();
        }

        private bool clGUIMultiState_boBusUpdateEnabled(GUIMultiState clGUIMultiState)
        {
            // The multi-state view gets this answer through its boBusUpdateEnabled event. It is
            // true only while the state is Idle.
            return m_enState == State.Idle;
        }

        protected override void Step()
        {
            switch (m_enState)
            {
                case State.Increment:
                    // Increment wraps around, so from 2 the next step goes back to 0.
                    if (m_bState < m_cbLastState)
                        m_bState++;
                    else
                        m_bState = m_cbFirstState;

                    m_clGUISwitchControlButton.clGUIMultiState.SetState(m_bState);

                    break;

                case State.Decrement:
                    // Decrement first clamps an out-of-range value down to 2. It then steps down,
                    // wrapping from 0 to 2.
                    if (m_bState > m_cbLastState)
                        m_bState = m_cbLastState;

                    if (m_bState > m_cbFirstState)
                        m_bState--;
                    else
                        m_bState = m_cbLastState;


                    m_clGUISwitchControlButton.clGUIMultiState.SetState(m_bState);

                    break;
            }


            // The one-shot timer is restarted on every step, so it fires only 1000 ms after the
            // last step.
            m_clSendTimeout.Change(1000, -1);
        }

        protected override void SendValue()
        {
            try
            {

                byte[] abValue = new byte[1] { ConvertToDPT2_001() };
                // Setting Idle here ends the stepping phase, even when the reference is 0xFFFF and
                // nothing is written.
                m_enState = State.Idle;

                // 0xFFFF marks an unset object reference. Any other value is cast to byte, so only
                // its low byte is used as the object number.
                if (m_clConfigSwitchControl.wObjectReferenceExternal != 0xFFFF)
                {
                    Program.clBcuInterface.WriteObjectValue((byte)m_clConfigSwitchControl.wObjectReferenceExternal, abValue);
                }
            }
            catch (Exception e)
            {
                // Every exception is wrapped in a BusinessLogicException, including the
                // invalid-state one from ConvertToDPT2_001.
                throw new BusinessLogicException("Unexpected Exception in m_clSendTimeout: Check inner Exception for details", e);
            }
        }

        private byte ConvertToDPT2_001()
        {
            // Position 0 maps to 3, 1 to 2 and 2 to 0. The initial 2 is always overwritten, or the
            // method throws.
            byte bDPT2_001 = 2;

            switch (m_bState)
            {
                // off
                case 0x00:
                    bDPT2_001 = 3;
                    break;

                // neutral
                case 0x01:
                    bDPT2_001 = 2;
                    break;

                // on
                case 0x02:
                    bDPT2_001 = 0;
                    break;

                default:
                    throw new BusinessLogicException("Invalid State: " + m_bState.ToString() + " in the function ConvertToDPT2_001");
            }

            return bDPT2_001;
        }
    }
}
