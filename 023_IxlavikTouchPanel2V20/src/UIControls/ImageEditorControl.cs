/*
 * A PictureBox that draws a selection rectangle over its image and lets the user move it, or
 * resize it by an edge or corner, with the left mouse button. OnMouseDown hit-tests the rectangle
 * and records the grabbed part, the mouse position and the starting rectangle. While a part is
 * being tracked, OnMouseMove recomputes the selection from that starting state and clamps it to
 * the image. OnMouseUp ends tracking. Each accepted change, from the Selection property or from a
 * drag, raises SelectionChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ixlavik.TouchPanel2V20.UIControls
{
    /// <summary>
    /// Zeigt Bilder an und ermöglicht die Anzeige einer rechteckigen Aussschneidemaske.
    /// </summary>
    public class ImageEditorControl : PictureBox
    {
        #region Type declarations
        /// <summary>
        /// Bit flags for the part of the selection under the mouse; the combined values are sums of
        /// the single edges, so a mask such as "&amp; HitCode.Left" finds the edge inside any
        /// combination.
        /// </summary>
        private enum HitCode
        { 
            None = 0,
            Left = 1,
            Right = 2,
            Top = 4,
            Bottom = 8,
            TopLeft = Top + Left,
            TopRight = Top + Right,
            BottomLeft = Bottom + Left,
            BottomRight = Bottom + Right,
            /// <summary>
            /// Move has all four edge bits (15), so drag code that moves each edge by the same
            /// delta ends up shifting the rectangle without resizing it.
            /// </summary>
            Move = Left + Right + Top + Bottom
        }

        public delegate void SelectionChangedEventHandler(object sender, System.EventArgs args);
        #endregion Type declarations

        #region Private instance members
        /// <summary>
        /// Determines whether the selection is currently visible.
        /// </summary>
        private bool m_boSelectionVisible;
        /// <summary>
        /// m_enTracking == None: Not right now
        /// m_enTracking != None: Currently changing the selection with the mouse.
        /// </summary>
        private HitCode m_enTracking;
        /// <summary>
        /// Position of the mouse at the time when tracking started.
        /// </summary>
        private Point m_stTrackOrigin;
        /// <summary>
        /// Selection rectangle before tracking started.
        /// </summary>
        private Rectangle m_stSelectionBeforeTracking;

        /// <summary>
        /// Backing delegate for the SelectionChanged event; it stays null until a handler is added,
        /// so every raise checks for null first.
        /// </summary>
        private SelectionChangedEventHandler OnSelectionChanged;
        /// <summary>
        /// Selection in client coordinates; because the image is drawn unscaled at the origin,
        /// these equal image pixel coordinates, which the drag clamping relies on.
        /// </summary>
        private Rectangle m_stSelection;
        #endregion Private instance members

        #region Construction and Destruction
        public ImageEditorControl()
        {
            m_boSelectionVisible = false;
            m_enTracking = HitCode.None;
            // Normal mode draws the image at its original size in the upper-left corner, which
            // keeps mouse positions and image pixels on the same scale.
            this.SizeMode = PictureBoxSizeMode.Normal;

        }
        #endregion Construction and Destruction

        #region Implementation
        /// <summary>
        /// Gets/sets a value indicating whether the rectarangle is visible.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool SelectionVisible
        {
            get
            {
                return m_boSelectionVisible;
            }
            set
            {
                // Repaints only on a real change; hiding the selection also needs a repaint so the
                // old rectangle disappears.
                if (value != this.m_boSelectionVisible)
                {
                    this.m_boSelectionVisible = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets/sets the current selection.
        /// </summary>
        [System.ComponentModel.DefaultValue((string)null)]
        public Rectangle Selection
        {
            get
            {
                return m_stSelection;
            }
            set
            {
                // Assigning an equal rectangle does nothing and raises no event; a hidden
                // selection is stored and reported but not repainted.
                if (value != m_stSelection)
                {
                    this.m_stSelection = value;

                    if (m_boSelectionVisible)
                    {
                        // Schedule a redraw.
                        this.Invalidate();
                    }

                    if (OnSelectionChanged != null)
                    {
                        OnSelectionChanged(this, new EventArgs());
                    }
                }
            }
        }

        public event SelectionChangedEventHandler SelectionChanged
        {
            // Synchronized makes add and remove lock on this instance, so concurrent subscribers
            // do not lose each other's handlers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.OnSelectionChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.OnSelectionChanged -= value;
            }
        }

        /// <summary>
        /// Zeichnet den Rechteck als letzten Schritt
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paints the image first, so the rectangle is drawn on top of it.
            base.OnPaint(e);
            if (this.SelectionVisible)
            {
                System.Drawing.Brush clBrush = new HatchBrush(HatchStyle.DarkUpwardDiagonal, System.Drawing.Color.DarkGray, System.Drawing.Color.LightGray);
                // A 3-pixel pen is centred on the rectangle's outline, reaching about 1.5 pixels
                // to each side; the drag code's 3-pixel invalidation band covers this.
                Pen clPen = new Pen(clBrush, 3);
                e.Graphics.DrawRectangle(clPen, m_stSelection);
                clPen.Dispose();
                clBrush.Dispose();
                clPen = null;
                clBrush = null;
            }

        }




        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // With no visible selection there is nothing to grab, so the cursor is reset and no
            // tracking or hit-testing takes place.
            if (!this.SelectionVisible)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }
            Point clMouse = new Point(e.X, e.Y);

            if (m_enTracking != HitCode.None)
            {
                // We are currently changing the selection rectangle.
                // Find out how much the mouse has been moved.
                Size clDelta = new Size(clMouse.X - m_stTrackOrigin.X, clMouse.Y - m_stTrackOrigin.Y);
                // An edge-only drag ignores movement across that edge, e.g. a Top drag keeps Width
                // at zero however far the mouse moves sideways.
                if ((m_enTracking & (HitCode.Left | HitCode.Right)) == 0)
                {
                    clDelta.Width = 0;
                }
                if ((m_enTracking & (HitCode.Top | HitCode.Bottom)) == 0)
                {
                    clDelta.Height = 0;
                }

                // Adjust the rectangle so that it is no smaller than the minimum size
                // and no larger than the source image.
                for (int i = 0; i < 100; i++)
                {
                    // Each pass tries the current delta; if the result breaks a limit, the failing
                    // axis is moved one pixel nearer zero and the loop retries. Once both
                    // components reach zero the selection already matches the starting rectangle,
                    // so nothing is done.
                    if (clDelta.Height == 0 && clDelta.Width == 0)
                        return;

                    // Kept so the area of the old outline can be repainted after the change.
                    Rectangle clSelectionNow = this.m_stSelection;
                    // The new rectangle is always built from the starting rectangle plus the total
                    // delta since the mouse went down, so rounding and clamping errors do not pile
                    // up across events.
                    Rectangle clSelectionNext = this.m_stSelectionBeforeTracking;
                    if ((m_enTracking & HitCode.Left) != 0)
                    {
                        clSelectionNext.X += clDelta.Width;
                        clSelectionNext.Width -= clDelta.Width;
                    }
                    if ((m_enTracking & HitCode.Right) != 0)
                    {
                        clSelectionNext.Width += clDelta.Width;
                    }
                    if ((m_enTracking & HitCode.Top) != 0)
                    {
                        clSelectionNext.Y += clDelta.Height;
                        clSelectionNext.Height -= clDelta.Height;
                    }
                    if ((m_enTracking & HitCode.Bottom) != 0)
                    {
                        clSelectionNext.Height += clDelta.Height;
                    }

                    // A corner drag grows the dimension that falls short of the starting ratio.
                    // Example: start 100x50 (factor 0.5), BottomRight delta (20, 0) gives 120x50.
                    // iNewHeight is 60 and iNewWidth is 100. The width is large enough, so the
                    // height becomes 60, giving 120x60.
                    if (m_enTracking == HitCode.TopLeft ||
                        m_enTracking == HitCode.TopRight ||
                        m_enTracking == HitCode.BottomLeft ||
                        m_enTracking == HitCode.BottomRight)
                    {
                        // For corner drags we keep the aspect ratio of the original selection.
                        double dFactor = (double)m_stSelectionBeforeTracking.Height / (double)m_stSelectionBeforeTracking.Width;
                        int iNewHeight = (int)Math.Round(clSelectionNext.Width * dFactor);
                        int iNewWidth = (int)Math.Round(clSelectionNext.Height / dFactor);

                        if (clSelectionNext.Width < iNewWidth)
                        {
                            if ((m_enTracking & HitCode.Left) != 0)
                            {
                                // When the left edge is being dragged, widening must happen
                                // leftwards so that the fixed right edge stays in place; the Top
                                // case does the same vertically.
                                clSelectionNext.X -= (iNewWidth - clSelectionNext.Width);
                            }
                            clSelectionNext.Width = iNewWidth;
                        }
                        else if (clSelectionNext.Height < iNewHeight)
                        {
                            if ((m_enTracking & HitCode.Top) != 0)
                            {
                                clSelectionNext.Y -= (iNewHeight - clSelectionNext.Height);
                            }
                            clSelectionNext.Height = iNewHeight;
                        }
                    }

                    // The rectangle width/height cant be smaller than 16x16 pixels
                    // (or the image size, if the image is smaller)
                    bool boHMax = true;
                    bool boVMax = true;
                    // Minimum side length is 16 pixels, or the image's smaller side when the image
                    // is smaller than that, so a selection can still fit inside a tiny image.
                    int MAX_SIZE = Math.Min(this.Image.Height, this.Image.Width);
                    if (MAX_SIZE > 16)
                    {
                        MAX_SIZE = 16;
                    }
                    // boHMax and boVMax mark whether the horizontal and vertical results are
                    // acceptable; either becomes false when its side is too small or its edges
                    // leave the image.
                    if (boHMax && clSelectionNext.Width < MAX_SIZE)
                    {
                        boHMax = false;
                    }
                    if (boVMax && clSelectionNext.Height < MAX_SIZE)
                    {
                        boVMax = false;
                    }
                    // Is the rectangle area inside the picture
                    if (boHMax && clSelectionNext.Left < 0)
                    {
                        boHMax = false;
                    }
                    if (boVMax && clSelectionNext.Top < 0)
                    {
                        boVMax = false;
                    }
                    if (boHMax && clSelectionNext.Right > this.Image.Width)
                    {
                        boHMax = false;
                    }
                    if (boVMax && clSelectionNext.Bottom > this.Image.Height)
                    {
                        boVMax = false;
                    }
                    // Commit is direct, not through the Selection setter, so no equality check
                    // runs and the event is raised here instead.
                    if (boHMax && boVMax)
                    {
                        m_stSelection = clSelectionNext;

                        // Only a 3-pixel band around the new outline and one around the old
                        // outline are invalidated, with the inside excluded, so the image is not
                        // fully redrawn on each mouse move.
                        Rectangle r = m_stSelection;
                        r.Inflate(3, 3);

                        Rectangle r2 = m_stSelection;
                        r2.Inflate(-3, -3);

                        Region rgn = new Region(r);
                        rgn.Exclude(r2);

                        this.Invalidate(rgn);

                        r = clSelectionNow;
                        r.Inflate(3, 3);

                        r2 = clSelectionNow;
                        r2.Inflate(-3, -3);

                        rgn = new Region(r);
                        rgn.Exclude(r2);

                        this.Invalidate(rgn);

                        // Update paints the invalidated bands at once instead of waiting for the
                        // message queue, so the outline follows the mouse while dragging.
                        this.Update();

                        if (OnSelectionChanged != null)
                        {
                            OnSelectionChanged(this, new EventArgs());
                        }

                        return;

                    }
                    // Stepping toward zero finds the largest fitting delta. Example: image width
                    // 200, selection X 150 Width 40, Right drag +25: right edge 215 fails, and
                    // after 15 steps delta 10 gives right edge 200, which is accepted.
                    if (!boHMax)
                    // If width is not OK, approach the mouse coordinate step by step
                    {
                        if (clDelta.Width > 0) clDelta.Width--;
                        else if (clDelta.Width < 0) clDelta.Width++;
                    }
                    if (!boVMax)
                    {
                        if (clDelta.Height > 0) clDelta.Height--;
                        else if (clDelta.Height < 0) clDelta.Height++;
                    }

                }
                // If no delta fits within the loop's attempts, this mouse move leaves the
                // selection unchanged.
                return;
            }

            // Not tracking: show the cursor for the part of the rectangle under the mouse.
            HitCode enHit = this.HitTest(clMouse);
            // Without an active drag, the cursor shape shows what a press at this point would
            // grab.
            switch (enHit)
            {
                case HitCode.None:
                    this.Cursor = Cursors.Arrow;
                    break;

                case HitCode.Left:
                case HitCode.Right:
                    this.Cursor = Cursors.SizeWE;
                    break;

                case HitCode.Top:
                case HitCode.Bottom:
                    this.Cursor = Cursors.SizeNS;
                    break;

                case HitCode.TopLeft:
                case HitCode.BottomRight:
                    this.Cursor = Cursors.SizeNWSE;
                    break;

                case HitCode.TopRight:
                case HitCode.BottomLeft:
                    this.Cursor = Cursors.SizeNESW;
                    break;

                case HitCode.Move:
                    this.Cursor = Cursors.SizeAll;
                    break;
            }
        }


        /// <summary>
        /// Starts a drag operation if the mouse is over the selection rectangle.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only a left press on a visible selection, at an edge, corner or inside, starts
            // tracking; other presses leave the state untouched.
            if (this.SelectionVisible && e.Button == MouseButtons.Left)
            {
                Point clMouse = new Point(e.X, e.Y);
                HitCode enHit = this.HitTest(clMouse);
                if (enHit != HitCode.None)
                {
                    this.m_enTracking = enHit;
                    this.m_stTrackOrigin = clMouse;
                    // Saving the starting rectangle and mouse position lets OnMouseMove rebuild
                    // the selection from the total movement.
                    this.m_stSelectionBeforeTracking = this.m_stSelection;
                    // Capturing the mouse keeps move and up events coming to this control even
                    // when the pointer leaves it during a drag.
                    this.Capture = true;
                }
            }
        }


        /// <summary>
        /// Terminates a drag operation.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_enTracking != HitCode.None)
            {
                this.m_enTracking = HitCode.None;
            }

            // Capture is released on any button release, whether or not a drag was running.
            this.Capture = false;
        }


        // Internal helper functions.

        /// <summary>
        /// Determines whether the mouse is currently over the rectangle and if yes,
        /// over which part of it.
        /// </summary>
        /// <param name="clPoint"></param>
        /// <returns></returns>
        private HitCode HitTest(Point clPoint)
        {
            HitCode enHit = HitCode.None;
            // Signed distances from the point to each edge; Right and Bottom are X+Width and
            // Y+Height.
            int iHitLeft = clPoint.X - this.m_stSelection.Left;
            int iHitRight = clPoint.X - this.m_stSelection.Right;
            int iHitTop = clPoint.Y - this.m_stSelection.Top;
            int iHitBottom = clPoint.Y - this.m_stSelection.Bottom;
            // Tolerance in pixels on each side of an edge that still counts as grabbing it.
            const int iRandbreite = 5;

            // Example: selection (10,10,100,50) and point (12,58) give distances 2, -98, 48 and
            // -2. The point lies inside the expanded area, and the Left and Bottom distances are
            // under 5, so the result is BottomLeft.
            if (iHitLeft >= -iRandbreite && iHitRight <= iRandbreite &&
                iHitTop >= -iRandbreite && iHitBottom <= iRandbreite)
            {
                if (Math.Abs(iHitLeft) < iRandbreite)
                {
                    enHit |= HitCode.Left;
                }
                if (Math.Abs(iHitRight) < iRandbreite)
                {
                    enHit |= HitCode.Right;
                }
                if (Math.Abs(iHitTop) < iRandbreite)
                {
                    enHit |= HitCode.Top;
                }
                if (Math.Abs(iHitBottom) < iRandbreite)
                {
                    enHit |= HitCode.Bottom;
                }

                // A point inside the rectangle but near no edge grabs the whole selection for
                // moving.
                if (enHit == HitCode.None)
                {
                    enHit = HitCode.Move;
                }
            }

            return enHit;
        }

        #endregion Implementation

    }
}
