/*
 * Steps a thermostat mode selector through a cycle whose length depends on the configured active
 * modes, and sends the chosen mode to the bus. The constructor wires the same mouse, send and
 * bus-update hooks as the other controls, creates both timers disabled, and sets the upper bound
 * of the cycle. Each Step moves m_bState with wraparound, updates the multi-state view and
 * restarts a one-shot 1000 ms send timeout. SendValue either writes one encoded byte to the
 * external object, or writes up to three single bytes to that object and the next two, depending
 * on the configured output type.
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
    public class ThermostatControl : ContainerControl
    {
        /// <summary>
        /// m_bFirstState is never assigned, so the cycle always starts at 0. m_bLastState is
        /// replaced in the constructor according to the active modes.
        /// </summary>
        protected byte m_bFirstState;
        protected byte m_bLastState =1;
        protected byte m_bState;

        protected GUIThermostatControlButton m_clGUIthermostatControlButton;
        protected TButton m_clThermostatControlButton;
        protected Configuration.ThermostatControl m_clConfigThermostatControl;

        public ThermostatControl(GUIThermostatControlButton clGUIThermostatControlButton)
        {

            // m_clGUIButton, m_enState and both timers come from ContainerControl.
            m_clGUIButton = clGUIThermostatControlButton;

            m_clGUIthermostatControlButton = clGUIThermostatControlButton;
            m_clConfigThermostatControl = clGUIThermostatControlButton.clThermostatControl;
            m_clThermostatControlButton = (TButton)clGUIThermostatControlButton.Tag;

            m_clGUIthermostatControlButton.MouseDown += new MouseEventHandler(OnMouseDown);
            m_clGUIthermostatControlButton.MouseUp += new MouseEventHandler(OnMouseUp);
            m_clGUIthermostatControlButton.ValueSend += new GUIThermostatControlButton.SendValueDelegate(m_clGUIthermostatControlButton_ValueSend);
            m_clGUIthermostatControlButton.clGUIMultiState.boBusUpdateEnabled += new GUIMultiState.boBusUpdateEnabledDelegate(clGUIMultiState_boBusUpdateEnabled);

            m_clStepTimer = new System.Threading.Timer(new System.Threading.TimerCallback(StepTimerElapsed), null, -1, -1);
            m_clSendTimeout = new System.Threading.Timer(new System.Threading.TimerCallback(SendTimeoutElapsed), null, -1, -1);

            // This sets the upper bound of the cycle. All gives states 0 to 3, StandByComfort 0 to
            // 1, and StandByComfortFreezeProtection 0 to 2. Any other mode keeps the field
            // initializer value 1.
            switch (m_clConfigThermostatControl.enActiveThermostatModes)
            {
                case ActiveThermostatModes.All:
                    m_bLastState = 3;
                    break;
                case ActiveThermostatModes.StandByComfort:
                    m_bLastState = 1;
                    break;
                case ActiveThermostatModes.StandByComfortFreezeProtection:
                    m_bLastState = 2;
                    break;
            }

        }
        private void m_clGUIthermostatControlButton_ValueSend()
        {
            SendValue();
        }

        private bool clGUIMultiState_boBusUpdateEnabled(GUIMultiState clGUIMultiState)
        {
            // The answer goes to the multi-state view's boBusUpdateEnabled event. It is true only
            // while Idle.
            return m_enState == State.Idle;
        }

        protected override void Step()
        {
            switch (m_enState)
            {
                case State.Increment:
                    // Wraps from m_bLastState back to 0. For example, with StandByComfort the
                    // sequence is 0, 1, 0, 1.
                    if (m_bState < m_bLastState)
                        m_bState++;
                    else
                        m_bState = m_bFirstState;

                    m_clGUIthermostatControlButton.clGUIMultiState.SetState(m_bState);

                    break;

                case State.Decrement:
                    // The clamp handles a state left above the current upper bound before stepping
                    // down. From 0 the state wraps to m_bLastState.
                    if (m_bState > m_bLastState)
                        m_bState = m_bLastState;

                    if (m_bState > m_bFirstState)
                        m_bState--;
                    else
                        m_bState = m_bLastState;


                    m_clGUIthermostatControlButton.clGUIMultiState.SetState(m_bState);

                    break;
            }


            // Restarting the one-shot timer on every step means it fires only 1000 ms after the
            // last step.
            m_clSendTimeout.Change(1000, -1);
        }

        protected override void SendValue()
        {
            try
            {
                // one is a byte, so wObjectReferenceExternal + one and + 2*one address the next
                // two object numbers. The sums are cast to byte, keeping the low byte.
                Byte one = 1;

                byte[] abValue = new byte[1];

                m_enState = State.Idle;

                if (m_clConfigThermostatControl.wObjectReferenceExternal != 0xFFFF)
                {
                    // Konnex output writes a single byte at the external reference. SingleObjects
                    // output writes up to three bytes, at that reference and the next two.
                    if (m_clConfigThermostatControl.enThermostatOutputObjects == ThermostatInputObjects.Konnex)                    
                    {
                        abValue[0] = ConvertToDPT20_102();

                        Program.clBcuInterface.WriteObjectValue((byte)m_clConfigThermostatControl.wObjectReferenceExternal, abValue);
                    }
                    else if (m_clConfigThermostatControl.enThermostatOutputObjects == ThermostatInputObjects.SingleObjects)
                    {
                        byte[] abValues = ConvertToSingleBitObjects();
                        // An entry of 2 from ConvertToSingleBitObjects means that object is not
                        // written. For example, state 1 gives {1,2,0}: 1 goes to the reference,
                        // reference+1 is skipped, and 0 goes to reference+2.
                        if (abValues[0]!=2)
                        {
                            // The same one-byte abValue is reused, refilled just before each
                            // write.
                            abValue[0] = abValues[0];
                            Program.clBcuInterface.WriteObjectValue((byte)m_clConfigThermostatControl.wObjectReferenceExternal, abValue);
                        }
                        if (abValues[1] != 2)
                        {
                            abValue[0] = abValues[1];
                            Program.clBcuInterface.WriteObjectValue((byte)(m_clConfigThermostatControl.wObjectReferenceExternal+one), abValue);
                        }
                        if (abValues[2] != 2)
                        {
                            abValue[0] = abValues[2];
                            Program.clBcuInterface.WriteObjectValue((byte)(m_clConfigThermostatControl.wObjectReferenceExternal+2*one), abValue);
                        }
                    }
                    else
                    {
                        // This throw is caught below and wrapped again, so callers see it as the
                        // inner exception.
                        throw new BusinessLogicException("Unknown Output Object Type " + m_clConfigThermostatControl.enThermostatOutputObjects.ToString() + "detected in ThermostatContro.SendValue!");
                    }
                }

                
            }
            catch (Exception e)
            {
                throw new BusinessLogicException("Unexpected Exception in m_clSendTimeout: Check inner Exception for details", e);
            }
        }

        private byte[] ConvertToSingleBitObjects()
        {
            // Each entry is the byte for one of three consecutive objects, with 2 meaning skip.
            // State 0 writes 0 to all three objects.
            byte[] abSingleBit = new byte[3];

            switch (m_bState)
            {
                // do nothing
                case 0x00:
                    abSingleBit[0] = 0;
                    abSingleBit[1] = 0;
                    abSingleBit[2] = 0;
                    break;

                // cooling
                case 0x01:
                    abSingleBit[0] = 1;
                    abSingleBit[1] = 2;
                    abSingleBit[2] = 0;
                    break;

                // heating
                case 0x02:
                    abSingleBit[0] = 2;
                    abSingleBit[1] = 2;
                    abSingleBit[2] = 1;
                    break;

                // No effect
                case 0x03:
                    abSingleBit[0] = 0;
                    abSingleBit[1] =  1;
                    abSingleBit[2] = 0;
                    break;

                default:
                    throw new BusinessLogicException("Invalid State: " + m_bState.ToString() + " in the function ThermostatContro.ConvertToSingleBitObjects");

            }

            return abSingleBit; 
        }


        private byte ConvertToDPT20_102()
        {
            byte bDPT20_102 = 2;

            // State 0 maps to 2, 1 to 1, 2 to 4 and 3 to 3. Any state above 3 throws.
            switch (m_bState)
            {
                // do nothing
                case 0x00:
                    bDPT20_102 = 2;
                    break;

                // cooling
                case 0x01:
                    bDPT20_102 = 1;
                    break;

                // heating
                case 0x02:
                    bDPT20_102 = 4;
                    break;

                // No effect
                case 0x03:
                    bDPT20_102 = 3;
                    break;
                    
                default:
                    throw new BusinessLogicException("Invalid State: " + m_bState.ToString() + " in the function ThermostatContro.ConvertToDPT20_102");

            }

            return bDPT20_102; 
        }
    }
}
