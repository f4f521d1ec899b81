/*
 * Draws and handles touch buttons for page-based panels: GUISystemButton switches pages, GUIButton
 * shows an on/off function either whole or as two halves and tracks scene programming, and
 * GUIBoolState shows an on/off status as a caption or an icon. Each control paints from prepared
 * bitmaps. Whenever its pushed, on or locked state changes, it repaints at once through
 * CreateGraphics instead of waiting for a paint message. Presses and releases are announced
 * through static events shared by every instance of a class, so one subscriber sees every button.
 * GUIButton also registers itself, while it is being constructed, for external state objects and
 * state machine instances through static events, so those must be subscribed before buttons are
 * built.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


using Configuration;
using VisualStateInterface;
using GUIControls;
using System.IO;
using UserExceptions;

namespace GUI
{
    /// <summary>
    /// Navigation button. On press it runs optional validation, announces a page change, shows the
    /// page that enButtonType selects and then reports that page through the static PushedEvent. On
    /// release it only redraws.
    /// </summary>
    public class GUISystemButton : GUIInteractionUnit
    {
        private const ushort m_cwShortLong = 500;

        /// <summary>
        /// Raised after each press that passes validation. It carries the page that was chosen, or
        /// null when the selected case found nothing to show, for example Backward with no previous
        /// sub page. It is static, so one handler serves every system button.
        /// </summary>
        public delegate void PushedDelegate(BasePage clDestinationPage);
        public static event PushedDelegate PushedEvent;

        /// <summary>
        /// Handlers return false to stop the press before any page change. With several handlers
        /// attached, only the last handler's return value decides, as with any multicast delegate
        /// call.
        /// </summary>
        public delegate bool boValidatingDelegate(object clSender);                        // Event to send that e.g. shows an alarm list when alarms
        public event boValidatingDelegate boValidating;            // are active for this funtion

        /// <summary>
        /// Raised after validation passes and before the page switch runs.
        /// </summary>
        public delegate void ChangePageDelegate(object clSender);      // locks page changing until added asynchronouse working is finished
        public event ChangePageDelegate ChangePage;

        /*** Attributes ***/

        public Bitmap clBitmapReleased = null;
        public Bitmap clBitmapPushed = null;
        /// <summary>
        /// May stay null; Draw then uses the released picture while the button is disabled.
        /// </summary>
        public Bitmap clBitmapLocked = null;
        /// <summary>
        /// Selects the branch in OnMouseDown; a value outside the handled cases makes every press
        /// throw GUIException.
        /// </summary>
        public SystemButtonType enButtonType;

        /// <summary>
        /// True between mouse down and mouse up; picks the pushed or released picture in Draw.
        /// </summary>
        private bool m_boPushed;

        /*** Methods ***/

        public override void DrawBackground(PaintEventArgs clPaintArgs)
        {
        }

        private delegate void ButtonPushedLongInvokation();

        /// <summary>
        /// With boRefresh the source region equals the clip rectangle, so that area of the bitmap
        /// is copied unscaled to the same place. Otherwise the whole control-sized region of the
        /// bitmap is scaled into the clip rectangle.
        /// </summary>
        public override void Draw(PaintEventArgs e, bool boRefresh)
        {
            Rectangle clImageRectangle;

            if (boRefresh)
            {
                clImageRectangle = e.ClipRectangle;
            }
            else
            {
                clImageRectangle = new Rectangle(0, 0, this.Width, this.Height);
            }

            // Disabled is checked first, so a disabled button never shows the pushed picture even
            // while m_boPushed is set.
            if (Enabled == true)
            {

                if (m_boPushed == true)
                {
                    e.Graphics.DrawImage((Image)clBitmapPushed, e.ClipRectangle, clImageRectangle, GraphicsUnit.Pixel);
                }
                else
                {
                    e.Graphics.DrawImage((Image)clBitmapReleased, e.ClipRectangle, clImageRectangle, GraphicsUnit.Pixel);
                }
            }
            else
            {
                // Home, navigation home and system have no locked picture; they are drawn
                // released while their form is disabled behind a modal dialog.
                e.Graphics.DrawImage((Image)(clBitmapLocked ?? clBitmapReleased), e.ClipRectangle, clImageRectangle, GraphicsUnit.Pixel);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e, true);
        }

        /// <summary>
        /// Background painting goes to the empty DrawBackground and the base handler is not called,
        /// so no background fill is painted before the bitmap covers the control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            DrawBackground(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The parent must be a BaseForm, or this cast throws.
            BaseForm clCurrentPage = (BaseForm)this.Parent;
            // Drawing through CreateGraphics happens at once, so the pushed picture appears before
            // the validation and page switch below run.
            PaintEventArgs clPaintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);
            Form clDestinationPage = null;

            GUI.Beep();
            // The flag is set before validation, so the pushed picture stays visible even when
            // validation aborts, until OnMouseUp clears it.
            m_boPushed = true;
            Draw(clPaintArgs, true);

            if (boValidating != null)
            {
                // A false result returns before ChangePage, navigation and PushedEvent.
                if (!boValidating(this))
                {
                    return;
                }
            }

            if (ChangePage != null)
            {
                ChangePage(this);
            }

            // Each case that finds a page shows it, brings it to the front and then calls
            // FreePageMemory with the new page first and the page being left second.
            switch (enButtonType)                             // programming of buttons
            {
                case SystemButtonType.Home:                                                                     // HOME (=SYSTEMSTARTSCREEN)
                    // Goes to the start page only if it exists, is not already the current page
                    // and its password check passes; otherwise clDestinationPage stays null.
                    if ((Program.clStartPage != null) && (clCurrentPage != Program.clStartPage) && 
                        (GUI.boCheckPassword((BasePage)Program.clStartPage)) == true)
                    {
                        clDestinationPage = Program.clStartPage;
                        GUI.StartMeasureInterval("Activate Page NavigationHome", true);
                        Program.clStartPage.Show();
                        Program.clStartPage.BringToFront();
                        GUI.FreePageMemory(Program.clStartPage, clCurrentPage);
                    }

                    break;

                case SystemButtonType.NavigationHome:                                               // HOME (=NAVIGATIONHOME)                 
                    // Same three conditions as Home, applied to the navigation home page.
                    if ((GUI.clNavigationHome != null) && (clCurrentPage != GUI.clNavigationHome) &&
                        (GUI.boCheckPassword((BasePage)GUI.clNavigationHome)) == true)
                    {       // don't show the page if we self are this page
                        clDestinationPage = GUI.clNavigationHome;
                        GUI.StartMeasureInterval("Activate Page NavigationHome", true);
                        GUI.clNavigationHome.Show();
                        GUI.clNavigationHome.BringToFront();
                        GUI.FreePageMemory(GUI.clNavigationHome, clCurrentPage);
                    }

                    break;

                case SystemButtonType.Up:                                                // UP (=HIERARCHY UP)
                    {

                        // The current page's Tag must hold its Page configuration. wParentPageID
                        // is looked up in clGUIPages, and an unknown ID ends the press without
                        // navigation or timing.
                        Page clPageCofig = (Page)clCurrentPage.Tag;

                        BaseForm clParentPage;
                        if (GUI.clGUIPages.TryGetValue(clPageCofig.wParentPageID, out clParentPage) == true)
                        {
                            if (GUI.boCheckPassword((BasePage)clParentPage) == true)
                            {
                                clDestinationPage = clParentPage;
                                clParentPage.Show();
                                clParentPage.BringToFront();
                                GUI.FreePageMemory(clParentPage, clCurrentPage);
                            }
                        }
                    }

                    break;

                case SystemButtonType.Backward:                                                // BACKWARD (=PREVIOUS)                    
                    // clPreviousSubPage links the current page to its predecessor; when it is null
                    // nothing is shown.
                    if (clCurrentPage.clPreviousSubPage != null)
                    {
                        clDestinationPage = clCurrentPage.clPreviousSubPage;
                        GUI.StartMeasureInterval("Activate Page " + clDestinationPage.Text, true);
                        clDestinationPage.Show();
                        clDestinationPage.BringToFront();
                        GUI.FreePageMemory(clDestinationPage, clCurrentPage);
                    }

                    break;

                case SystemButtonType.Forward:                                      // FORWARD (=NEXT)                    
                    // Mirrors Backward using clNextSubPage.
                    if (clCurrentPage.clNextSubPage != null)
                    {
                        clDestinationPage = clCurrentPage.clNextSubPage;
                        GUI.StartMeasureInterval("Activate Page " + clDestinationPage.Text, true);
                        clDestinationPage.Show();
                        clDestinationPage.BringToFront();
                        GUI.FreePageMemory(clDestinationPage, clCurrentPage);
                    }

                    break;

                case SystemButtonType.SystemSettings:                                  // SYSTEMSETTINGS
                    // Unlike the other cases, the destination is set and timing is started even
                    // when the settings page is already current. PushedEvent then still receives
                    // the settings page.
                    clDestinationPage = Program.clFrmSystemSettings;
                    GUI.StartMeasureInterval("Activate Page " + clDestinationPage.Text, true);
                    if (clCurrentPage != clDestinationPage)
                    {
                        clDestinationPage.Show();
                        clDestinationPage.BringToFront();
                        GUI.FreePageMemory(clDestinationPage, clCurrentPage);
                    }

                    break;

                default:
                    // Thrown after validation and ChangePage have already run.
                    throw new GUIException("Unknown SystemButton type: " + enButtonType.ToString());
            }

            if (PushedEvent != null)
            {
                // Receives null when no case picked a page; a non-null page must be a BasePage for
                // this cast.
                PushedEvent((BasePage)clDestinationPage);
            }

        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Clears the pushed flag and redraws the released picture; no navigation happens on
            // release.
            PaintEventArgs clPaintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);
            base.OnMouseUp(e);

            m_boPushed = false;
            Draw(clPaintArgs, true);
        }
    }

    /// <summary>
    /// Function button whose picture follows an on/off state fed from external objects. In the
    /// one-button philosophy it is drawn whole; otherwise it is drawn as left and right halves that
    /// are pushed separately.
    /// </summary>
    public class GUIButton : GUIInteractionUnit
    {
        /// <summary>
        /// Both registration events are raised from the constructor, so handlers must be attached
        /// before any button is created.
        /// </summary>
        public static event AddExternalObjectDelegate AddExternalObjectEvent;
        public static event AddStateMachineInstanceDelegate AddStateMachineInstance;

        public delegate void PushedDelegate(GUIButton clGUIButton, MouseEventArgs clMouseEventArgs);
        /// <summary>
        /// Raised on each press of an enabled button, with the button and the press arguments. It
        /// is static and shared by every GUIButton.
        /// </summary>
        public static event PushedDelegate PushedEvent;

        public delegate void ReleasedDelegate(GUIButton clGUIButton, MouseEventArgs clMouseEventArgs);
        /// <summary>
        /// Raised on each release of an enabled button, with the release arguments.
        /// </summary>
        public static event ReleasedDelegate ReleasedEvent;

        /// <summary>
        /// Used only under the selective storage mode of the new scene philosophy. Programming also
        /// makes the one-button picture appear pushed.
        /// </summary>
        private enum SceneState
        {
            Idle,
            Programming,
            Stored
        }

        /*** Attributes ***/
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

        SceneState m_enSceneState = SceneState.Idle;

        /// <summary>
        /// Last scene event seen under the take-over storage mode; read when the next Idle arrives
        /// to choose which message to show.
        /// </summary>
        private SceneInformation m_enSceneInformation = SceneInformation.Idle;


        /// <summary>
        /// Assigned from outside the class; scene events write their messages into it.
        /// </summary>
        public GUITextBox clUserInfoTip = null;
        private bool m_boButtonLeftPushed = false;
        private bool m_boButtonRightPushed = false;
        /// <summary>
        /// Arguments of the last press, kept so OnMouseUp clears the half that was pressed rather
        /// than the half where the release happens.
        /// </summary>
        private MouseEventArgs m_clMouseDown;

        private bool m_boOn;
        /// <summary>
        /// Object number whose updates set m_boOn; stays 0 when the constructor registers no
        /// objects.
        /// </summary>
        private Int32 m_sdwStateObjectNr;

        /// <summary>
        /// Setting the property repaints at once through SetState.
        /// </summary>
        public bool boOn
        {
            get
            {
                return m_boOn;
            }
            set
            {
                SetState(value);
            }
        }

        /*** Methods ***/

        public GUIButton(TButton clConfigButton, bool boLargeControl, int wTopLeftX, int wTopLeftY) : 
                                                            base(clConfigButton, boLargeControl, wTopLeftX, wTopLeftY)
        {
            // Registers only when the external reference differs from 0xFFFF, the state object is
            // visible, the function is not ValueSet, SwitchControl or ThermostatControl, and a
            // handler is attached.
            if (clConfigButton.wObjectReferenceExternal != 0xFFFF && clConfigButton.boStateCommunicationObjectVisible == true &&
                clConfigButton.enFunction != ButtonFunction.ValueSet &&
                clConfigButton.enFunction != ButtonFunction.SwitchControl &&
                clConfigButton.enFunction != ButtonFunction.ThermostatControl &&
                AddExternalObjectEvent != null)
            {
                // Two-button dim and shutter functions register both following object numbers and
                // listen to the second. For example, reference 10 registers 11 and 12 and takes 12
                // as state, while other functions register 11 and take 11.
                if (clConfigButton.enFunction == ButtonFunction.DimTwoButton ||
                    clConfigButton.enFunction == ButtonFunction.ShutterTwoButton) // 1 State + 1 command objects
                {
                    AddExternalObjectEvent(clConfigButton.wObjectReferenceExternal + 1, this);
                    AddExternalObjectEvent(clConfigButton.wObjectReferenceExternal + 2, this);
                    m_sdwStateObjectNr = clConfigButton.wObjectReferenceExternal + 2;
                }
                else                                                          // 1 State + 1 command object
                {
                    AddExternalObjectEvent(clConfigButton.wObjectReferenceExternal + 1, this);
                    m_sdwStateObjectNr = clConfigButton.wObjectReferenceExternal + 1;
                }
            }

            // Checked separately from the external object registration above, so either, both or
            // neither may happen.
            if (clConfigButton.wStateMachineInstance != 0xFFFF && AddStateMachineInstance != null)
            {
                AddStateMachineInstance(clConfigButton.wStateMachineInstance, this);
            }
        }

        /// <summary>
        /// Chooses bitmaps from three conditions: disabled, pushed, and on. Each philosophy
        /// therefore needs locked, pushed and released pictures for both the on and the off state.
        /// </summary>
        public override void Draw(PaintEventArgs e, bool boRefresh)
        {
            TButton clConfigButton = (TButton)Tag;
            Bitmap clImageToShow;
            Int32 sdwControlWidth;
            Int32 sdwControlHeight;

            sdwControlWidth = this.Size.Width;
            sdwControlHeight = this.Size.Height;

            if (clConfigButton.enControlPhilosophy == ButtonControlPhilosophy.OneButton)
            {
                // Disabled is checked first. Then a left press or active scene programming selects
                // the pushed picture, and otherwise the released one is used; each pair is split
                // by m_boOn.
                if (Enabled == false)
                {
                    if (m_boOn == true)
                    {
                        clImageToShow = clBmpOnLocked;
                    }
                    else
                    {
                        clImageToShow = clBmpOffLocked;
                    }
                }
                else if (m_boButtonLeftPushed == true || m_enSceneState == SceneState.Programming)
                {
                    if (m_boOn == true)
                    {
                        clImageToShow = clBmpOnPushed;
                    }
                    else
                    {
                        clImageToShow = clBmpOffPushed;
                    }
                }
                else
                {
                    if (m_boOn == true)
                    {
                        clImageToShow = clBmpOnReleased;
                    }
                    else
                    {
                        clImageToShow = clBmpOffReleased;
                    }
                }

                // Although named as a destination, this rectangle is passed as the source. With
                // boRefresh the clip area is copied unscaled; otherwise the whole control-sized
                // area is scaled into the clip rectangle.
                Rectangle clDestRect;
                if (boRefresh)
                {
                    clDestRect = e.ClipRectangle;
                }
                else
                {
                    clDestRect = new Rectangle(0, 0, sdwControlWidth, sdwControlHeight);
                }

                e.Graphics.DrawImage((Image)clImageToShow, e.ClipRectangle, clDestRect, GraphicsUnit.Pixel);

                return;
            }
            else // Double Function
            {
                Rectangle clLeftImageRectangle = new Rectangle(GUI.csdwButtonOffsetX, GUI.csdwButtonOffsetY, sdwControlWidth, sdwControlHeight);

                if (Enabled == false)
                {
                    if (m_boOn == true)
                    {
                        clImageToShow = clBmpLeftOnLocked;
                    }
                    else
                    {
                        clImageToShow = clBmpLeftOffLocked;
                    }
                }
                else if (m_boButtonLeftPushed == true)
                {
                    if (m_boOn == true)
                    {
                        clImageToShow = clBmpLeftOnPushed;
                    }
                    else
                    {
                        clImageToShow = clBmpLeftOffPushed;
                    }
                }
                else
                {
                    if (m_boOn == true)
                    {
                        clImageToShow = clBmpLeftOnReleased;
                    }
                    else
                    {
                        clImageToShow = clBmpLeftOffReleased;
                    }
                }

                Rectangle clSourceRectangle;
                Rectangle clDestRectangle;

                // On a refresh the left bitmap is copied over the clip area unscaled. On a full
                // draw the whole left bitmap is scaled into the left half of the clip rectangle.
                if (boRefresh)
                {
                    clSourceRectangle = e.ClipRectangle;
                    clDestRectangle = e.ClipRectangle;
                }
                else
                {
                    clSourceRectangle = new Rectangle(0, 0, clImageToShow.Size.Width, clImageToShow.Size.Height);
                    clDestRectangle = e.ClipRectangle;
                    clDestRectangle.Width /= 2;
                }

                e.Graphics.DrawImage((Image)clImageToShow, clDestRectangle, clSourceRectangle, GraphicsUnit.Pixel);

                // X where the right half begins, derived from half the function area width plus
                // its left border and one pixel.
                int swRightXDest = GUI.cwFunctionWidth / 2 + GUI.cwFunctionBorderLeft + 1;
               
                if (Enabled == false)
                {
                    if (m_boOn == true)
                    {
                        clImageToShow = clBmpRightOnLocked;
                    }
                    else
                    {
                        clImageToShow = clBmpRightOffLocked;
                    }
                }
                else if (m_boButtonRightPushed == true)
                {
                    if (m_boOn == true)
                    {
                        clImageToShow = clBmpRightOnPushed;
                    }
                    else
                    {
                        clImageToShow = clBmpRightOffPushed;
                    }
                }
                else
                {
                    if (m_boOn == true)
                    {
                        clImageToShow = clBmpRightOnReleased;
                    }
                    else
                    {
                        clImageToShow = clBmpRightOffReleased;
                    }
                }

                if (boRefresh)
                {
                    clDestRectangle = e.ClipRectangle;
                    clSourceRectangle = e.ClipRectangle;

                    // A clip lying wholly right of the split reads the right bitmap in its own
                    // coordinates. For example, with a split at 100, a clip starting at X 130
                    // reads from X 30.
                    if (clSourceRectangle.X >= swRightXDest)
                    {
                        clSourceRectangle.X -= swRightXDest;
                        e.Graphics.DrawImage((Image)clImageToShow, clDestRectangle, clSourceRectangle, GraphicsUnit.Pixel);
                    }
                    else if(clSourceRectangle.X+clSourceRectangle.Width >= swRightXDest)
                    {
                        // The clip straddles the split, so the right bitmap is read from its left
                        // edge and placed at the split. A clip ending before the split draws
                        // nothing of the right half.
                        clSourceRectangle.X = 0;
                        clDestRectangle.X = swRightXDest;
                        e.Graphics.DrawImage((Image)clImageToShow, clDestRectangle, clSourceRectangle, GraphicsUnit.Pixel);
                    }

                }
                else
                {
                    // Full draw: the whole right bitmap is scaled into half the clip width,
                    // shifted right by the split.
                    clSourceRectangle = new Rectangle(0, 0, clImageToShow.Size.Width, clImageToShow.Size.Height);
                    clDestRectangle = e.ClipRectangle;
                    clDestRectangle.X += swRightXDest;
                    clDestRectangle.Width /= 2;
                    e.Graphics.DrawImage((Image)clImageToShow, clDestRectangle, clSourceRectangle, GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>
        /// Stores the state and repaints at once; used by the boOn setter and by
        /// OnButtonObjectUpdate.
        /// </summary>
        public void SetState(bool boOn)
        {
            PaintEventArgs clPaintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);
            m_boOn = boOn;
            Draw(clPaintArgs, true);
        }

        public void OnButtonObjectUpdate(Int32 sdwObjectNr, byte[] abValue)
        {
            // Updates for other object numbers are ignored. Only the first byte is read: 1 means
            // on and any other value means off.
            if (sdwObjectNr == m_sdwStateObjectNr)
            {
                SetState((abValue[0] == 1) ? true : false);                   // Set local state to 0 or 1
            }
        }

        /// <summary>
        /// Disabling also switches Draw to the locked pictures and makes both mouse handlers return
        /// early.
        /// </summary>
        public virtual void SetLock(bool boLock)
        {
            PaintEventArgs clPaintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);
            Enabled = !boLock;                                                      // Lock all controls & visual lock

            if (boLock == true)
            {
                // Cleared here because OnMouseUp returns early while disabled; otherwise a release
                // during the lock would leave the pushed picture showing after unlocking.
                m_boButtonLeftPushed = false;                                        // Reset pushed flags
                m_boButtonRightPushed = false;
            }

            Draw(clPaintArgs, true);
        }

        /// <summary>
        /// Maps scene events to tooltips and messages. The branch depends on the general scene
        /// philosophy and, for the new concept, on the configured storage mode; other philosophies
        /// and modes ignore the event.
        /// </summary>
        public void SetSceneState(SceneInformation enSceneEvent)
        {
            if(GUI.clGeneralSettings.enScenePhilosophy == ScenePhilosophy.OldConcept)
            {
                if (enSceneEvent == SceneInformation.Idle)
                {
                    HideToolTip();
                }
                else if (enSceneEvent == SceneInformation.StoringEnd)
                {
                    ShowToolTip(Text + ": " + GUI.clGeneralSettings.strTextSceneStored);
                }
                else if (enSceneEvent == SceneInformation.StoringStart)
                {
                    ShowToolTip(Text + ": " + GUI.clGeneralSettings.strTextSceneStoring);
                }
            }
            else if (GUI.clGeneralSettings.enScenePhilosophy == ScenePhilosophy.NewConcept)
            {
                if (GUI.clSceneConfiguration.enSceneMode == SceneMode.StorageTakeOver)
                {
                    if (enSceneEvent == SceneInformation.Idle)
                    {
                        HideToolTip();

                        // Decides from the previous event. Idle after StoringEnd reports deletion
                        // only while the left half is held, and Idle after StoringStart reports
                        // cancellation.
                        switch (m_enSceneInformation)
                        {
                            case SceneInformation.Idle:
                                break;

                            case SceneInformation.StoringEnd:
                                if (m_boButtonLeftPushed)
                                {
                                    m_enSceneInformation = enSceneEvent;
                                    Touch2MessageBox.Show(Text + ": " + GUI.clGeneralSettings.strTextSceneDeleted, MessageBoxButtons.OK);
                                }
                                break;

                            case SceneInformation.StoringStart:
                                m_enSceneInformation = enSceneEvent;
                                Touch2MessageBox.Show(Text + ": " + GUI.clGeneralSettings.strTextSceneCanceled, MessageBoxButtons.OK);
                                break;
                        }
                    }
                    else if (enSceneEvent == SceneInformation.StoringEnd)
                    {
                        ShowToolTip(Text + ": " + GUI.clGeneralSettings.strTextSceneStored);
                    }
                    else if (enSceneEvent == SceneInformation.StoringStart)
                    {
                        ShowToolTip(Text + ": " + GUI.clGeneralSettings.strTextReadValues);
                    }
                    else
                    {
                        // Only Idle, StoringEnd and StoringStart are accepted in this mode.
                        throw new GUIException("Unexpected Exception in GUIButton.SetSceneState: Invalid SceneInformation: " + enSceneEvent.ToString());
                    }

                    // Recorded after every accepted event, so the next Idle knows what came before
                    // it.
                    m_enSceneInformation = enSceneEvent;
                }
                else if (GUI.clSceneConfiguration.enSceneMode == SceneMode.StorageSelective)
                {
                    // Idle moves to Programming on StoringStart, Programming moves to Idle on Idle
                    // or to Stored on StoringEnd, and Stored returns to Idle on Idle. Any other
                    // pairing is ignored.
                    switch (m_enSceneState)
                    {
                        case SceneState.Idle:
                            if (enSceneEvent == SceneInformation.StoringStart)
                            {
                                ShowToolTip(Text + ": " + GUI.clGeneralSettings.strTextProgrammingModeActivated);
                                m_enSceneState = SceneState.Programming;
                            }
                            break;

                        case SceneState.Programming:
                            switch (enSceneEvent)
                            {
                                case SceneInformation.Idle:
                                    m_enSceneState = SceneState.Idle;
                                    HideToolTip();

                                    Touch2MessageBox.Show(Text + ": " + GUI.clGeneralSettings.strTextSceneCanceled, MessageBoxButtons.OK);
                                    break;

                                case SceneInformation.StoringEnd:
                                    m_enSceneState = SceneState.Stored;

                                    ShowToolTip(Text + ": " + GUI.clGeneralSettings.strTextSceneStored);
                                    break;
                            }

                            break;

                        case SceneState.Stored:
                            if (enSceneEvent == SceneInformation.Idle)
                            {
                                HideToolTip();
                                m_enSceneState = SceneState.Idle;

                                // Deletion is reported only when the left half is still held as
                                // the scene returns to Idle.
                                if (m_boButtonLeftPushed)
                                {
                                    Touch2MessageBox.Show(Text + ": " + GUI.clGeneralSettings.strTextSceneDeleted, MessageBoxButtons.OK);
                                }
                            }
                            break;
                    }
                }
            }   
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e, true);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            bool boLeft;
            PaintEventArgs clPaintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);

            // Presses on a disabled button neither change the picture nor raise PushedEvent.
            if (Enabled == false)
            {
                return;
            }

            m_clMouseDown = e;

            GUI.Beep();

            // Decides which half was hit; outside the two-button philosophy this always sets the
            // left flag.
            boLeft = boLeftButton(e);
            
            if (boLeft == true)
            {
                m_boButtonLeftPushed = true;
            }
            else
            {
                m_boButtonRightPushed = true;
            }

            Draw(clPaintArgs, true);

            if (PushedEvent != null)
            {
                PushedEvent(this, e);
            }

        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            bool boLeft;
            PaintEventArgs clPaintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);

            if (Enabled == false)
            {
                return;
            }

            // Uses the press position, not the release position.
            boLeft = boLeftButton(m_clMouseDown);

            if (boLeft == true)
            {
                m_boButtonLeftPushed = false;
            }
            else
            {
                m_boButtonRightPushed = false;
            }

            // Releasing during scene programming hides the tooltip, while the pushed picture
            // remains through the Programming state.
            if (m_enSceneState == SceneState.Programming)
            {
                HideToolTip();
            }

            Draw(clPaintArgs, true);

            if (ReleasedEvent != null)
            {
                ReleasedEvent(this, e);
            }

        }

        /// <summary>
        /// In the two-button philosophy, X up to half the width counts as left; with width 200, X
        /// 100 is left and X 101 is right. Any other philosophy always reports left.
        /// </summary>
        private bool boLeftButton(MouseEventArgs clMouseEventArgs)
        {
            TButton clConfigButton = (TButton)Tag;

            if (clConfigButton.enControlPhilosophy == ButtonControlPhilosophy.TwoButton)
            {
                Int32 swWidthHalf = this.Width / 2;

                if (clMouseEventArgs.X <= swWidthHalf)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else // Single Function
            {
                return true;
            }
        }

        private void HideToolTip()
        {
            if (clUserInfoTip != null)
            {
                clUserInfoTip.Hide();
            }
        }

        /// <summary>
        /// Replaces the text, shows the box and raises it above sibling controls.
        /// </summary>
        private void ShowToolTip(String strText)
        {
            clUserInfoTip.Text = strText;
            clUserInfoTip.Visible = true;
            clUserInfoTip.BringToFront();
        }
    }

    /// <summary>
    /// Status display that shows an on/off state as a caption or an icon on a status background; a
    /// press only raises the static PushedEvent.
    /// </summary>
    public class GUIBoolState : GUIInteractionUnit
    {
        public delegate void PushedDelegate(GUIBoolState clGUIBoolState, MouseEventArgs clMouseEventArgs);
        /// <summary>
        /// Raised on every mouse down that reaches this control; no Enabled check is made here.
        /// </summary>
        public static event PushedDelegate PushedEvent;

        private bool m_boStateOn;
        private Icon m_clIconStateOn;
        private Icon m_clIconStateOff;

        public GUIBoolState(BoolState clConfigBoolState, bool boLargeControl, int wTopLeftX, int wTopLeftY)
            : base(clConfigBoolState, boLargeControl, wTopLeftX, wTopLeftY)
        {
            // Loads the icon only when the reference differs from 0xFFFF; otherwise it stays null.
            // The file name is the symbol path, then X, then the reference as four uppercase hex
            // digits, then a suffix, so reference 26 gives X001A_OffReleased.ico.
            if (clConfigBoolState.wOffSymbolFileRef != 0xFFFF)          // icon is shown in 4-6-2 only
            {
                String strOffSymbolFile = GUI.strSymbolPath + "X" + clConfigBoolState.wOffSymbolFileRef.ToString("X4") + "_OffReleased.ico";
                Stream clIconStreamOff = new FileStream(strOffSymbolFile, FileMode.Open, FileAccess.Read);
                m_clIconStateOff = new System.Drawing.Icon(clIconStreamOff);
                clIconStreamOff.Close();
            }

            if (clConfigBoolState.wOnSymbolFileRef != 0xFFFF)          // icon is shown in 4-6-2 only
            {
                String strOffSymbolFile = GUI.strSymbolPath + "X" + clConfigBoolState.wOnSymbolFileRef.ToString("X4") + "_OffReleased.ico";
                Stream clIconStreamOn = new FileStream(strOffSymbolFile, FileMode.Open, FileAccess.Read);
                m_clIconStateOn = new System.Drawing.Icon(clIconStreamOn);
                clIconStreamOn.Close();
            }

        }

        /// <summary>
        /// Stores the state and repaints at once.
        /// </summary>
        public void SetState(bool boOn)
        {
            PaintEventArgs clPaintArgs = new PaintEventArgs(CreateGraphics(), ClientRectangle);
            m_boStateOn = boOn;
            Draw(clPaintArgs, true);
        }

        public override void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
        {
            BoolState clConfigBoolState = (BoolState)Tag;
            int sdwImageCenterPosY;

            Bitmap clBitmap;

            // Draws on a fresh copy of the shared status background, so captions and icons from
            // earlier draws do not build up on that image.
            if (boLargeControl == true)
            {
                clBitmap = new Bitmap(GUI.clImageStatusLarge);
                sdwImageCenterPosY = GUI.csdwLargeControlIconCenterPosY;
            }
            else
            {
                clBitmap = new Bitmap(GUI.clImageStatusSmall);
                sdwImageCenterPosY = GUI.csdwSmallControlIconCenterPosY;
            }

            Rectangle clImagePos;

            // With boRefresh the clip area of the composed bitmap is copied unscaled; otherwise
            // the whole control-sized area is scaled into the clip rectangle.
            if (boRefresh)
            {
                clImagePos = clPaintArgs.ClipRectangle;
            }
            else
            {
                clImagePos = new Rectangle(0, 0, this.Width, this.Height);
            }

            Graphics clBmpGraphics = Graphics.FromImage((Image)clBitmap);

            // The caption is centred in the function area, whose height follows the large or small
            // control size.
            if (clConfigBoolState.enViewMode == ViewMode.Text)                                // Text
            {
                Font clFont = GUI.CreateFont(FontSizeAndStyle.Large);
                StringFormat clNormalText = new StringFormat();
                RectangleF clTextPos;
                if (boLargeControl == true)
                {
                    clTextPos = new RectangleF(GUI.cwFunctionBorderLeft, GUI.cwFunctionBorderTop,
                        GUI.cwFunctionWidth, GUI.cwFunctionLargeHeight);
                }
                else
                {
                    clTextPos = new RectangleF(GUI.cwFunctionBorderLeft, GUI.cwFunctionBorderTop,
                        GUI.cwFunctionWidth, GUI.cwFunctionHeight);
                }

                clNormalText.LineAlignment = StringAlignment.Center;
                clNormalText.Alignment = StringAlignment.Center;
                Color clColor = GUI.clTextColorStatus;

                String strText;

                if (m_boStateOn == true)
                {
                    strText = clConfigBoolState.strOnCaption;
                }
                else
                {
                    strText = clConfigBoolState.strOffCaption;
                }

                clBmpGraphics.DrawString(strText, clFont, new SolidBrush(clColor), clTextPos, clNormalText);

                clPaintArgs.Graphics.DrawImage((Image)clBitmap, clPaintArgs.ClipRectangle, clImagePos, GraphicsUnit.Pixel);

                return;
            }
            else // Symbol mode
            {
                Icon clIcon;

                if (m_boStateOn == true)
                {
                    clIcon = m_clIconStateOn;
                }
                else
                {
                    clIcon = m_clIconStateOff;
                }

                // With no icon loaded for the current state, only the plain background is drawn.
                if (clIcon != null)
                {
                    clBmpGraphics.DrawIcon(clIcon, GUI.csdwIconCenterPosX, sdwImageCenterPosY);
                }

                clPaintArgs.Graphics.DrawImage((Image)clBitmap, clPaintArgs.ClipRectangle, clImagePos, GraphicsUnit.Pixel);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e, true);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Forwards every press; this control keeps no pushed state and does not redraw on
            // press.
            base.OnMouseDown(e);

            if (PushedEvent != null)
            {
                PushedEvent(this, e);
            }
        }
    }
}
