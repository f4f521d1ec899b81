/*
 * Lets the user step a number or a time of day up and down within configured limits, then sends
 * the encoded value to the bus. The constructor shows the scaled initial value, hooks the mouse
 * and bus-update events, and creates both timers disabled. On mouse down while Idle, the current
 * view value is copied into m_dValue or m_stTime. Each Step then moves that value by flStepSize,
 * clamped to the limits, with times rounded to the half hour, and restarts a one-shot 1000 ms send
 * timeout. SendValue scales and encodes m_dValue, returns to Idle, updates the view with the bytes
 * and writes them to the external object.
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
    public class ValueSet : ContainerControl
    {
        /// <summary>
        /// m_dValue holds the numeric value being stepped and m_stTime the time value. Which one is
        /// used depends on whether the view's datapoint type is Time.
        /// </summary>
        protected double m_dValue;
		protected DateTime m_stTime;

        protected GUIValueSetButton m_clGUIValueSetButton;
        protected TButton m_clValueSetButton;
        protected Configuration.ValueSet m_clConfigValueSet;

        public ValueSet(GUIValueSetButton clGUIValueSetButton)
        {
            m_clGUIButton = clGUIValueSetButton;

            m_clGUIValueSetButton = clGUIValueSetButton;
            m_clConfigValueSet = clGUIValueSetButton.clValueSet;
            m_clValueSetButton = (TButton) clGUIValueSetButton.Tag;

            // The initial value is scaled as value * flFactor + flOffset before encoding. For
            // example, initial 20, factor 0.5 and offset 1 give 11. The view receives both the
            // unscaled initial value and the encoded bytes.
            double dValue = m_clConfigValueSet.flInitialValue * m_clConfigValueSet.flFactor + m_clConfigValueSet.flOffset;
            byte[] abValue = GUI.GUI.abDoublToKnxDpt(dValue ,
                                                     m_clConfigValueSet.enDatapointType,
                                                     m_clConfigValueSet.enViewFormat);
            m_clGUIValueSetButton.clGUIValueView.SetInitialValue(m_clConfigValueSet.flInitialValue, abValue);

            m_clGUIValueSetButton.MouseDown += new MouseEventHandler(OnMouseDown);
            m_clGUIValueSetButton.MouseUp += new MouseEventHandler(OnMouseUp);
            m_clGUIValueSetButton.clGUIValueView.boBusUpdateEnabled += new GUIValueView.boBusUpdateEnabledDelegate(clValueView_boBusUpdateEnabled);

            m_clStepTimer = new System.Threading.Timer(new System.Threading.TimerCallback(StepTimerElapsed), null, -1, -1);
            m_clSendTimeout = new System.Threading.Timer(new System.Threading.TimerCallback(SendTimeoutElapsed), null, -1, -1);
        }

        public byte[] abToByteArray()
        {
            // The same scaling as in the constructor is applied to the current m_dValue. A
            // GUIException from the encoder passes through; any other exception is wrapped in a
            // GUIException.
            try
            {
                double dInternalValue = m_dValue * m_clConfigValueSet.flFactor + m_clConfigValueSet.flOffset;
                byte[] abValue = GUI.GUI.abDoublToKnxDpt(dInternalValue, 
                                                         m_clConfigValueSet.enDatapointType,
                                                         m_clConfigValueSet.enViewFormat);

                return abValue;
            }
            catch (GUIException e) { throw e; }
            catch (Exception e) { throw new GUIException("Unexcpected Exception in ValueView.ToFloat ", e); }
        }

        private bool clValueView_boBusUpdateEnabled(GUIValueView clGUIValueView)
        {
            // The answer goes to the value view's boBusUpdateEnabled event. It is true only while
            // Idle.
            return m_enState == State.Idle;
        }

        protected override void OnMouseDown(object sender, MouseEventArgs e)
        {
            // The value is copied from the view only when Idle, so a press starts stepping from
            // what is shown. During stepping, the working value is kept.
            if (m_enState == State.Idle)
            {
                if (m_clGUIValueSetButton.clGUIValueView.enDatapointType == Configuration.DataPointTypeValueView.Time)
                {
                    m_stTime = m_clGUIValueSetButton.clGUIValueView.stGetInternalValue();
                }
                else
                {
                    m_dValue = m_clGUIValueSetButton.clGUIValueView.dGetInternalValue();
                }
            }

            base.OnMouseDown(sender, e);
        }

        protected override void Step()
        {
            if (m_clGUIValueSetButton.clGUIValueView.enDatapointType == Configuration.DataPointTypeValueView.Time)
            {
                // Limits and step size are in hours and are converted to 100 ns ticks (hours *
                // 3600 * 10^7). The limits are offsets from the current time. For example,
                // flLowerLimit 0, flUpperLimit 24 and flStepSize 0.5 allow now to now + 24 h in
                // 30-minute steps.
                DateTime stLowerLimit = DateTime.Now + new TimeSpan((long)(m_clConfigValueSet.flLowerLimit * 60 * 60 * 10000000.0));
                DateTime stUpperLimit = DateTime.Now + new TimeSpan((long)(m_clConfigValueSet.flUpperLimit * 60 * 60 * 10000000.0));
                TimeSpan stStepSize = new TimeSpan((long)(m_clConfigValueSet.flStepSize * 60 * 60 * 10000000.0));

                switch (m_enState)
                {
                    case State.Increment:
                        // A time below the lower limit is first raised to it. Then the step is
                        // added, or the result is clamped to the upper limit.
                        if (m_stTime < stLowerLimit)
                        {
                            m_stTime = stLowerLimit;
                        }

                        if (m_stTime + stStepSize < stUpperLimit)
                        {
                            m_stTime += stStepSize;
                        }
                        else
                        {
                            m_stTime = stUpperLimit;
                        }

                        // Rounding runs after the clamp.
                        RoundToHalfAnHour();
                        m_clGUIValueSetButton.clGUIValueView.SetValue(m_stTime);

                        break;

                    case State.Decrement:
                        // Mirror of increment: a time above the upper limit is first lowered to
                        // it, then the step is subtracted or the result is clamped to the lower
                        // limit.
                        if (m_stTime > stUpperLimit)
                        {
                            m_stTime = stUpperLimit;
                        }

                        if (m_stTime - stStepSize > stLowerLimit)
                        {
                            m_stTime -= stStepSize;
                        }
                        else
                        {
                            m_stTime = stLowerLimit;
                        }

                        RoundToHalfAnHour();
                        m_clGUIValueSetButton.clGUIValueView.SetValue(m_stTime);

                        break;
                }
            }
            else
            {
                switch (m_enState)
                {
                    case State.Increment:
                        // Example: with limits 0 and 10, step 0.5 and value 9.8, 9.8 + 0.5 is not
                        // below 10, so the value becomes 10.
                        if (m_dValue < m_clConfigValueSet.flLowerLimit)
                        {
                            m_dValue = m_clConfigValueSet.flLowerLimit;
                        }

                        if (m_dValue + m_clConfigValueSet.flStepSize < m_clConfigValueSet.flUpperLimit)
                        {
                            m_dValue += m_clConfigValueSet.flStepSize;
                        }
                        else
                        {
                            m_dValue = m_clConfigValueSet.flUpperLimit;
                        }

                        m_clGUIValueSetButton.clGUIValueView.SetValue(m_dValue);

                        break;

                    case State.Decrement:
                        if (m_dValue > m_clConfigValueSet.flUpperLimit)
                        {
                            m_dValue = m_clConfigValueSet.flUpperLimit;
                        } 
                        
                        // For example, value 0.3 with step 0.5 and lower limit 0 becomes 0 rather
                        // than going below the limit.
                        if (m_dValue - m_clConfigValueSet.flStepSize > m_clConfigValueSet.flLowerLimit)
                        {
                            m_dValue -= m_clConfigValueSet.flStepSize;
                        }
                        else 
                        {
                            m_dValue = m_clConfigValueSet.flLowerLimit;
                        }

                        m_clGUIValueSetButton.clGUIValueView.SetValue(m_dValue);

                        break;
                }
            }

            // Control.Invoke runs OnValueChanged on the thread that owns the button's handle and
            // waits for it to finish. m_dValue is the argument in both modes.
            m_clGUIValueSetButton.Invoke(new GUIValueSetButton.ValueChangedDelegate(
                m_clGUIValueSetButton.OnValueChanged), new object[]{m_dValue});

            // Restarting the one-shot timer on every step means it fires only 1000 ms after the
            // last step.
            m_clSendTimeout.Change(1000, -1);
        }

        /// <summary>
        /// Rounds the minutes to the nearest half hour and sets the seconds to 15. For example,
        /// 10:14 gives 10:00:15, 10:44 gives 10:30:15 and 10:50 gives 11:00:15. AddHours lets 23:50
        /// roll over into the next day.
        /// </summary>
        private void RoundToHalfAnHour()
        {
            DateTime stTime = m_stTime;
            if(stTime.Minute < 15) {
                m_stTime = new DateTime(stTime.Year, stTime.Month, stTime.Day, stTime.Hour, 00, 15);
            }
            else if(stTime.Minute < 45) {
                m_stTime = new DateTime(stTime.Year, stTime.Month, stTime.Day, stTime.Hour, 30, 15);
            }
            else {
                m_stTime = new DateTime(stTime.Year, stTime.Month, stTime.Day, stTime.Hour, 00, 15).AddHours(1);
            }
        }

        protected override void SendValue()
        {
            try
            {
                // The bytes are encoded first, so if encoding throws, the state stays as it was
                // and the exception is wrapped below.
                byte[] abValue = abToByteArray();
                m_enState = State.Idle;

                // The view shows the encoded bytes before the bus write, whatever the object
                // reference is.
                SetValue(abValue);

                // The reference is read from the TButton taken from the GUI button's Tag. 0xFFFF
                // skips the write; otherwise the low byte is the object number.
                if (m_clValueSetButton.wObjectReferenceExternal != 0xFFFF)
                {
                    Program.clBcuInterface.WriteObjectValue((byte)m_clValueSetButton.wObjectReferenceExternal, abValue);
                }
            }
            catch (Exception e)
            {
                throw new BusinessLogicException("Unexpected Exception in m_clSendTimeout: Check inner Exception for details", e);
            }
        }

        private void SetValue(byte[] abValue)
        {
            m_clGUIValueSetButton.clGUIValueView.SetValueInternal(abValue);
        }
    }
}
