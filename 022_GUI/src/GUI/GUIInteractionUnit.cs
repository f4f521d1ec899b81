/*
 * Provides the base control for everything placed on a page: its size comes from the large or
 * normal function height, and its background is a title bitmap with the caption above it.
 * Subclasses supply the content through Draw. Two static events are shared by every instance.
 * AddExternalObjectEvent announces, at construction, each unit that carries an external object
 * reference, and ReleasedEvent reports every mouse release. Pressing any unit resets the program's
 * standby timer, and Ctrl+Alt+Delete on a focused unit exits the program.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Configuration;

namespace GUI
{
	////////////////////////////////////////////////////////////////////////////////
	// GUIInteractionUnit class
	//
	public class GUIInteractionUnit : Control
	{
		/// <summary>
		/// Chosen at construction; selects the large function height instead of the normal one.
		/// </summary>
		public bool boLargeControl;
		/// <summary>
		/// Set for the second unit in a two-row container so that only the first one draws the
		/// shared title.
		/// </summary>
		public bool boSuppressTitle;
		/// <summary>
		/// Index of the configuration element this unit was created from, assigned by GUIPage after
		/// creation.
		/// </summary>
		public UInt16 wElementID;

		////////////////////////////////////////////////////////////////////////////////
		// Delegate
		//
		public delegate void AddInternalObjectDelegate(int wObjectNr, object clObject);
		public delegate void AddExternalObjectDelegate(int wObjectNr, object clObject);
		public delegate void AddStateMachineInstanceDelegate(Int32 sdwStateMahinceInstance, object clObject);

		public delegate void ReleasedDelegate(GUIInteractionUnit clGUIInteractionUnit, MouseEventArgs clMouseEventArgs);

        /// <summary>
        /// Backing field for the static event; a single list serves all units and their subclasses.
        /// </summary>
        static private AddExternalObjectDelegate m_clAddExternalObjectHandler;
        public static event AddExternalObjectDelegate AddExternalObjectEvent 
        {
            add { m_clAddExternalObjectHandler += value; }
            remove { m_clAddExternalObjectHandler -= value; }
        }
        
        /// <summary>
        /// Static like the external object handler, so a subscriber receives releases from every
        /// unit on every page.
        /// </summary>
        static private ReleasedDelegate m_clReleasedHandler;
        public static event ReleasedDelegate ReleasedEvent 
        {
            add { m_clReleasedHandler += value; }
            remove { m_clReleasedHandler -= value; }
        }
		////////////////////////////////////////////////////////////////////////////////
		// member functions
		//
		//////////////////////////////////////////////////////////////////////////////
		// constructor
		public GUIInteractionUnit()
		{
		}
		public GUIInteractionUnit(Configuration.InteractionUnit clConfigInteractionUnit, bool boLargeControl, int wTopLeftX, int wTopLeftY)
		{
			// The configuration object is kept in Tag; subclasses such as GUIShortcutButton cast
			// it back to their own configuration type.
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

			// Any reference other than 0xFFFF is announced to subscribers together with this
			// control; no event is raised when no one subscribed.
			if (clConfigInteractionUnit.wObjectReferenceExternal != 0xFFFF)
			{
                if (m_clAddExternalObjectHandler != null)
				    m_clAddExternalObjectHandler(clConfigInteractionUnit.wObjectReferenceExternal, this);
			}
		}
		//////////////////////////////////////////////////////////////////////////////
		// OnPaint
		//
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Passing true makes subclass Draw implementations copy only the invalidated clip
			// area.
			Draw(e, true);
		}
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// DrawBackground uses parent coordinates, so shift them onto the unit's own surface.
			pevent.Graphics.TranslateTransform(-Location.X, -Location.Y);
			// The translation is undone afterwards, because the same Graphics object is used for
			// the rest of the paint cycle.
			DrawBackground(pevent);
			pevent.Graphics.TranslateTransform(Location.X, Location.Y);
		}
		//////////////////////////////////////////////////////////////////////////////
		// OnKeyDown
		//
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Control && e.Alt && e.KeyCode == Keys.Delete)
			{
				Program.Exit();
			}
		}
		//////////////////////////////////////////////////////////////////////////////
		// Visualizer for Text and colour
		//
		public virtual void Draw(PaintEventArgs clPaintArgs, bool boRefresh)
		{
			// The base unit has no content; subclasses override this to paint into the clip
			// rectangle.
			return;
		}
		/// <summary>
		/// Draws the title bitmap and the caption in the parent's coordinate system, starting at
		/// this unit's Location.
		/// </summary>
		public virtual void DrawBackground(PaintEventArgs clPaintArgs)
		{
			if (boSuppressTitle)
				return;

			System.Drawing.Color clColorTextTitle = GUI.clTextColorTitle;
			System.Drawing.Font clFontSmall = GUI.CreateFont(FontSizeAndStyle.Small);

			// Left upper corner
			int x1 = Location.X;
			int y1 = Location.Y;

			// Define Source Rectangle Size
			System.Drawing.Rectangle clRectSource = new Rectangle(
					0,
					0,
					GUI.clInteractionUnitTitle.Width,
					GUI.clInteractionUnitTitle.Height);

			// Bounding Rectangle with size
			System.Drawing.Rectangle clRectTarget = new Rectangle(
					x1,
					y1 + GUI.csdwBgndOffsetY,
					GUI.clInteractionUnitTitle.Width,
					GUI.clInteractionUnitTitle.Height);

			// Draws the title image at its native size, shifted down by the common background
			// offset.
			clPaintArgs.Graphics.DrawImage(GUI.clInteractionUnitTitle, clRectTarget, clRectSource, GraphicsUnit.Pixel);

			System.Drawing.StringFormat clStrFormatCentered = new StringFormat();
			// Far line alignment puts the caption on the bottom edge of its box, so it sits just
			// above the title image.
			clStrFormatCentered.LineAlignment = StringAlignment.Far;

			// The box is 1.8 times the small font size high, truncated, and ends at Location.Y
			// plus the text offset; with a font size of 11 the height would be 19 pixels.
			Rectangle clRect = new Rectangle(
					x1 + GUI.csdwTextPosX, 	// x start
					y1 - (int)(1.8 * GUI.csdwFontSizeSmall) + GUI.csdwTextPosY, // y start
					GUI.clInteractionUnitTitle.Width - 2 * GUI.csdwTextPosX, // width
					(int)(1.8 * GUI.csdwFontSizeSmall)); // height

            if (Text != null)
			    using (SolidBrush clBrush = new SolidBrush(clColorTextTitle))
			        clPaintArgs.Graphics.DrawString(Text, clFontSmall, clBrush, clRect, clStrFormatCentered);
			clStrFormatCentered.Dispose();
			clFontSmall.Dispose();
		}
		//////////////////////////////////////////////////////////////////////////////
		// OnMouseDown
		//
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Any touch on a unit counts as user activity for the standby timer.
			Program.ResetStandByTimer();
		}
		//////////////////////////////////////////////////////////////////////////////
		// OnMouseUp
		//
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
            // Raised after the base handling, so Control's MouseUp subscribers run before the
            // static release subscribers.
            if (m_clReleasedHandler != null)
                m_clReleasedHandler(this, e);
		}
	}
}
