/*
 * Shows a bus value as text on the status background. Raw bytes come in through SetValue(byte[]),
 * which asks boBusUpdateEnabled first, and SetValueInternal decodes them with GUI.dKnxDptToDouble
 * and applies a linear factor and offset. The result is kept in m_dValue for Draw and for readers.
 * Physical addresses and times are stored separately and are chosen by enDatapointType when the
 * text is built.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Configuration;
namespace GUI {
	/// <summary>
	/// Summary description for ValueView.
	/// </summary>
	public class GUIValueView : GUIInteractionUnit {

		public delegate void PushedDelegate ( GUIValueView clGUIValueView, MouseEventArgs clMouseEventArgs );

		public delegate bool boBusUpdateEnabledDelegate(GUIValueView clGUIValueView);
		public event boBusUpdateEnabledDelegate boBusUpdateEnabled;

		public DataPointTypeValueView enDatapointType;
		/// <summary>
		/// The raw bus bytes, returned as the same array by abGetValue and written to the bus by
		/// GUIValueSetButton on unlock.
		/// </summary>
		protected byte[] m_abValue = new Byte[4];
		protected string m_strPhysicalAddress;
		protected DateTime m_stTime;
		protected double m_dValue;
		protected NumberFormat m_stNumberFormat;
		protected float m_flFactor;
		protected float m_flOffset;
		protected ViewFormat m_enViewFormat;
		public static event PushedDelegate PushedEvent;

		public GUIValueView( ValueView clConfigValueView, bool boLargeControl, int wTopLeftX, int wTopLeftY ) : base( clConfigValueView, boLargeControl, wTopLeftX, wTopLeftY ) {
			ValueView clConfig = (ValueView)Tag;
			bool boSigned = false;
			// For a value-set configuration the scaling is inverted, giving (raw - offset) /
			// factor: factor 2 and offset 10 turn raw 30 into 15 - 5 = 10.
			if ( clConfigValueView.GetType() == typeof( ValueSet ) ) {
				m_flFactor = 1/clConfig.flFactor;
				m_flOffset = -(clConfig.flOffset/clConfig.flFactor);
			} else {
				m_flFactor = clConfig.flFactor;
				m_flOffset = clConfig.flOffset;
			}

			m_dValue = ToDouble();
			byte bFieldWidth = clConfig.bFieldWidth;
			// The top bit of the field width marks a signed number: 0x85 becomes width 5, signed.
			if ( bFieldWidth > 127 ) {
				bFieldWidth -= 128;
				boSigned = true;
			}
			byte bDecimalPlaces     = clConfig.bDecimalPlaces;
			this.enDatapointType    = clConfig.enDatapointType;
			this.m_enViewFormat     = clConfig.enViewFormat;
			this.m_stNumberFormat = new NumberFormat ( boSigned, bDecimalPlaces, bFieldWidth );
		}

		public DateTime stGetInternalValue() {
			return m_stTime;
		}

		/// <summary>
		/// Decodes m_abValue afresh, while dGetValue returns the stored m_dValue; these differ
		/// after SetValue(double) or SetInitialValue.
		/// </summary>
		public double dGetInternalValue() {
			return ToDouble();
		}

		public double dGetValue () {
			return m_dValue;
		}

		public byte[] abGetValue () {
			return m_abValue;
		}

		public void SetValue( double dValue ) {
			m_dValue = dValue;
			Invalidate();
		}

		public void SetValue( DateTime stTime ) {
			m_stTime = stTime;
			Invalidate();
		}

		public void SetValue( BcuInterfacing.PhysicalAddress stPhysicalAddress ) {
			m_strPhysicalAddress = "" + stPhysicalAddress.bArea + '.' + stPhysicalAddress.bLine + '.' + stPhysicalAddress.bDevice ;
		}

		public void SetValue( Byte [] abValue ) {
			bool boUpdateEnabled = true;
			if (boBusUpdateEnabled != null)
				boUpdateEnabled = boBusUpdateEnabled ( this ) ;
			if (boUpdateEnabled)
				SetValueInternal( abValue );
		}

		/// <summary>
		/// Stores both forms as given without decoding, so the caller must keep dValue consistent
		/// with abValue.
		/// </summary>
		public void SetInitialValue( double dValue, Byte [] abValue ) {
			m_dValue = dValue;
			m_abValue = abValue;
			Invalidate();
		}

		public void SetValueInternal( Byte [] abValue ) {
			m_abValue = abValue;
			m_dValue = ToDouble();
			Invalidate();
		}

		public override void Draw ( PaintEventArgs clPaintArgs, bool boRefresh ) {
			ValueView clConfig = (ValueView)Tag;
			Graphics clGraphics;
			Font clStringFont =  GUI.CreateFont( FontSizeAndStyle.Large );
			StringFormat myFormat = new StringFormat();
			myFormat.LineAlignment = StringAlignment.Center;
			myFormat.Alignment = StringAlignment.Center;
			RectangleF stRectangle;
			Bitmap stBitmap;
			if ( this.boLargeControl ) {
				stBitmap = new Bitmap( GUI.clImageStatusLarge );
				stRectangle = new RectangleF ( GUI.cwFunctionBorderLeft, GUI.cwFunctionBorderTop, GUI.cwFunctionWidth, GUI.cwFunctionLargeHeight );
			} else {
				stRectangle = new RectangleF ( GUI.cwFunctionBorderLeft, GUI.cwFunctionBorderTop, GUI.cwFunctionWidth, GUI.cwFunctionHeight );
				stBitmap = new Bitmap( GUI.clImageStatusSmall );
			}
			Rectangle stArea;
			Color __clTextColor = GUI.clTextColorStatus;

			clGraphics = Graphics.FromImage( stBitmap );
			SolidBrush clBrush = new SolidBrush ( __clTextColor );
			// Text is prefix + formatted value + suffix, centred in the function area, which is
			// taller on large controls.
			clGraphics.DrawString ( clConfig.strPrefix + this.ToString() + clConfig.strSuffix, clStringFont, clBrush, stRectangle, myFormat );
			clBrush.Dispose();
			clGraphics.Dispose();
			myFormat.Dispose();
			clStringFont.Dispose();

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
			base.OnPaint (e);
			this.Draw ( e, true );
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown (e);
			if ( PushedEvent != null ) {
				PushedEvent ( this, e );
			}
		}

		/// <summary>
		/// This hides Object.ToString rather than overriding it, so only calls made through a
		/// GUIValueView reference reach it. Physical addresses and times return their stored text;
		/// other types format m_dValue with the pattern from m_stNumberFormat.
		/// </summary>
		protected string ToString() {
			string strFormat;
			string strResult = "";

			try {
				if ( enDatapointType == DataPointTypeValueView.PhysicalAddress ){
					return this.m_strPhysicalAddress;
				} else if ( enDatapointType == DataPointTypeValueView.Time ) {
					return this.m_stTime.ToShortTimeString();
				} else {
					strFormat = m_stNumberFormat.ToString();
					strResult = m_dValue.ToString( strFormat );
				}

			}
			catch ( GUIException clGUIException ) {
				throw clGUIException;
			} catch( Exception clException) {
				throw new GUIException ( "Unexcpected Exception in ValueView.ToString ", clException );
			}
			return strResult;
		}

		protected double ToDouble() {
			double flValue = 0;

			try {
				flValue = GUI.dKnxDptToDouble( m_abValue, enDatapointType, m_enViewFormat );
				// Linear scaling after decoding: with factor 0.5 and offset 2, a decoded 10
				// becomes 7.
				flValue = flValue * m_flFactor + m_flOffset;
				return flValue;
			} catch ( GUIException clGUIException ) {
				throw clGUIException;
			} catch( Exception clException) {
				throw new GUIException ( "Unexcpected Exception in ValueView.ToFloat ", clException );
			}
		}
	}
}
