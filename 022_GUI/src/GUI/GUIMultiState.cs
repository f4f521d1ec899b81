/*
 * Shows a status tile whose picture is chosen from a small set of states: switch tiles use three
 * configured texts or icons, thermostat tiles use four fixed icons, and a third form takes any
 * icon array. Each constructor fills parallel arrays of view modes, texts and icons, and m_bState
 * indexes them. Bus values come in through SetState(byte, byte[]), which first asks
 * boBusUpdateEnabled whether to accept them. SetValueInternal then converts the bytes into a state
 * index and invalidates the control. Draw renders the entry for the current index onto a copy of
 * the status background and copies it to the screen.
 */
using System.Drawing;
using System.Windows.Forms;
namespace GUI {
	/// <summary>
	/// Summary description for GUIMultiState.
	/// </summary>
	public class GUIMultiState : GUIInteractionUnit {
		public delegate void PushedDelegate( GUIBoolState clGUIBoolState, MouseEventArgs clMouseEventArgs );
		/// <summary>
		/// If handlers are attached, the value returned by the invocation decides whether a bus
		/// value may change the state; for a multicast delegate this is the last handler's result.
		/// </summary>
		public delegate bool boBusUpdateEnabledDelegate(GUIMultiState clGUIMultiState);
		public event boBusUpdateEnabledDelegate boBusUpdateEnabled;

		enum ControlType {
			SwitchControl,
			ThermostatControl,
			MiscellaneousSymbol
		}

		private ControlType m_enControlType;
		/// <summary>
		/// Index into m_aenViewMode, m_astrMarking and m_aclIconState; Draw rejects values past the
		/// end of m_aenViewMode.
		/// </summary>
		private byte m_bState;
		private Icon[] m_aclIconState;
		private string[] m_astrMarking;
		private Configuration.ViewMode[] m_aenViewMode;
		private Configuration.ThermostatControl m_clConfigThermostatControl;

		/// <summary>
		/// Switch tile with three states: index 0 uses the StatusOn settings, 1 the StatusOff
		/// settings and 2 the StatusAuto settings.
		/// </summary>
		public GUIMultiState( Configuration.SwitchControl clConfigSwitchControl,
			bool boLargeControl, int sdwTopLeftX, int sdwTopLeftY ) : base ( clConfigSwitchControl, boLargeControl, sdwTopLeftX, sdwTopLeftY ) {
			this.m_enControlType = ControlType.SwitchControl;
			this.m_aclIconState = new Icon[3];
			this.m_astrMarking = new string[3];
			this.m_aenViewMode = new Configuration.ViewMode[3];
			this.m_aenViewMode[0] = clConfigSwitchControl.enViewModeStatusOn;
			this.m_aenViewMode[1] = clConfigSwitchControl.enViewModeStatusOff;
			this.m_aenViewMode[2] = clConfigSwitchControl.enViewModeStatusAuto;
			m_astrMarking[0] = clConfigSwitchControl.strMarkingStatusOn;
			m_astrMarking[1] = clConfigSwitchControl.strMarkingStatusOff;
			m_astrMarking[2] = clConfigSwitchControl.strMarkingStatusAuto;

			// A symbol number of 0xFFFF loads no icon, so that slot stays null and Draw throws if
			// that state is shown in symbol mode.
			if (clConfigSwitchControl.wSymbolStatusOn != 0xFFFF) {
				// The symbol number is written as four uppercase hex digits, so 0x1A gives the
				// file name X001A_OffReleased.ico in GUI.strSymbolPath.
				string strIconWay = GUI.strSymbolPath + "X" + clConfigSwitchControl.wSymbolStatusOn.ToString("X4") + "_OffReleased.ico";
				System.IO.Stream clIconStream = new System.IO.FileStream(strIconWay, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				this.m_aclIconState[0] = new Icon(clIconStream);
				clIconStream.Close();
			}
			if (clConfigSwitchControl.wSymbolStatusOff != 0xFFFF) {
				string strIconWay = GUI.strSymbolPath + "X" + clConfigSwitchControl.wSymbolStatusOff.ToString("X4") + "_OffReleased.ico";
				System.IO.Stream clIconStream = new System.IO.FileStream(strIconWay, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				this.m_aclIconState[1] = new Icon(clIconStream);
				clIconStream.Close();
			}
			if (clConfigSwitchControl.wSymbolStatusAuto != 0xFFFF) {
				string strIconWay = GUI.strSymbolPath + "X" + clConfigSwitchControl.wSymbolStatusAuto.ToString("X4") + "_OffReleased.ico";
				System.IO.Stream clIconStream = new System.IO.FileStream(strIconWay, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				this.m_aclIconState[2] = new Icon(clIconStream);
				clIconStream.Close();
			}
		}

		/// <summary>
		/// Every state uses symbol mode, so Draw never reads m_astrMarking, which stays null in
		/// this form; the number of states equals the length of aclIcons.
		/// </summary>
		public GUIMultiState( Configuration.InteractionUnit clInteracionUnit, Icon[] aclIcons, bool boLargeControl, int sdwTopLeftX, int sdwTopLeftY )
							: base ( clInteracionUnit, boLargeControl, sdwTopLeftX, sdwTopLeftY ) {
			int iNrIcons;
			m_enControlType = ControlType.MiscellaneousSymbol;
			m_aclIconState = aclIcons;
			iNrIcons = aclIcons.Length;
			m_aenViewMode = new Configuration.ViewMode[iNrIcons];
			for (int j=0; j<iNrIcons; j++) {
				m_aenViewMode[j] = Configuration.ViewMode.Symbol;
			}
		}

		/// <summary>
		/// Thermostat tile with four states, all shown as icons from fixed symbol files; the
		/// configuration is kept because SingleBitObjectsToState and SetValueInternal read it.
		/// </summary>
		public GUIMultiState( Configuration.ThermostatControl clConfigThermostatControl,
			bool boLargeControl, int sdwTopLeftX, int sdwTopLeftY ) : base ( clConfigThermostatControl, boLargeControl, sdwTopLeftX, sdwTopLeftY ) {
			int i;
			this.m_enControlType = ControlType.ThermostatControl;
			this.m_clConfigThermostatControl = clConfigThermostatControl;
			this.m_aclIconState = new Icon[4];
			this.m_astrMarking = new string[4];
			this.m_aenViewMode = new Configuration.ViewMode[4];

			for(i=0 ; i<4 ; i++) {
				m_aenViewMode[i] = Configuration.ViewMode.Symbol;
			}

			string strIconWay = GUI.strSymbolPath + "X000E_OffReleased.ico";
			System.IO.Stream clIconStream = new System.IO.FileStream(strIconWay, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			this.m_aclIconState[0] = new Icon(clIconStream);
			clIconStream.Close();

			strIconWay = GUI.strSymbolPath + "X000D_OffReleased.ico";
			clIconStream = new System.IO.FileStream(strIconWay, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			this.m_aclIconState[1] = new Icon(clIconStream);
			clIconStream.Close();

			strIconWay = GUI.strSymbolPath + "X0019_OffReleased.ico";
			clIconStream = new System.IO.FileStream(strIconWay, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			this.m_aclIconState[2] = new Icon(clIconStream);
			clIconStream.Close();

			strIconWay = GUI.strSymbolPath + "X000F_OffReleased.ico";
			clIconStream = new System.IO.FileStream(strIconWay, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			this.m_aclIconState[3] = new Icon(clIconStream);
			clIconStream.Close();
		}

		public override void Draw ( PaintEventArgs clPaintArgs, bool boRefresh ) {
			Graphics clGraphics = null;
			Bitmap clStatusBitmap = null;
			try {
				int iSymbolPosY;
				if ( this.boLargeControl ) {
					// Each draw works on a fresh copy of the shared background, so the shared
					// image is never drawn on directly.
					clStatusBitmap = new Bitmap( GUI.clImageStatusLarge );
					iSymbolPosY = GUI.csdwLargeControlIconCenterPosY;
				}
				else {
					clStatusBitmap = new Bitmap( GUI.clImageStatusSmall );
					iSymbolPosY = GUI.csdwSmallControlIconCenterPosY;
				}
				Rectangle stArea;
				// On refresh the clip rectangle serves as both source and target; otherwise the
				// whole control area is scaled into the clip rectangle.
				if ( boRefresh ) {
					stArea = clPaintArgs.ClipRectangle;
				} else {
					stArea = new Rectangle ( 0, 0, this.Width, this.Height );
				}

				clGraphics = Graphics.FromImage( clStatusBitmap );

				// The bound comes from the view-mode array because all three arrays have the same
				// length in every constructor.
				if ( m_bState > m_aenViewMode.Length-1 ) {
					throw new GUIException("Invalid value of m_bState in GUIMultiState.Draw: " + m_bState.ToString());
				}

				// In text mode the configured text for the state is centred in the function area,
				// which is taller on large controls.
				if ( this.m_aenViewMode[this.m_bState] == Configuration.ViewMode.Text ) {
					Font clStringFont = GUI.CreateFont(FontSizeAndStyle.Large);
					StringFormat myFormat = new StringFormat();
					RectangleF clRectangle;
					if ( this.boLargeControl ) {
						clRectangle = new RectangleF( GUI.cwFunctionBorderLeft, GUI.cwFunctionBorderTop, GUI.cwFunctionWidth, GUI.cwFunctionLargeHeight );
					}
					else {
						clRectangle = new RectangleF( GUI.cwFunctionBorderLeft, GUI.cwFunctionBorderTop, GUI.cwFunctionWidth, GUI.cwFunctionHeight );
					}
					myFormat.LineAlignment = StringAlignment.Center;
					myFormat.Alignment = StringAlignment.Center;
					Color __clTextColor = GUI.clTextColorStatus;
					SolidBrush clBrush = new SolidBrush ( __clTextColor );
					clGraphics.DrawString ( m_astrMarking[m_bState], clStringFont, clBrush, clRectangle, myFormat );
					clBrush.Dispose();
					myFormat.Dispose();
					clStringFont.Dispose();
					clPaintArgs.Graphics.DrawImage( clStatusBitmap, clPaintArgs.ClipRectangle, stArea, GraphicsUnit.Pixel );
				}
				else {
					// A null icon here means that the state's symbol was configured as 0xFFFF.
					if ( this.m_aclIconState[m_bState] != null ) {
						clGraphics.DrawIcon( this.m_aclIconState[m_bState], GUI.csdwIconCenterPosX, iSymbolPosY );
					}
					else {
						throw new GUIException("No Icon to draw for m_bState " + m_bState.ToString());
					}
					clPaintArgs.Graphics.DrawImage( clStatusBitmap, clPaintArgs.ClipRectangle, stArea, GraphicsUnit.Pixel );
				}

			}
			catch ( GUIException clException ) {
				Program.ViewAndLogException ( clException );
			}
			finally {
				if ( clGraphics != null ) clGraphics.Dispose();
				if ( clStatusBitmap != null ) clStatusBitmap.Dispose();
			}


		}

		/// <summary>
		/// Sets the index without a range check; an index that is too large is only caught when
		/// Draw runs.
		/// </summary>
		public void SetState ( byte bState) {
			this.m_bState = bState;
			Invalidate();
		}

		/// <summary>
		/// Derives a thermostat state from four consecutive one-bit objects that start at the low
		/// byte of the external object reference. The object that has just arrived uses its new
		/// value, and the other three are read back from the bus interface.
		/// </summary>
		private byte SingleBitObjectsToState(byte bObjectNr, byte[] abObjectValue){
			byte bStateObject;
			byte bOwnObject = 0;
			byte[] abThermostatReceiveObjects = new byte[4];
			byte[] bThermostatObjectValue;

			bStateObject = (byte)((Configuration.InteractionUnit)m_clConfigThermostatControl).wObjectReferenceExternal;
			// Gives the slot of the arriving object; if bObjectNr is below the base, the byte
			// arithmetic wraps past 3, so no slot matches and all four values are read from the
			// interface.
			bOwnObject = (byte)(bObjectNr - bStateObject);

			for(byte i=0 ; i<4 ; i++) {
				if(bOwnObject != i)
				{
					bThermostatObjectValue = Program.clBcuInterface.abGetObjectValue((byte)(bStateObject + i));
					abThermostatReceiveObjects[i] = (byte)bThermostatObjectValue[0];
				}
				else
				{
					abThermostatReceiveObjects[i] = (byte)abObjectValue[0];
				}
			}

			// Checks run in priority order: slot 3 or slot 2 set gives 2, then slot 0 gives 1,
			// then slot 1 gives 3, and nothing set gives 0. For example, slot 1 = 1 with the
			// others 0 returns 3.
			if(abThermostatReceiveObjects[3] == 1)
				return(2);

			if(abThermostatReceiveObjects[2] == 1)
				return(2);

   			if(abThermostatReceiveObjects[0] == 1)
				return(1);

			if(abThermostatReceiveObjects[1] == 1)
				return(3);

			return(0);
		}

		/// <summary>
		/// Switch values are mapped with no range check on the result. Thermostat results are kept
		/// only if they are below StateCount; otherwise the previous state stays, but the control
		/// still invalidates.
		/// </summary>
		public void SetValueInternal(byte bObjectNr, byte[] abValue)
		{
			if ( m_enControlType == ControlType.SwitchControl  ){
				m_bState = bDPT2_001ToState(abValue);
			}
			else if ( m_clConfigThermostatControl.enThermostatOutputObjects == Configuration.ThermostatInputObjects.Konnex ){
				byte _bState = bDpt20_102ToState ( abValue );
				if ( _bState < (byte)GUI.StateThermostat.StateCount ) {
					m_bState = _bState;
				}
			} else {
				byte _bState = SingleBitObjectsToState(bObjectNr, abValue);
				if ( _bState < (byte)GUI.StateThermostat.StateCount ) {
					m_bState = _bState;
				}
			}
			Invalidate();
		}

		private byte bDpt20_102ToState ( byte[] abValue ) {
			byte bState = 5;
			// Only the first byte is read; values 0 to 4 map to the StateThermostat members and
			// any other value throws GUIException to the caller.
			switch ( abValue[0] ) {
				case (byte)0 : bState = (byte)GUI.StateThermostat.StateNoState; break;
				case (byte)1 : bState = (byte)GUI.StateThermostat.StateEmergency; break;
				case (byte)2 : bState = (byte)GUI.StateThermostat.StateNight; break;
				case (byte)3 : bState = (byte)GUI.StateThermostat.StateStandby; break;
				case (byte)4 : bState = (byte)GUI.StateThermostat.StateDay; break;
				default: throw new GUIException ( "Invalid Thermostat state " + abValue[0].ToString() + " detected in GUIMultiState.bDpt20_102ToState!" );
			}
			return (bState);
		}

		private byte bDPT2_001ToState ( byte[] abValue ) {
			byte bState = 0;
			// Only the first byte is read: 0 and 1 give state 2, 2 gives state 1 and 3 gives state
			// 0, so a value of 3 shows the StatusOn entry; larger values throw.
			switch (abValue[0]) {
				case 0 : bState = 2; break;
				case 1 : bState = 2; break;
				case 2 : bState = 1; break;
				case 3 : bState = 0; break;
				default: throw new GUIException("KNX Value: " + abValue[0].ToString() + " in the function bDPT2_001ToState" );
			}
			return bState;
		}


		/// <summary>
		/// Bus entry point: when a handler returns false the value is dropped and the state and
		/// display stay unchanged.
		/// </summary>
		public void SetState(byte bObjectNr, byte[] abValue) {
			bool boUpdateEnabled = true;
			if (boBusUpdateEnabled != null)
				boUpdateEnabled =
				boBusUpdateEnabled(this);
			if (boUpdateEnabled)
				SetValueInternal(bObjectNr, abValue);
		}
	}
}
