namespace GUI
{
  using System.Windows.Forms;
  using System.Drawing;

  /// <summary>
  /// Class describing a picture box contained in a page. This picture box displays the static content of the page.
  /// </summary>
  public class PagePictureBox : System.Windows.Forms.PictureBox
  {
    /// <summary>
    /// Default Constructor creates the PagePictureBox object
    /// </summary>
    public PagePictureBox() : base()
    {
    }

    /// <summary>
    /// Overrides the OnPaint method of the PictureBox class.
    /// </summary>
    /// <param name="e">paint event parameters</param>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
      if (this.Image != null)
      {
        // Only the invalidated area is copied, at the same source and destination position, so the
        // image is drawn unscaled from the top-left corner.
        e.Graphics.DrawImage(this.Image, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
        // This ends the timing of the page build that was started elsewhere.
        GUI.StopMeasureInterval("... done in ", true);
      }
      // The picture box is sent behind the other controls of the page on every paint, so it stays
      // the page background.
      this.SendToBack();
    }

    /// <summary>
    /// Overrides the OnPaintBackground method of the PictureBox class.
    /// </summary>
    /// <param name="e">paint event parameters</param>
    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
    {
      // This text is built but never used; it needs Parent to be non-null.
      string strLogText = "OnPaintBackground" + " " + this.BackColor.ToArgb().ToString("X8") + " " + this.Parent.Text;

      base.OnPaintBackground(e);
    }

    /// <summary>
    /// Overrides the OnMouseDown method of the Control class in order to update the StandBy timer.
    /// </summary>
    /// <param name="e">mouse parameters</param>
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // Touching the page background counts as user activity for the stand-by timer.
      Program.ResetStandByTimer();
    }
  }
}
