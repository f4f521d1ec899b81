using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUI
{
    public class GUIInteractionUnit : Control
    {
        public static event AddExternalObjectDelegate AddExternalObjectEvent;
        
        public static event ReleasedDelegate ReleasedEvent;

        public Boolean boLargeControl;
        public Boolean boSuppressTitle;

        public UInt16 wElementID;

        /// <summary>
        /// Delegate that is used for adding external communication objects
        /// </summary>
        /// <param name="wObjectNr">Object ID of the external object</param>
        /// <param name="GUIInteractionUnit">Interaction unit for which the object has to be added</param>
        public delegate void AddExternalObjectDelegate(int wObjectNr, object clObject);

        /// <summary>
        /// Delegate that is used for adding internal communication objects which are public, not private
        /// </summary>
        /// <param name="wObjectNr">Object ID of the internal object</param>
        /// <param name="GUIInteractionUnit">Interaction unit for which the object has to be added</param>
        public delegate void AddInternalObjectDelegate(int wObjectNr, object clObject);

        /// <summary>
        /// Delegate that is used for adding StateMachineInstaces
        /// </summary>
        /// <param name="sdwStateMahinceInstance">Runtime object containing the state</param>
        /// <param name="GUIInteractionUnit">Interaction unit for which the object has to be added</param>
        public delegate void AddStateMachineInstanceDelegate(int sdwStateMahinceInstance, object clObject);

		public delegate void ReleasedDelegate(GUIInteractionUnit clGUIInteractionUnit, MouseEventArgs clMouseEventArgs);

        #region constructors

        public GUIInteractionUnit()
        {

        }

        /// <summary>
        /// Creates a visual representation of the InteractionUnit
        /// </summary>
        /// <param name="clConfigInteractionUnit">Object provideing values for the control</param>
        public GUIInteractionUnit(Configuration.InteractionUnit clConfigInteractionUnit, Boolean boLargeControl, int wTopLeftX, int wTopLeftY)
        {
            Tag = clConfigInteractionUnit;

            Text = clConfigInteractionUnit.strCaption;

            this.boLargeControl = boLargeControl;

            int wHeight;

            if (this.boLargeControl)
                wHeight = GUI.cwFunctionAndBorderLargeHeight;
            else
                wHeight = GUI.cwFunctionAndBorderHeight;
            
            Size = new Size(GUI.cwFunctionAndBorderWidth, wHeight);

            Location = new Point(wTopLeftX, wTopLeftY);


            // LastValue_UInt16 marks an element with no external object reference, and then
            // nothing is registered.
            if (clConfigInteractionUnit.wObjectReferenceExternal != Program.LastValue_UInt16 && AddExternalObjectEvent != null)
                AddExternalObjectEvent(clConfigInteractionUnit.wObjectReferenceExternal, this);                       
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Draw(e, true);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // DrawBackground uses parent coordinates, so shift them onto the unit's own surface.
            pevent.Graphics.TranslateTransform(-Location.X, -Location.Y);
            DrawBackground(pevent);
            pevent.Graphics.TranslateTransform(Location.X, Location.Y);
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Ctrl+Alt+Delete on any interaction unit exits the program.
            if (e.Control && e.Alt && e.KeyCode == Keys.Delete)
            {
                Program.Exit();
            }
        }

        /// <summary>
        /// Draws the InteractionUnit with <br></br>
        /// all data available<br></br>
        /// :-)
        /// </summary>
        public virtual void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
        {
           
        }
         
        public virtual void DrawBackground(PaintEventArgs clPaintArgs)
        {
            // Title drawing uses client coordinates.
            if (!boSuppressTitle)
            {
                Color clColor = GUI.clTextColorTitle;
                Font clFont = GUI.CreateFont(FontSizeAndStyle.Small);
                int x = 0;
                int y = 0;

                Rectangle clSourceTitleRectangle = new Rectangle(0, 0, GUI.clInteractionUnitTitle.Width, GUI.clInteractionUnitTitle.Height); 
                Rectangle clTargetTitleRectangle = new Rectangle(x, y + GUI.csdwBgndOffsetY, GUI.clInteractionUnitTitle.Width, GUI.clInteractionUnitTitle.Height);
                clPaintArgs.Graphics.DrawImage(GUI.clInteractionUnitTitle, clTargetTitleRectangle, clSourceTitleRectangle, GraphicsUnit.Pixel);

                StringFormat clStringFormat_Upper = new StringFormat();
                clStringFormat_Upper.LineAlignment = StringAlignment.Far;
                // The caption box is 1.8 font heights tall and sits above the title position; with
                // font size 10 it is 18 px high and starts 18 px above y plus csdwTextPosY.
                Rectangle clUpperTextRectangle = new Rectangle(x + GUI.csdwTextPosX, y - (int)(1.80 * GUI.csdwFontSizeSmall) + GUI.csdwTextPosY, GUI.clInteractionUnitTitle.Width - 2 * GUI.csdwTextPosX, (int)(1.80 * GUI.csdwFontSizeSmall));

                using (SolidBrush clBrush = new SolidBrush(clColor))
                    clPaintArgs.Graphics.DrawString(Text, clFont, clBrush, (RectangleF)clUpperTextRectangle, clStringFormat_Upper);
                clStringFormat_Upper.Dispose();
                clFont.Dispose();
            }
        }        

        /// <summary>
        /// EventHandler for Mouse ButtonDown
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Any touch restarts the standby timer.
            Program.ResetStandByTimer();
        }

        /// <summary>
        /// Eventhandler for Mousbutton Up
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (ReleasedEvent != null)
                ReleasedEvent(this, e);

        }
        
    }

    /// <summary>
    /// Control to draw page captions
    /// </summary>
    public class GUILabel : GUIInteractionUnit
    {

        public override void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
        {
            StringFormat clStringFormat = new StringFormat();

            // The text is drawn into an off-screen bitmap first and then copied only within the
            // clip rectangle.
            Bitmap clBitmap = new Bitmap(Size.Width, Size.Height);
            Graphics clGraphics = Graphics.FromImage(clBitmap);

            Rectangle clRectangle;
            if (boRefresh)
                clRectangle = clPaintArgs.ClipRectangle;
            else
                clRectangle = new Rectangle(0, 0, clBitmap.Size.Width, clBitmap.Size.Height);

            clStringFormat.LineAlignment = StringAlignment.Far;
            clStringFormat.Alignment = StringAlignment.Far;

            using (SolidBrush clBackBrush = new SolidBrush(this.BackColor))
                clGraphics.FillRectangle(clBackBrush, this.ClientRectangle);                

            using (SolidBrush clForeBrush = new SolidBrush(ForeColor))
                clGraphics.DrawString(Text, Font, clForeBrush, new Rectangle(0, 0, Size.Width, Size.Height), clStringFormat);

            clPaintArgs.Graphics.DrawImage(clBitmap, clPaintArgs.ClipRectangle, clRectangle, GraphicsUnit.Pixel);
            
            clStringFormat.Dispose();
            clGraphics.Dispose();
            clBitmap.Dispose();
        }
        /// <summary>
        /// Background painting is skipped because Draw fills the whole client area itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {

            // Ignore Paint Background messages
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e, true);
        }

        public override void DrawBackground(PaintEventArgs pevent)
        {
           
        }

        public GUILabel()
        {

        }

    }

}
