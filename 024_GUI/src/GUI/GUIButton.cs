using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Configuration;

namespace GUI
{
    /// <summary>
    /// Represents a panel with buttons on it, which may be used to give higher level commands
    /// simultaniously like scene activation or something similar.
    /// </summary>
    public class GUIButton : GUIInteractionUnit
    {
        /// <summary>
        /// Handlers receive the button and the mouse position. boLeftButton uses that position to
        /// tell the two halves apart.
        /// </summary>
        public delegate void PushedDelegate(GUIButton clGUIButton, MouseEventArgs clMouseEventArgs);
        public delegate void ReleasedDelegate(GUIButton clGUIButton, MouseEventArgs clMouseEventArgs);

        /// <summary>
        /// internal state of scene learning
        /// </summary>
        enum SceneState { Idle, Programming, Stored };

        /// <summary>
        /// These static events must be subscribed before any GUIButton is constructed. Otherwise
        /// the constructor skips registration for that button.
        /// </summary>
        public static event AddExternalObjectDelegate AddExternalObjectEvent;
        public static event AddStateMachineInstanceDelegate AddStateMachineInstance;
        public static event ReleasedDelegate ReleasedEvent;
        public static event PushedDelegate PushedEvent;

        public Bitmap clBmpOffReleased;
        public Bitmap clBmpOffPushed;
        public Bitmap clBmpOnReleased;
        public Bitmap clBmpOnPushed;
        public Bitmap clBmpOffLocked;
        public Bitmap clBmpOnLocked;
        public Bitmap clBmpLeftOffReleased;
        public Bitmap clBmpLeftOffPushed;
        public Bitmap clBmpLeftOnReleased;
        public Bitmap clBmpLeftOnPushed;
        public Bitmap clBmpRightOffReleased;
        public Bitmap clBmpRightOffPushed;
        public Bitmap clBmpRightOnReleased;
        public Bitmap clBmpRightOnPushed;
        public Bitmap clBmpLeftOffLocked;
        public Bitmap clBmpLeftOnLocked;
        public Bitmap clBmpRightOffLocked;
        public Bitmap clBmpRightOnLocked;
        private SceneState m_enSceneState;

        /// <summary>
        /// Information tip :  used for scene programming information
        /// </summary>
        public GUIControls.GUITextBox clUserInfoTip;

        /// <summary>
        /// Last scene event seen in StorageTakeOver mode. An Idle event uses it to decide between
        /// the "deleted" and "canceled" messages.
        /// </summary>
        private VisualStateInterface.SceneInformation m_enSceneInformation = VisualStateInterface.SceneInformation.Idle;

        bool m_boButtonLeftPushed;
        bool m_boButtonRightPushed;
        /// <summary>
        /// The mouse-down arguments are kept so the release is applied to the half that was
        /// pressed, even if the pointer moved.
        /// </summary>
        MouseEventArgs m_clMouseDown;
        bool m_boOn;
        /// <summary>
        /// external value ID of the state behind the function symbols (if applicable)
        /// </summary>
        int m_sdwStateObjectNr;

        /// <summary>
        /// on state of the button (true = on; false = off)
        /// only used if ButtonFunction.ValueSet, ...
        /// </summary>
        public bool boOn { get { return m_boOn; } set { SetState(value); } }

        /// <summary>
        /// Constructor of the GUIButton component. This is the base of interface panels,
        /// which contain buttons on it (so called ButtonGroups)
        /// 
        /// The related external objects and the state machine instance of the button are registered.
        /// </summary>
        /// <param name="clConfigButton">configuration information about a button</param>
        /// <param name="boLargeControl">control size = CONTROL_LARGE or CONTROL_SMALL (default)</param>
        /// <param name="wTopLeftX">left x-position</param>
        /// <param name="wTopLeftY">top y-position</param>
        public GUIButton(Configuration.TButton clConfigButton, bool boLargeControl, int wTopLeftX, int wTopLeftY) :
          base((InteractionUnit)clConfigButton, boLargeControl, wTopLeftX, wTopLeftY)
        {
            // 0xFFFF means no external object. ValueSet, SwitchControl and ThermostatControl
            // buttons never register state objects here, even with a reference set.
            if ((clConfigButton.wObjectReferenceExternal != 0xFFFF) && (clConfigButton.boStateCommunicationObjectVisible == true) &&
                (clConfigButton.enFunction != ButtonFunction.ValueSet) && (clConfigButton.enFunction != ButtonFunction.SwitchControl) && (clConfigButton.enFunction != ButtonFunction.ThermostatControl))
            { // button is a complex button with related values
                if (AddExternalObjectEvent != null)
                {
                    // Two-button dim and shutter controls register the two objects after the
                    // reference; the second carries the status. Example: reference 10 registers 11
                    // and 12, and 12 is the status object.
                    if ((clConfigButton.enFunction == ButtonFunction.DimTwoButton) || (clConfigButton.enFunction == ButtonFunction.ShutterTwoButton))
                    {
                        // used for button members which have two related objects
                        AddExternalObjectEvent(clConfigButton.wObjectReferenceExternal + 1, this);
                        AddExternalObjectEvent(clConfigButton.wObjectReferenceExternal + 2, this);
                        m_sdwStateObjectNr = clConfigButton.wObjectReferenceExternal + 2; // status object
                    }
                    else
                    {
                        // used for button members which have only one related object
                        AddExternalObjectEvent(clConfigButton.wObjectReferenceExternal + 1, this); // value is the state
                        m_sdwStateObjectNr = clConfigButton.wObjectReferenceExternal + 1;
                    }
                }
            }
            // 0xFFFF means the button has no state machine instance.
            if (clConfigButton.wStateMachineInstance != 0xFFFF) // instance state ?
            {
                if (AddStateMachineInstance != null)
                {
                    AddStateMachineInstance(clConfigButton.wStateMachineInstance, this);
                }
            }
        }

        /// <summary>
        /// draws the button for pushed and released state or for locked state
        /// 
        /// For the button three bitmaps was stored: locked, released, pushed
        /// </summary>
        /// <param name="e">information about the paint event (which area shall be updated)</param>
        /// <param name="boRefresh">true = only the changes are updated</param>
        public override void Draw(PaintEventArgs e, bool boRefresh)
        {
            // Tag must hold the TButton configuration; both Draw and boLeftButton cast it.
            Configuration.TButton clConfigButton = (Configuration.TButton)this.Tag;

            Bitmap clCurrentBitmap;
            Rectangle clSourceRect;

            // A one-button control uses one bitmap. It stays pushed while the selective scene
            // state is Programming, so the user sees the button being programmed.
            if (clConfigButton.enControlPhilosophy == ButtonControlPhilosophy.OneButton)
            { // one button, no stroke
                if (Enabled == false) // not enabled
                {
                    if (m_boOn == true)
                        clCurrentBitmap = clBmpOnLocked;
                    else
                        clCurrentBitmap = clBmpOffLocked;
                }
                else if (m_boButtonLeftPushed == true || m_enSceneState == SceneState.Programming)
                {
                    if (m_boOn == true)
                        clCurrentBitmap = clBmpOnPushed;
                    else
                        clCurrentBitmap = clBmpOffPushed;
                }
                else
                {
                    if (m_boOn == true)
                        clCurrentBitmap = clBmpOnReleased;
                    else
                        clCurrentBitmap = clBmpOffReleased;
                }
                if (boRefresh == true)
                    clSourceRect = e.ClipRectangle;
                else
                    clSourceRect = new Rectangle(0, 0, this.Width, this.Height);

                e.Graphics.DrawImage(clCurrentBitmap, e.ClipRectangle, clSourceRect, GraphicsUnit.Pixel);
            }
            else
            {
                // In two-button mode the left and right halves each take their own bitmap, pushed
                // flag and locked image. Both follow the same on state.
                if (Enabled == false) // not enabled
                {
                    if (m_boOn == true)
                        clCurrentBitmap = clBmpLeftOnLocked;
                    else
                        clCurrentBitmap = clBmpLeftOffLocked;
                }
                else if (m_boButtonLeftPushed == true)
                {
                    if (m_boOn == true)
                        clCurrentBitmap = clBmpLeftOnPushed;
                    else
                        clCurrentBitmap = clBmpLeftOffPushed;
                }
                else
                {
                    if (m_boOn == true)
                        clCurrentBitmap = clBmpLeftOnReleased;
                    else
                        clCurrentBitmap = clBmpLeftOffReleased;
                }
                Rectangle clDestinationRectangle;
                if (boRefresh == true)
                {
                    clSourceRect = e.ClipRectangle;
                    clDestinationRectangle = e.ClipRectangle;
                }
                else
                {
                    // A full draw scales the whole left bitmap into the left half of the clip.
                    // Example: clip width 100 gives a destination width of 50.
                    clSourceRect = new Rectangle(0, 0, clCurrentBitmap.Size.Width, clCurrentBitmap.Size.Height);
                    clDestinationRectangle = e.ClipRectangle;
                    clDestinationRectangle.Width /= 2;
                }
                e.Graphics.DrawImage(clCurrentBitmap, clDestinationRectangle, clSourceRect, GraphicsUnit.Pixel);

                // X position where the right-half bitmap starts. Example: function width 80 and
                // left border 4 give 80/2 + 4 + 1 = 45.
                int OFFSET = (GUI.cwFunctionWidth / 2) + GUI.cwFunctionBorderLeft + 1;

                if (Enabled == false) // not enabled
                {
                    if (m_boOn == true)
                        clCurrentBitmap = clBmpRightOnLocked;
                    else
                        clCurrentBitmap = clBmpRightOffLocked;
                }
                else if (m_boButtonRightPushed == true)
                {
                    if (m_boOn == true)
                        clCurrentBitmap = clBmpRightOnPushed;
                    else
                        clCurrentBitmap = clBmpRightOffPushed;
                }
                else
                {
                    if (m_boOn == true)
                        clCurrentBitmap = clBmpRightOnReleased;
                    else
                        clCurrentBitmap = clBmpRightOffReleased;
                }
                if (boRefresh == true)
                {
                    clDestinationRectangle = e.ClipRectangle;
                    clSourceRect = e.ClipRectangle; // needed to get the width
                    // A clip starting at or right of OFFSET is mapped into the right bitmap by
                    // subtracting OFFSET. A clip that starts left of OFFSET but reaches it is
                    // drawn from the bitmap's left edge at OFFSET. A clip wholly left of OFFSET
                    // leaves the right half untouched.
                    if (clSourceRect.X >= OFFSET)
                    {
                        clSourceRect.X -= OFFSET;
                        e.Graphics.DrawImage(clCurrentBitmap, clDestinationRectangle, clSourceRect, GraphicsUnit.Pixel);
                    }
                    else if ((clSourceRect.X + clSourceRect.Width) >= OFFSET)
                    {
                        clSourceRect.X = 0;
                        clDestinationRectangle.X = OFFSET;
                        e.Graphics.DrawImage(clCurrentBitmap, clDestinationRectangle, clSourceRect, GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    clSourceRect = new Rectangle(0, 0, clCurrentBitmap.Size.Width, clCurrentBitmap.Size.Height);
                    clDestinationRectangle = e.ClipRectangle;
                    // A full draw shifts the right bitmap by OFFSET and scales it into half the
                    // clip width.
                    clDestinationRectangle.X += OFFSET;
                    clDestinationRectangle.Width /= 2;
                    e.Graphics.DrawImage(clCurrentBitmap, clDestinationRectangle, clSourceRect, GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>
        /// overwrites the paint-event for own painting management
        /// </summary>
        /// <param name="e">information about the paint event</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e, true);
        }

        /// <summary>
        /// changes the state of the button (covered because the behaviour is different
        /// from a GUIFunctionControl
        /// </summary>
        /// <param name="e">parameters of the mouse event</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            PaintEventArgs clPaintArgs = new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle);

            // A disabled button ignores presses apart from the base handling. No flag is set and
            // no event is raised.
            if (Enabled == true)
            {
                m_clMouseDown = e;

                GUI.Beep();

                bool boWasLeftButton = boLeftButton(e);

                if (boWasLeftButton == true)
                {
                    m_boButtonLeftPushed = true;
                }
                else
                {
                    m_boButtonRightPushed = true;
                }
                Draw(clPaintArgs, true);
                if (PushedEvent != null) // raise EVENT
                  {
                    PushedEvent(this, e);
                  }
            }
        }

        /// <summary>
        /// changes state of the button (covered because it must invoke the ButtonReleased-method)
        /// </summary>
        /// <param name="e">parameters of the mouse event</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            PaintEventArgs clPaintArgs = new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle);

            if (Enabled == true)
            {
                // The half is taken from the stored mouse-down position, so press and release
                // always affect the same flag.
                bool boWasLeftButton = boLeftButton(m_clMouseDown);
                if (boWasLeftButton == true)
                {
                    m_boButtonLeftPushed = false;
                }
                else
                {
                    m_boButtonRightPushed = false;
                }
                // While programming a scene in selective mode, releasing the button hides the
                // information tip. The scene state itself is not changed here.
                if (m_enSceneState == SceneState.Programming)
                {// hide programming information balloon
                    HideToolTip();
                }
                Draw(clPaintArgs, true);

                if (ReleasedEvent != null) // raise EVENT
                {
                    ReleasedEvent(this, e);
                }
            }
        }

        /// <summary>
        /// Returns true if the event was raised by the left button of the control.
        /// </summary>
        /// <param name="clMouseEventArgs">Mouse event argument structure</param>
        /// <returns></returns>
        private bool boLeftButton(MouseEventArgs clMouseEventArgs)
        {
            Configuration.TButton clConfigButton = (Configuration.TButton)this.Tag;

            // A two-button control is split at half the control width. A press exactly on the
            // middle counts as left; for example, width 100 gives X 0..50 as left. One-button
            // controls always report left.
            if (clConfigButton.enControlPhilosophy == ButtonControlPhilosophy.TwoButton)
            {
                int OFFSET = this.Width / 2;
                return (clMouseEventArgs.X <= OFFSET);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// sets the on state and redraws the display element
        /// </summary>
        /// <param name="boOn">state of the button (true = on; false = off)</param>
        public void SetState(bool boOn)
        {
            PaintEventArgs clPaintArgs = new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle);
            m_boOn = boOn;
            Draw(clPaintArgs, true);
            clPaintArgs.Graphics.Dispose();
        }

        /// <summary>
        /// used by the GUIMain to transfer the changed values
        /// </summary>
        /// <param name="sdwObjectNr">object nr</param>
        /// <param name="abValue">value as LSB to MSG byte array</param>
        public void OnButtonObjectUpdate(int sdwObjectNr, byte[] abValue)
        {
            if (sdwObjectNr == m_sdwStateObjectNr)
            {
                // Only the first byte is read: 1 means on, any other value off. An empty array
                // throws IndexOutOfRangeException.
                SetState(abValue[0] == 1);
            }
        }

        /// <summary>
        /// locks the button if true is given.
        /// </summary>
        /// <param name="boLock">true = button is locked</param>
        public virtual void SetLock(bool boLock)
        {
            PaintEventArgs clPaintArgs = new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle);

            this.Enabled = !boLock;
            // Locking clears both pushed flags, so the button does not show a pushed half after it
            // is unlocked.
            if (boLock == true)
            {
                m_boButtonLeftPushed = false;
                m_boButtonRightPushed = false;
            }
            Draw(clPaintArgs, true);
            clPaintArgs.Graphics.Dispose();
        }

        /// <summary>
        /// Updates the scene state of the button and shows the matching information
        /// according to the scene philosophy of the GUI.
        /// </summary>
        /// <param name="enSceneEvent">scene event to be handled</param>
        public void SetSceneState(VisualStateInterface.SceneInformation enSceneEvent)
        {
            // With the new scene concept (no scene control), the scene events only show or hide the information tip.
            // No state is kept.
            if (GUI.clGeneralSettings.enScenePhilosophy == ScenePhilosophy.NewConcept)
            { // no scene control
                switch (enSceneEvent)
                {
                    case VisualStateInterface.SceneInformation.Idle:
                        this.HideToolTip();
                        break;
                    case VisualStateInterface.SceneInformation.StoringEnd:
                        this.ShowToolTip(this.Text + ": " + GUI.clGeneralSettings.strTextSceneStored);
                        break;
                    case VisualStateInterface.SceneInformation.StoringStart:
                        this.ShowToolTip(this.Text + ": " + GUI.clGeneralSettings.strTextSceneStoring);
                        break;
                }
            }
            else if (GUI.clGeneralSettings.enScenePhilosophy == ScenePhilosophy.OldConcept)
            { // old scene control - take over or selective
                // Take-over mode: an Idle event after StoringEnd, while the left button is still
                // pushed, reports the scene as deleted. An Idle event after StoringStart reports
                // it as canceled.
                if (GUI.clSceneConfiguration.enSceneMode == SceneMode.StorageTakeOver)
                {
                    switch (enSceneEvent)
                    {
                        case VisualStateInterface.SceneInformation.Idle:
                            this.HideToolTip();
                            switch (m_enSceneInformation)
                            {
                                case VisualStateInterface.SceneInformation.Idle: // normal sequence
                                    break;
                                case VisualStateInterface.SceneInformation.StoringEnd:
                                    if (m_boButtonLeftPushed == true)
                                    {// last button message is "DEL"
                                        m_enSceneInformation = enSceneEvent;
                                        Touch2MessageBox.Show(this.Text + ": " + GUI.clGeneralSettings.strTextSceneDeleted,
                                            MessageBoxButtons.OK);
                                    }
                                    break;
                                case VisualStateInterface.SceneInformation.StoringStart:
                                    m_enSceneInformation = enSceneEvent;
                                    Touch2MessageBox.Show(this.Text + ": " + GUI.clGeneralSettings.strTextSceneCanceled,
                                        MessageBoxButtons.OK);
                                    break;
                            }
                            break;
                        case VisualStateInterface.SceneInformation.StoringEnd:
                            this.ShowToolTip(this.Text + ": " + GUI.clGeneralSettings.strTextSceneStored);
                            break;
                        case VisualStateInterface.SceneInformation.StoringStart:
                            this.ShowToolTip(this.Text + ": " + GUI.clGeneralSettings.strTextReadValues);
                            break;
                        default:
                            // Any other event value throws, before m_enSceneInformation is
                            // updated.
                            throw new GUIException("Unexpected Exception in GUIButton.SetSceneState: Invalid SceneInformation: " + enSceneEvent.ToString());
                    }
                    m_enSceneInformation = enSceneEvent;
                }
                else if (GUI.clSceneConfiguration.enSceneMode == SceneMode.StorageSelective)
                {// selective push and hold needed
                    // Selective mode changes state only on the events listed per state and ignores
                    // all others. In Stored, an Idle event while the left button is still held
                    // reports the scene as deleted.
                    switch (m_enSceneState)
                    {
                        case SceneState.Idle:
                            switch (enSceneEvent)
                            {
                                case VisualStateInterface.SceneInformation.StoringStart:
                                    this.ShowToolTip(this.Text + ": " + GUI.clGeneralSettings.strTextProgrammingModeActivated);
                                    m_enSceneState = SceneState.Programming;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case SceneState.Programming:
                            switch (enSceneEvent)
                            {
                                case VisualStateInterface.SceneInformation.Idle:
                                    m_enSceneState = SceneState.Idle;
                                    this.HideToolTip();
                                    Touch2MessageBox.Show(this.Text + ": " + GUI.clGeneralSettings.strTextSceneCanceled, MessageBoxButtons.OK);
                                    break;
                                case VisualStateInterface.SceneInformation.StoringEnd:
                                    m_enSceneState = SceneState.Stored;
                                    this.ShowToolTip(this.Text + ": " + GUI.clGeneralSettings.strTextSceneStored);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case SceneState.Stored:
                            switch (enSceneEvent)
                            {
                                case VisualStateInterface.SceneInformation.Idle:
                                    this.HideToolTip();
                                    m_enSceneState = SceneState.Idle;
                                    if (m_boButtonLeftPushed == true)
                                        Touch2MessageBox.Show(this.Text + ": " + GUI.clGeneralSettings.strTextSceneDeleted, MessageBoxButtons.OK);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Hides tooltip
        /// </summary>
        private void HideToolTip()
        {
            if (this.clUserInfoTip != null)
            {
                this.clUserInfoTip.Hide();
            }
        }

        /// <summary>
        /// Shows tooltip with default icons
        /// </summary>
        /// <param name="strText">tooltip text</param>
        private void ShowToolTip(String strText)
        {
            // Unlike HideToolTip, this needs clUserInfoTip to be set; a null tip throws
            // NullReferenceException.
            this.clUserInfoTip.Text = strText;
            this.clUserInfoTip.Visible = true;
            this.clUserInfoTip.BringToFront();
        }
    }
}
