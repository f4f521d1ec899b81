/*
 * Shows a level as one of eleven bar images (0 to 10) from GUI.aclStateLarge or GUI.aclStateSmall.
 * Both setters convert their input to that level and redraw at once on a temporary Graphics, while
 * OnPaint redraws on normal paint requests. A mouse press raises the static PushedEvent.
 */
using System.Drawing;
using System.Windows.Forms;
namespace GUI {
	/// <summary>
	/// Summary description for GUIValueState.
	/// </summary>
	public class GUIValueState : GUIInteractionUnit {
		public delegate void PushedDelegate ( GUIValueState clGUIValueState, MouseEventArgs clMouseEventArgs );
		private byte m_bValue;
		public static event PushedDelegate PushedEvent;

		/// <summary>
		/// Values above 100 are clamped. Below 50 the level rounds up to the next tenth (23 gives
		/// 32/10 = 3); from 50 up it rounds down (57 gives 5, 100 gives 10).
		/// </summary>
		public void SetValuePercent( byte bValue ) {
			PaintEventArgs clPaintArgs = new PaintEventArgs ( this.CreateGraphics(), this.ClientRectangle);
			if ( bValue > 100 )
				bValue = 100;
			if ( bValue < 50 )
				m_bValue = (byte)( ( bValue + 9  ) /10 );
			else
				m_bValue = (byte)( ( bValue ) /10 );
			Draw ( clPaintArgs, true );
			clPaintArgs.Graphics.Dispose();
		}

		public void SetValueKNX( byte bValue ) {
			PaintEventArgs clPaintArgs = new PaintEventArgs ( this.CreateGraphics(), this.ClientRectangle);
			int iValue = (int)bValue;
			// Scales 0 to 255 to percent and adds 5 so that the division by 10 rounds to the
			// nearest step: 128 gives 50+5 = 55, so level 5, and 255 gives 105, so level 10.
			iValue = ( iValue * 100 / 255 ) + 5;
			m_bValue = (byte)( ( iValue  ) /10 );
			Draw ( clPaintArgs, true );
			clPaintArgs.Graphics.Dispose();
		}

		public GUIValueState( Configuration.ValueState clConfigValueState, bool boLargeControl, int wTopLeftX, int wTopLeftY ) : base ( clConfigValueState, boLargeControl, wTopLeftX, wTopLeftY ) {
		}

		/// <summary>
		/// m_bValue indexes the image arrays directly, so each array needs at least eleven entries
		/// for the setters' range of 0 to 10.
		/// </summary>
		public override void Draw ( PaintEventArgs clPaintArgs, bool boRefresh ) {
			Configuration.ValueState clValueState = (Configuration.ValueState) Tag;
			Rectangle stArea;
			Bitmap stBitmap;
			if ( this.boLargeControl ) {
				stBitmap = new Bitmap( GUI.aclStateLarge[m_bValue] );
			} else {
				stBitmap = new Bitmap( GUI.aclStateSmall[m_bValue]  );
			}

			// On refresh the clip rectangle is both source and target; otherwise the whole control
			// is scaled into the clip rectangle.
			if ( boRefresh ) {
				stArea = clPaintArgs.ClipRectangle;
			} else {
				stArea = new Rectangle ( 0, 0, this.Width, this.Height );
			}
			clPaintArgs.Graphics.DrawImage( stBitmap, clPaintArgs.ClipRectangle, stArea, GraphicsUnit.Pixel );
			stBitmap.Dispose();
		}

		protected override void OnPaint(PaintEventArgs e) {
			this.Draw ( e, true );
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown (e);
			if ( PushedEvent != null ) {
				PushedEvent ( this, e );
			}
		}

	}
}
