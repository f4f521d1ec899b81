using System;
using System.Threading;
using GUI;

namespace BusinessLogic
{
    /// <summary>
    /// used to control the container page 
    /// </summary>
    public class ContainerControl
    {
        // time the button is auto-incremented if it is pressed
        protected const ushort m_cwAutoStepInterval = 500;
        // time the unit waits for send until the value is sent
        protected const ushort m_cwSendTimeout = 1000;

        // state of the timer
        protected State m_enState;
        // Timer responsible for auto-increment
        protected Timer m_clStepTimer;

        // Timeout Timer
        protected Timer m_clSendTimeout;

        // Button that is handled with this class	
        protected GUIButton m_clGUIButton;

        //------------------------------------------------------
        // enums
        //------------------------------------------------------
        /// <summary>
        /// State of the auto step of the button
        /// </summary>
        public enum State
        {
            Idle,
            Increment,
            Decrement,
            Stop
        }

        /// <summary>
        /// Releasing moves any active state to Stop and halts auto-repeat; Idle is left as it is.
        /// </summary>
        protected virtual void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_enState != State.Idle)
            {
                m_enState = State.Stop;
            }
            // Period -1 makes the timer one-shot; due time -1 disables it.
            m_clStepTimer.Change(-1, -1);  // stop timer
        }


        /// <summary>
        /// Handles mouse down on a button
        /// </summary>
        /// <param name="sender">Object that called the event</param>
        /// <param name="e">Event parameters</param>
        protected virtual void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // get direction
            GUI.GUI.Direction enDirection = GUI.GUI.GetDirection(m_clGUIButton, e);

            if (enDirection == GUI.GUI.Direction.Up)
            {
                m_enState = State.Increment;
            }
            else
            {
                m_enState = State.Decrement;
            }
            // One step runs at once on press, then the one-shot timer is armed for the next after
            // 500 ms.
            Step();
            m_clStepTimer.Change(m_cwAutoStepInterval, -1);
        }

        protected delegate void StepInvokation();
        protected virtual void Step()
        {
        }
        // Timer event for next Step, called in threada from parent, needs delegate
        protected void StepTimerElapsed(Object clObject)
        {
            // The timer callback runs on a worker thread, so Step is marshalled to the UI thread;
            // Invoke blocks until it is done, so steps do not overlap.
            m_clGUIButton.Invoke(new StepInvokation(StepAndRearm));
        }

        // Runs on the UI thread, so the state check and rearm cannot interleave with OnMouseUp
        private void StepAndRearm()
        {
            Step();
            // Rearmed after each step, giving a repeat every 500 ms until OnMouseUp disables it.
            if (m_enState == State.Increment || m_enState == State.Decrement)
            {
                m_clStepTimer.Change(m_cwAutoStepInterval, -1);  // start timer to next step
            }
        }

        protected delegate void SendValueInvokation();

        protected virtual void SendValue()
        {
        }

        protected void SendTimeoutElapsed(Object clObject)
        {
            // BeginInvoke does not wait, so the timer thread is not blocked while the value is
            // sent.
            m_clGUIButton.BeginInvoke(new SendValueInvokation(SendValue));
        }

        protected delegate void SetValueInvokation(byte[] abValue);
    }
}
