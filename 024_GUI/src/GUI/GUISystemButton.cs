using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Configuration;

namespace GUI
{
    /// <summary>
    /// Represents a panel with static characteristics. A SystemButton belongs to a
    /// SystemPage, which is placed on a system page (BaseSystemPage) having a striking
    /// design.
    /// </summary>
    public class GUISystemButton : GUIInteractionUnit
    {
        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        private const UInt16 m_cwShortLong = 500;

        /// <summary>
        /// Static, so one subscription receives the pushes of every system button. It is raised
        /// after navigation with the destination page, or with null when no page was shown.
        /// </summary>
        public static event PushedDelegate PushedEvent;

        /// <summary>
        /// optional bitmap, which is displayed in released state of the button.
        /// </summary>
        public Bitmap clBitmapReleased;
        /// <summary>
        /// optional bitmap, which is displayed in pressed state of the button.
        /// </summary>
        public Bitmap clBitmapPushed;
        /// <summary>
        /// optional bitmap, which is displayed if the button is not enabled.
        /// </summary>
        public Bitmap clBitmapLocked;

        /// <summary>
        /// Raised after the pushed image is drawn. If it returns false, the push is cancelled
        /// before ChangePage, navigation and PushedEvent. With several handlers only the result of
        /// the last one counts.
        /// </summary>
        public event boValidatingDelegate boValidating;
        private delegate void ButtonPushedLongInvokation();
        public event ChangePageDelegate ChangePage;

        public delegate void ChangePageDelegate(object clSender);
        public delegate void PushedDelegate(BasePage clDestinationPage);
        public delegate bool boValidatingDelegate(object clSender);

        /// <summary>
        /// type of the button
        /// </summary>
        public SystemButtonType enButtonType;

        /// <summary>
        /// true if the button is pressed
        /// </summary>
        bool m_boPushed;

        /// <summary>
        /// constructor of the system button
        /// </summary>
        public GUISystemButton()
        {
        }

        /// <summary>
        /// the background of the system button is not drawn
        /// </summary>
        /// <param name="clPaintArgs">arguments to use fpr painting</param>
        public override void DrawBackground(PaintEventArgs clPaintArgs)
        {
        }

        /// <summary>
        /// draws the button
        /// </summary>
        /// <param name="e">arguments to use fpr painting</param>
        /// <param name="boRefresh">true = draw only if needed</param>
        public override void Draw(PaintEventArgs e, bool boRefresh)
        {
            Rectangle clPaintRect;
            // With boRefresh the clip rectangle is also the source rectangle, so only the
            // invalidated part is copied from the bitmap. A full draw takes the whole control area
            // as source but still draws into the clip rectangle.
            if (boRefresh == true) // if true, only the changes are shown
                clPaintRect = e.ClipRectangle;
            else
                clPaintRect = new Rectangle(0, 0, this.Width, this.Height);

            if (this.Enabled == true)
            {
                // The bitmap for the current state must be set, because Graphics.DrawImage throws
                // ArgumentNullException for a null image.
                if (m_boPushed == true)
                    e.Graphics.DrawImage(clBitmapPushed, e.ClipRectangle, clPaintRect, GraphicsUnit.Pixel);
                else
                    e.Graphics.DrawImage(clBitmapReleased, e.ClipRectangle, clPaintRect, GraphicsUnit.Pixel);
            }
            else
            {
                // A disabled button always shows clBitmapLocked, whatever m_boPushed is.
                e.Graphics.DrawImage(clBitmapLocked, e.ClipRectangle, clPaintRect, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// overwrites the paint-event for own painting management
        /// </summary>
        /// <param name="e">information about the paint event</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting always takes the refresh path, so only the clip area is redrawn.
            Draw(e, true);
        }

        /// <summary>
        /// overwrites the background paint-event for own painting management
        /// </summary>
        /// <param name="e">information about the paint event</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // DrawBackground draws nothing, so the button bitmaps must cover the whole control
            // area or older pixels stay visible.
            DrawBackground(e);
        }

        /// <summary>
        /// changes the state of the button (covered because the behaviour shall be different
        /// from a GUIFunction)
        /// </summary>
        /// <param name="e">parameters of the mouse event</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

          // The parent must be a BaseForm; any other parent throws InvalidCastException here,
          // before any feedback is given.
          BaseForm clParent = (BaseForm)this.Parent;

            // The clip is set to the whole client area, so the refresh path in Draw repaints the
            // complete button.
            PaintEventArgs clPaintArgs = new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle);
            Form clDestPage = null;

            GUI.Beep();
            // The pushed image is shown before validation, so the user gets feedback even if
            // validation then refuses. On refusal the flag stays set until OnMouseUp.
            m_boPushed = true;
            Draw(clPaintArgs, true);

            if (boValidating != null)
            {
                if (boValidating(this) == false)
                {
                    return;
                }
            }

            // Raised before the destination is checked, so it also fires when no page is shown
            // afterwards.
            if (ChangePage != null)
            {
                ChangePage(this);
            }

            switch (enButtonType)
            {
                case SystemButtonType.Home:
                    // Nothing happens if no start page exists, the start page is already shown, or
                    // the password check fails. clDestPage then stays null.
                    if ((Program.clStartPage != null) && (clParent != Program.clStartPage) &&
                        (GUI.boCheckPassword((BasePage)Program.clStartPage) == true))
                    {
                        clDestPage = Program.clStartPage;
                        GUI.StartMeasureInterval("Activate Page NavigationHome", true);
                        Program.clStartPage.Show();
                        Program.clStartPage.BringToFront();
                        // The previous page's memory is released only after the destination is
                        // shown and in front.
                        GUI.FreePageMemory(Program.clStartPage, clParent);
                    }
                    break;
                case SystemButtonType.NavigationHome:
                    if ((GUI.clNavigationHome != null) && (clParent != GUI.clNavigationHome) &&
                        (GUI.boCheckPassword((BasePage)GUI.clNavigationHome) == true))
                    {
                        clDestPage = GUI.clNavigationHome;
                        GUI.StartMeasureInterval("Activate Page NavigationHome", true);
                        GUI.clNavigationHome.Show();
                        GUI.clNavigationHome.BringToFront();
                        GUI.FreePageMemory(GUI.clNavigationHome, clParent);
                    }
                    break;
                case SystemButtonType.Up:
                    // The parent's Tag must hold its Page configuration. Its wParentPageID is the
                    // key into clGUIPages. An unknown ID leaves the page unchanged.
                    Page clParentPage = (Page)clParent.Tag; // information is stored in property Tag
                    BaseForm clUpPage;
                    if ((GUI.clGUIPages.TryGetValue((int)clParentPage.wParentPageID, out clUpPage) == true) &&
                        (GUI.boCheckPassword((BasePage)clUpPage) == true))
                    {
                        clDestPage = clUpPage;
                        clUpPage.Show();
                        clUpPage.BringToFront();

                        GUI.FreePageMemory(clUpPage, clParent);
                    }
                    break;
                case SystemButtonType.Backward:
                    // Backward and Forward do nothing on a page without a previous or next
                    // sub-page.
                    if (clParent.clPreviousSubPage != null)
                    {
                        clDestPage = clParent.clPreviousSubPage;
                        GUI.StartMeasureInterval("Activate Page " + clDestPage.Text, true);
                        clDestPage.Show();
                        clDestPage.BringToFront();
                        GUI.FreePageMemory(clDestPage, clParent);
                    }
                    break;
                case SystemButtonType.Forward:
                    if (clParent.clNextSubPage != null)
                    {
                        clDestPage = clParent.clNextSubPage;
                        GUI.StartMeasureInterval("Activate Page " + clDestPage.Text, true);
                        clDestPage.Show();
                        clDestPage.BringToFront();
                        GUI.FreePageMemory(clDestPage, clParent);
                    }
                    break;
                case SystemButtonType.SystemSettings:
                    MessageBox.Show("This function is not available in the preview!",
                        "Function not available!", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    // set button back to the released state
                    this.OnMouseUp(null);
                    break;
                default:
                    // Every SystemButtonType needs a case here. An unhandled type throws after
                    // ChangePage has already been raised.
                    throw new GUIException("Unknown SystemButton type: " + enButtonType.ToString());
            }

            if (PushedEvent != null) // raise EVENT
            {
                PushedEvent((BasePage)clDestPage);
            }
        }

        /// <summary>
        /// changes state of the button back to released
        /// </summary>
        /// <param name="e">parameters of the mouse event</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            PaintEventArgs clPaintArgs = new PaintEventArgs(this.CreateGraphics(), this.ClientRectangle);

            base.OnMouseUp(e);
            // The flag is cleared after the base handler has run, then the released image is
            // drawn.
            m_boPushed = false;
            Draw(clPaintArgs, true);
        }
    }
}
