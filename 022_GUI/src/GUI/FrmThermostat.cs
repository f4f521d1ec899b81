/*
 * Builds a room page that shows and controls one thermostat through a ThermostatProxy. Mode
 * buttons send set-point mode requests, value buttons open a shared set-point dialog, and four
 * proxy events flow back into handlers that redraw the buttons, captions, state symbol and
 * temperature view. The constructor must load the button bitmaps before the controls are built,
 * and every control must exist before the start-up mode is applied by calling the mode-change
 * handler directly. The current set-point mode and the comfort-extension off time are fields
 * shared by the handlers, and the duration caption is chosen from them. Positions differ between
 * landscape and any other display orientation.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using System.Windows.Forms;

using System.IO;
using Configuration;
using TemperatureControl;

namespace GUI
{
	/// <summary>
    /// Room page for operating a thermostat.
	/// </summary>
	public class FrmThermostat : BasePage
	{
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// represents the configuration of the Thermostat
        /// </summary>
        private Configuration.Thermostat  m_clThermostatConfiguration = null;

        #region GUI Controls

        /// <summary>
        /// Group labels heading each mode row; their captions come from the general settings.
        /// </summary>
        private GUIControls.GUIGroupLabel      m_clGrpLblComfort = null;
        private GUIControls.GUIGroupLabel      m_clGrpLblStandBy = null;
        private GUIControls.GUIGroupLabel      m_clGrpLblNight = null;
        private GUIControls.GUIGroupLabel      m_clGrpLblComfortExtension = null;
        
        /// <summary>
        /// Released, pushed and locked images shared by all four value buttons (three temperatures,
        /// one duration); loaded once by InstanceButtonBitmaps before any value button is built.
        /// </summary>
        private Bitmap                         m_clBtnBmpReleased = null;
        private Bitmap                         m_clBtnBmpPushed = null;
        private Bitmap                         m_clBtnBmpLocked = null;

        /// <summary>
        /// The five mode buttons act as one group only through the mode-change handler, which
        /// clears all of them and then lights the one for the reported mode.
        /// </summary>
        private GUIButton                      m_clBtnModeComfort = null;
        /// <summary>
        /// Value button whose caption shows the comfort set point; it is enabled only when the
        /// configuration allows nominal adjustment.
        /// </summary>
        private GUIControls.GUIGenericButton   m_clBtnTempComfort = null;

        private GUIButton	                   m_clBtnModeStandBy = null;
        private GUIControls.GUIGenericButton   m_clBtnTempStandBy = null;

        private GUIButton	                   m_clBtnModeNight = null;
        private GUIControls.GUIGenericButton   m_clBtnTempNight = null;

        private GUIButton	                   m_clBtnModeComfortExtension = null;

        /// <summary>
        /// Shows either the stored extension duration in hours or, while the extension runs, the
        /// time it ends; unlike the temperature buttons it is not disabled by the nominal-adjust
        /// setting.
        /// </summary>
        private GUIControls.GUIGenericButton   m_clBtnDurationComfortExtension = null;

        private GUIButton                      m_clBtnModeBuildingProtection = null;

        /// <summary>
        /// One dialog instance reused by every value button; each click sets its caption before
        /// showing it.
        /// </summary>
        private DialogSetPoint                 m_clDialogSetPoint = null;

        /// <summary>
        /// Set-point mode last applied on this page; the StandBy default is replaced at start-up
        /// when the configured start mode is applied.
        /// </summary>
        private SetPointMode                   m_enSetPointMode = SetPointMode.StandBy;
        /// <summary>
        /// Shows either the measured room temperature or the active set point, depending on the
        /// configuration's ShowRoomTemperature setting.
        /// </summary>
        private GUIValueView                   m_clActualTemperature = null;

        /// <summary>
        /// Regulator state symbol; its state index is the regulator mode cast to a byte and selects
        /// one of three icons.
        /// </summary>
        private GUIMultiState                  m_clState = null;

        #endregion

        /// <summary>
        /// Every read of nominal values and every mode or temperature change made by this page goes
        /// through this proxy.
        /// </summary>
        private ThermostatProxy m_clThermostatProxy = null;

		/// <summary>
		/// Accepts only a page whose first interaction unit has the runtime type
		/// Configuration.Thermostat exactly; any other type, including a derived one, fails the
		/// GetType comparison and raises a GUIException carrying the page's hash code.
		/// </summary>
		public FrmThermostat( Page clThermostatConfiguration )
            : base( clThermostatConfiguration.boPasswordProtection, clThermostatConfiguration.wPasswordUser )
		{
			if( clThermostatConfiguration.clInteractionUnits[ 0 ].GetType() == typeof(Configuration.Thermostat) )
				m_clThermostatConfiguration = (Configuration.Thermostat) clThermostatConfiguration.clInteractionUnits[ 0 ];
			else
				throw new GUIException( "Invalid type of the Parameter clThermostatConfiguration: " + clThermostatConfiguration.GetHashCode().ToString()
					+ " in the FrmThermostat constructor" );
            // These four subscriptions carry reports from the proxy to the display; user actions
            // go the other way through SetSetPointMode and SetTemperature.
            m_clThermostatProxy = new ThermostatProxy();
            m_clThermostatProxy.RoomTemperatureReport += new TemperatureControl.Thermostat.TemperatureValueDelegate( m_clThermostatProxy_RoomTemperatureReport );
            m_clThermostatProxy.BaseSetPointChanged += new TemperatureControl.Thermostat.SetPointsDelegate( m_clThermostatProxy_BaseSetPointChanged );
            m_clThermostatProxy.RegulatorStateChanged += new TemperatureControl.Thermostat.ThermostatModeDelegate( m_clThermostatProxy_RegulatorStateChanged );
            m_clThermostatProxy.SetPointModeChange += new TemperatureControl.Thermostat.SetPointModeDelegate( m_clThermostatProxy_SetPointModeChange );

			// Row positions come from the twelve-element layout table, the same table used to
			// place the value buttons.
			m_awFunctionPosY			= GUI.TwelveElements.cawFunctionPosY;

			// This page acts as its own first sub page.
			clFirstSubPage				= this;

			// The page configuration is kept in Tag, and the window caption is taken from it.
			this.Tag					= clThermostatConfiguration;
			this.Text					= clThermostatConfiguration.strCaption;

            // Must run before GenerateInteractionUnits, which hands these bitmaps to every value
            // button it creates.
            InstanceButtonBitmaps();

            // Builds all controls and applies the start-up mode; the main bar controls are added
            // after that.
            GenerateInteractionUnits();
            GenerateMainBarControls();
		}

        #region Designer Code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FrmThermostat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Name = "FrmThermostat";
            this.Text = "FrmThermostat";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Releases the designer container only when disposing is true and a container was created,
        /// then lets the base page release the rest.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
              components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Instanciates the image set for the soft buttons
        /// </summary>
        private void InstanceButtonBitmaps()
        {
            // The folder is built from the system path and the active colour path; the three
            // images differ only in the file name for each button state.
            string    strSystemBitmapsPath = GUI.strSystemPath + GUI.strActiveColorPath
                    + "\\Functions\\OneButton\\";

            m_clBtnBmpReleased = GUI.clGetBitmap( strSystemBitmapsPath + "BtnOffReleased" + GUI.strSystemBitmapsFileExtension );
            m_clBtnBmpPushed = GUI.clGetBitmap( strSystemBitmapsPath + "BtnOffPushed" + GUI.strSystemBitmapsFileExtension );
            m_clBtnBmpLocked = GUI.clGetBitmap( strSystemBitmapsPath + "BtnOffLocked" + GUI.strSystemBitmapsFileExtension );
        }

        /// <summary>
        /// No click handler changes a button's on state itself; highlighting is done only in the
        /// mode-change handler.
        /// </summary>
        private void m_clBtnModeBuildingProtection_Click(object sender, System.EventArgs e)
        {
            m_clThermostatProxy.SetSetPointMode( SetPointMode.BuildingProtection );
        }

        private void m_clBtnModeComfortExtension_Click(object sender, System.EventArgs e)
        {
            m_clThermostatProxy.SetSetPointMode( SetPointMode.ComfortExtension );
        }

        private void m_clBtnModeNight_Click(object sender, System.EventArgs e)
        {
            m_clThermostatProxy.SetSetPointMode( SetPointMode.Night );
        }

        private void m_clBtnModeStandBy_Click(object sender, System.EventArgs e)
        {
            m_clThermostatProxy.SetSetPointMode( SetPointMode.StandBy );
        }

        private void m_clBtnModeComfort_Click(object sender, System.EventArgs e)
        {
            m_clThermostatProxy.SetSetPointMode( SetPointMode.Comfort );
        }

        /// <summary>
        /// Handles mode reports and is also called directly at start-up. It reads the nominal
        /// temperatures for the proxy's current regulator mode, lights one mode button, picks the
        /// set point to show, and refreshes all value captions.
        /// </summary>
        private void m_clThermostatProxy_SetPointModeChange( SetPointMode enSetPointMode )
        {
            TemperatureControl.Thermostat.NominalTemperatures                clNominalTemperatures;
            float                                                    flCurrentTemperature = 0;
			TemperatureControl.Thermostat.RegulatorMode				 enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();

			clNominalTemperatures = m_clThermostatProxy.clGetTemperatures( enRegulatorMode );
            
            // All five are cleared first so that only the reported mode stays lit; for Off or any
            // mode not handled in the switch, every button stays off and the temperature stays 0.
            m_clBtnModeComfort.boOn = false;
            m_clBtnModeStandBy.boOn = false;
            m_clBtnModeNight.boOn = false;
            m_clBtnModeComfortExtension.boOn = false;
            m_clBtnModeBuildingProtection.boOn = false;

            switch( enSetPointMode )
            {
                case SetPointMode.StandBy:
                    m_clBtnModeStandBy.boOn = true;
                    flCurrentTemperature = clNominalTemperatures.flStandBy;
                    break;

                case SetPointMode.BuildingProtection:
                    m_clBtnModeBuildingProtection.boOn = true;
                    flCurrentTemperature = clNominalTemperatures.flBuildingProtection;
                    break;

                case SetPointMode.Night:
                    m_clBtnModeNight.boOn = true;
                    flCurrentTemperature = clNominalTemperatures.flNight;
                    break;

                case SetPointMode.Comfort:
                    m_clBtnModeComfort.boOn = true;
                    flCurrentTemperature = clNominalTemperatures.flComfort;
                    break;

                // Comfort extension uses the comfort set point; only its end time differs.
                case SetPointMode.ComfortExtension:
                    m_clBtnModeComfortExtension.boOn = true;
                    flCurrentTemperature = clNominalTemperatures.flComfort;
                    break;
            }

            if( enSetPointMode == SetPointMode.ComfortExtension )
            {
                // The duration is held in minutes; times 60 gives seconds and times 1e7 gives
                // 100-nanosecond ticks. For example, 90 minutes gives 5.4e10 ticks, which is 1.5
                // hours, so entering the mode at 14:00 sets the off time to 15:30, and the
                // duration button shows that time.
                TimeSpan    clTimeSpanDuration = new TimeSpan( (long) ( clNominalTemperatures.flDurationComfortExtension * 60.0f * 1.0E7 ) );

                // The off time is recalculated from now every time this handler receives
                // ComfortExtension, including repeated reports of the same mode.
                m_stComfortExtensionOffTime = DateTime.Now + clTimeSpanDuration;
                m_clBtnDurationComfortExtension.strCaption = m_stComfortExtensionOffTime.ToShortTimeString();
            }

            // Stored before UpdateTemperatureSetPoints, which chooses between duration and off
            // time from this field.
            m_enSetPointMode = enSetPointMode;

            // In SetPoint display mode the temperature view shows the active set point; in Actual
            // mode it is left to the room temperature reports.
            if( m_clThermostatConfiguration.enShowRoomTemperature == ShowRoomTemperature.SetPoint 
                && m_enSetPointMode != SetPointMode.Off )
            {
                m_clActualTemperature.SetValue( flCurrentTemperature );
            }
            UpdateTemperatureSetPoints( clNominalTemperatures );
		}

        /// <summary>
        /// On a regulator state report, updates the state symbol, then refreshes the captions and
        /// the displayed set point for the mode this page last stored, because nominal values are
        /// fetched per regulator mode.
        /// </summary>
        private void m_clThermostatProxy_RegulatorStateChanged( TemperatureControl.Thermostat.RegulatorMode enRegulatorState )
        {
            float                                                   flCurrentTemperature = 0;
            TemperatureControl.Thermostat.NominalTemperatures       clNominalTemperatures;
			// Nominal values are fetched for the regulator mode the proxy reports now, not for the
			// value passed to this handler.
			TemperatureControl.Thermostat.RegulatorMode				 enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();

	        // The byte cast turns the regulator mode into an index into the three state icons
	        // loaded in GenerateInteractionUnits.
	        m_clState.SetState( (byte) enRegulatorState );

			clNominalTemperatures = m_clThermostatProxy.clGetTemperatures( enRegulatorMode );
	        UpdateTemperatureSetPoints( clNominalTemperatures );
			
			// Same mode-to-temperature mapping as in the mode-change handler, but driven by the
			// stored mode; Off leaves 0, which the check below keeps off the display.
			switch ( this.m_enSetPointMode )
			{
				case SetPointMode.BuildingProtection:
					flCurrentTemperature = clNominalTemperatures.flBuildingProtection;
					break;
				case SetPointMode.Comfort:
				case SetPointMode.ComfortExtension:
						flCurrentTemperature = clNominalTemperatures.flComfort;
					break;
				case SetPointMode.Night:
						flCurrentTemperature = clNominalTemperatures.flNight;
					break;
				case SetPointMode.StandBy:
						flCurrentTemperature = clNominalTemperatures.flStandBy;
					break;
			}
			if( this.m_clThermostatConfiguration.enShowRoomTemperature == ShowRoomTemperature.SetPoint 
                        && this.m_enSetPointMode != SetPointMode.Off )
			{
				this.m_clActualTemperature.SetValue( flCurrentTemperature );
			}
		}

        /// <summary>
        /// Writes the value-button captions from one set of nominal values with one decimal place,
        /// so 21 becomes "21.0 °C"; "F1" uses the current culture's decimal separator.
        /// </summary>
        private void UpdateTemperatureSetPoints( TemperatureControl.Thermostat.NominalTemperatures clNominalTemperatures )
        {
            this.m_clBtnTempComfort.strCaption = clNominalTemperatures.flComfort.ToString( "F1" ) + " " + "°C";
            this.m_clBtnTempStandBy.strCaption = clNominalTemperatures.flStandBy.ToString( "F1" ) + " " + "°C";
            this.m_clBtnTempNight.strCaption = clNominalTemperatures.flNight.ToString( "F1" ) + " " + "°C";
            // Outside comfort extension the duration button shows the configured duration; minutes
            // divided by 60 gives hours, so 90 becomes "1.5 h".
            if( m_enSetPointMode != SetPointMode.ComfortExtension )
            {
                float   flDurationHours = clNominalTemperatures.flDurationComfortExtension / 60;
                
                this.m_clBtnDurationComfortExtension.strCaption = flDurationHours.ToString( "F1" ) + " " + "h";                          
            }
            else
            {
                // While the extension runs, the button shows when it ends, as set by the
                // mode-change handler.
                this.m_clBtnDurationComfortExtension.strCaption = m_stComfortExtensionOffTime.ToShortTimeString();
            }
        }

        private delegate void SetDoubleValue( double dValue );

        /// <summary>
        /// End time of the running comfort extension; written only in the mode-change handler, read
        /// for the duration caption and as the dialog's start value.
        /// </summary>
        private DateTime               m_stComfortExtensionOffTime;

        /// <summary>
        /// Base set-point reports carry the new nominal values, so no proxy query is needed; the
        /// captions and the displayed set point follow the stored mode.
        /// </summary>
        private void m_clThermostatProxy_BaseSetPointChanged( TemperatureControl.Thermostat.NominalTemperatures clNominalTemperatures )
        {
            float   flCurrentTemperature = 0;

            UpdateTemperatureSetPoints( clNominalTemperatures );

            switch( this.m_enSetPointMode )
            {
                case SetPointMode.BuildingProtection:
                    flCurrentTemperature = clNominalTemperatures.flBuildingProtection;                   
                    break;

                case SetPointMode.Comfort:
                case SetPointMode.ComfortExtension:
                    flCurrentTemperature = clNominalTemperatures.flComfort;
                    break;

                case SetPointMode.Night:
                    flCurrentTemperature = clNominalTemperatures.flNight;
                    break;

                case SetPointMode.StandBy:
                    flCurrentTemperature = clNominalTemperatures.flStandBy;
                    break;
            }

            if (m_clThermostatConfiguration.enShowRoomTemperature == ShowRoomTemperature.SetPoint 
                                && this.m_enSetPointMode != SetPointMode.Off)
            {
                this.m_clActualTemperature.SetValue( flCurrentTemperature );
            }
		}

        /// <summary>
        /// Measured temperatures are shown only when the configuration selects Actual, and are
        /// first rounded to a half degree.
        /// </summary>
        private void m_clThermostatProxy_RoomTemperatureReport( float flTemperature )
        {
            if( m_clThermostatConfiguration.enShowRoomTemperature == ShowRoomTemperature.Actual )
            {
                // Doubling, adding 0.5 and truncating gives half-degree steps: 21.3 becomes 43.1,
                // truncated to 43, halved to 21.5; 21.2 becomes 42.9, then 42 and 21.0.
                flTemperature = (int) ( flTemperature * 2.0f + 0.5 );
                flTemperature /= 2;

                this.m_clActualTemperature.SetValue( flTemperature );
            }
		}

        /// <summary>
        /// Builds the controls for the five mode rows, the room temperature view and the state
        /// symbol, places them by display orientation, then applies the start-up mode and attaches
        /// the click handlers. When not in landscape, each mode row sits one index further down,
        /// which leaves index 0 for the temperature view and the state symbol.
        /// </summary>
        private void GenerateInteractionUnits()
        {
			SuspendLayout();
			// Comfort:
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    // The landscape and other branches differ only in their position arguments; the
			    // same pattern repeats for every control below.
			    m_clGrpLblComfort = new GUIControls.GUIGroupLabel( 0, 0, 2, 1, false );
            }
            else
            {
                m_clGrpLblComfort = new GUIControls.GUIGroupLabel( 1, 0, 2, 1, false );
            }
			m_clGrpLblComfort.strCaption = GUI.clGeneralSettings.strCaptionModeComfort;
			Controls.Add( m_clGrpLblComfort );

            // Mode Button (soft buttons)
			Configuration.TButton	clModeButton;			
			// One configuration object is reused for all mode buttons. Only the symbol reference
			// changes between the comfort, standby, night and extension buttons, and anything set
			// for one button stays in place for the next.
			clModeButton							= new Configuration.TButton();
			clModeButton.enParamDesc				= ParamDesc.Button;
			clModeButton.boVisible					= true;
			clModeButton.enFunction					= ButtonFunction.Generic;
			clModeButton.enControlPhilosophy		= ButtonControlPhilosophy.OneButton;
			clModeButton.enViewMode					= ViewMode.Symbol;
			clModeButton.wSymbolButtonOnFileRef		= 13;
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    m_clBtnModeComfort = CreateCenteredCaptionButton( 0, 0, clModeButton );
            }
            else
            {
                m_clBtnModeComfort = CreateCenteredCaptionButton( 0, 1, clModeButton );
            }
			m_clBtnModeComfort.boSuppressTitle = true;
            Controls.Add( m_clBtnModeComfort );

            // set temperature
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
                // Each value button is placed in column 1 at the same row index as its mode
                // button.
                m_clBtnTempComfort = new GUIControls.GUIGenericButton(  m_clBtnBmpReleased,
                                                                        m_clBtnBmpPushed,
                                                                        m_clBtnBmpLocked,
                                                                        new Point( GUI.cawFunctionPosX[ 1 ], GUI.TwelveElements.cawFunctionPosY[ 0 ] ),
                                                                        false );

            }
            else
            {
                m_clBtnTempComfort = new GUIControls.GUIGenericButton(  m_clBtnBmpReleased,
                                                                        m_clBtnBmpPushed,
                                                                        m_clBtnBmpLocked,
                                                                        new Point( GUI.cawFunctionPosX[ 1 ], GUI.TwelveElements.cawFunctionPosY[ 1 ] ),
                                                                        false );
            }

			// When the configuration turns off nominal adjustment, this button is disabled, so its
			// click handler cannot open the dialog.
			m_clBtnTempComfort.Enabled = m_clThermostatConfiguration.boNominalAdjust;
            Controls.Add( m_clBtnTempComfort );

            // current temperature
			Configuration.ValueView	clActualTemperatureValue;
			// Value view with touch updates off and one decimal place; whether it shows the room
			// temperature or the active set point depends on the configuration.
			clActualTemperatureValue							= new Configuration.ValueView();
			clActualTemperatureValue.enParamDesc				= ParamDesc.ValueView;
			clActualTemperatureValue.boTouchUpdate				= false;
			clActualTemperatureValue.boVisible					= true;
			clActualTemperatureValue.strCaption					= GUI.clGeneralSettings.strCaptionRoomTemperature;
			clActualTemperatureValue.strSuffix					= " " + "°C";
			clActualTemperatureValue.bDecimalPlaces				= 1;
			clActualTemperatureValue.bFieldWidth				= 1;
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    // The cast throws if the created unit is not a GUIValueView.
			    m_clActualTemperature = (GUIValueView)CreateInteractionUnit( 2, 0, clActualTemperatureValue, false );
            }
            else
            {
                m_clActualTemperature = (GUIValueView)CreateInteractionUnit( 0, 0, clActualTemperatureValue, false );
            }
			Controls.Add( m_clActualTemperature );

			// Standby:
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    m_clGrpLblStandBy = new GUIControls.GUIGroupLabel( 1, 0, 2, 1, false );
            }
            else
            {
                m_clGrpLblStandBy = new GUIControls.GUIGroupLabel( 2, 0, 2, 1, false );
            }
			m_clGrpLblStandBy.strCaption = GUI.clGeneralSettings.strCaptionModeStandBy;
			Controls.Add( m_clGrpLblStandBy );

            // Mode Button (soft button)
			clModeButton.enViewMode					= ViewMode.Symbol;
			// Only the symbol reference changes from the comfort mode button.
			clModeButton.wSymbolButtonOnFileRef		= 14;
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    m_clBtnModeStandBy = CreateCenteredCaptionButton( 0, 1, clModeButton );
            }
            else
            {
                m_clBtnModeStandBy = CreateCenteredCaptionButton( 0, 2, clModeButton );
            }
			m_clBtnModeStandBy.boSuppressTitle = true;
			Controls.Add( m_clBtnModeStandBy );

            // set temperature
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
                m_clBtnTempStandBy = new GUIControls.GUIGenericButton(  m_clBtnBmpReleased,
                                                                        m_clBtnBmpPushed,
                                                                        m_clBtnBmpLocked,
                                                                        new Point( GUI.cawFunctionPosX[ 1 ], GUI.TwelveElements.cawFunctionPosY[ 1 ] ),
                                                                        false );
            }
            else
            {
                m_clBtnTempStandBy = new GUIControls.GUIGenericButton(  m_clBtnBmpReleased,
                                                                        m_clBtnBmpPushed,
                                                                        m_clBtnBmpLocked,
                                                                        new Point( GUI.cawFunctionPosX[ 1 ], GUI.TwelveElements.cawFunctionPosY[ 2 ] ),
                                                                        false );
            }
          
			m_clBtnTempStandBy.Enabled = m_clThermostatConfiguration.boNominalAdjust;
        
            Controls.Add( m_clBtnTempStandBy );
			
			// Night:
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    m_clGrpLblNight = new GUIControls.GUIGroupLabel( 2, 0, 2, 1, false );
            }
            else
            {
                m_clGrpLblNight = new GUIControls.GUIGroupLabel( 3, 0, 2, 1, false );
            }
			m_clGrpLblNight.strCaption = GUI.clGeneralSettings.strCaptionModeNight;
			Controls.Add( m_clGrpLblNight );

            // Mode Button (soft button)
			clModeButton.enViewMode					= ViewMode.Symbol;
			clModeButton.wSymbolButtonOnFileRef		= 15;
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    m_clBtnModeNight = CreateCenteredCaptionButton( 0, 2, clModeButton );
            }
            else
            {
                m_clBtnModeNight = CreateCenteredCaptionButton( 0, 3, clModeButton );
            }
			m_clBtnModeNight.boSuppressTitle = true;
			Controls.Add( m_clBtnModeNight );

            // set temperature
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
                m_clBtnTempNight = new GUIControls.GUIGenericButton(  m_clBtnBmpReleased,
                                                                        m_clBtnBmpPushed,
                                                                        m_clBtnBmpLocked,
                                                                        new Point( GUI.cawFunctionPosX[ 1 ], GUI.TwelveElements.cawFunctionPosY[ 2 ] ),
                                                                        false );
            }
            else
            {
                m_clBtnTempNight = new GUIControls.GUIGenericButton(  m_clBtnBmpReleased,
                                                                        m_clBtnBmpPushed,
                                                                        m_clBtnBmpLocked,
                                                                        new Point( GUI.cawFunctionPosX[ 1 ], GUI.TwelveElements.cawFunctionPosY[ 3 ] ),
                                                                        false );
            }
          
			m_clBtnTempNight.Enabled = m_clThermostatConfiguration.boNominalAdjust;
            Controls.Add( m_clBtnTempNight );
			
			// State:
			Configuration.InteractionUnit	clState;
			// The state display takes its caption from the general settings; its icons are loaded
			// below.
			clState							= new Configuration.InteractionUnit();
			clState.strCaption				= GUI.clGeneralSettings.strCaptionState;
			clState.boVisible				= true;
			
			Icon[]							awState;
			string                          strIconPath;
			Stream							stream;
			// Three icons are loaded in a fixed order, and state index i shows icon i, so the
			// order must match the regulator mode values cast to a byte in RegulatorStateChanged.
			// Each stream is closed once its Icon has been built. A missing file makes FileStream
			// throw, and page construction fails.
			awState = new Icon[ 3 ];
			strIconPath = GUI.strSymbolPath + "X0002_OffReleased.ico";
			stream = new FileStream( strIconPath, FileMode.Open, FileAccess.Read );
			awState[ 0 ] = new Icon( stream );
			stream.Close();
			strIconPath = GUI.strSymbolPath + "X0017_OffReleased.ico";
			stream = new FileStream( strIconPath, FileMode.Open, FileAccess.Read );
			awState[ 1 ] = new Icon( stream );
			stream.Close();
			strIconPath = GUI.strSymbolPath + "X0018_OffReleased.ico";
			stream = new FileStream( strIconPath, FileMode.Open, FileAccess.Read );
			awState[ 2 ] = new Icon( stream );
			stream.Close(); 

            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    // In landscape the state symbol sits at column 2, row 2; otherwise it sits at
			    // column 1, row 0, beside the temperature view.
			    m_clState = new GUIMultiState( clState, awState, false, GUI.cawFunctionPosX[ 2 ], GUI.TwelveElements.cawFunctionPosY[ 2 ] );
            }
            else
            {
                m_clState = new GUIMultiState( clState, awState, false, GUI.cawFunctionPosX[ 1 ], GUI.TwelveElements.cawFunctionPosY[ 0 ] );
            }
			Controls.Add( m_clState );

			 // ComfortExtension:
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    m_clGrpLblComfortExtension = new GUIControls.GUIGroupLabel( 3, 0, 2, 1, false );
            }
            else
            {
                m_clGrpLblComfortExtension = new GUIControls.GUIGroupLabel( 4, 0, 2, 1, false );
            }
			m_clGrpLblComfortExtension.strCaption = GUI.clGeneralSettings.strCaptionModeComfortExtension;
			Controls.Add( m_clGrpLblComfortExtension );

            // Mode Button
			clModeButton.enViewMode					= ViewMode.Symbol;
			clModeButton.wSymbolButtonOnFileRef		= 16;
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    m_clBtnModeComfortExtension = CreateCenteredCaptionButton( 0, 3, clModeButton );
            }
            else
            {
                m_clBtnModeComfortExtension = CreateCenteredCaptionButton( 0, 4, clModeButton );
            }
			m_clBtnModeComfortExtension.boSuppressTitle = true;
			Controls.Add( m_clBtnModeComfortExtension );

            // set duration
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
                m_clBtnDurationComfortExtension = new GUIControls.GUIGenericButton(  m_clBtnBmpReleased,
                                                                        m_clBtnBmpPushed,
                                                                        m_clBtnBmpLocked,
                                                                        new Point( GUI.cawFunctionPosX[ 1 ], GUI.TwelveElements.cawFunctionPosY[ 3 ] ),
                                                                        false );
            }
            else
            {
                m_clBtnDurationComfortExtension = new GUIControls.GUIGenericButton(  m_clBtnBmpReleased,
                                                                        m_clBtnBmpPushed,
                                                                        m_clBtnBmpLocked,
                                                                        new Point( GUI.cawFunctionPosX[ 1 ], GUI.TwelveElements.cawFunctionPosY[ 4 ] ),
                                                                        false );
            }
          
            // The duration button gets no Enabled setting, so it stays usable when nominal
            // adjustment is off.
            Controls.Add( m_clBtnDurationComfortExtension );

			// The last mode button resets the symbol reference to 0 and gets a caption, and is
			// created through CreateInteractionUnit instead of CreateCenteredCaptionButton.
			clModeButton.enViewMode					= ViewMode.Symbol;
			clModeButton.wSymbolButtonOnFileRef		= 0;

			//Frost and/or heat protection
			clModeButton.strCaption = GUI.clGeneralSettings.strCaptionFrostHeatProtection;
            if( (int)GUI.enDisplayOrientation == (int)DisplayOrientation.Landscape )
            {
			    // The cast throws if the created unit is not a GUIButton; the position is (2, 3)
			    // in landscape and (0, 5), below the extension row, otherwise.
			    m_clBtnModeBuildingProtection = 
				    (GUIButton) CreateInteractionUnit( 2, 3, clModeButton, false );
            }
            else
            {
                m_clBtnModeBuildingProtection = 
				    (GUIButton) CreateInteractionUnit( 0, 5, clModeButton, false );
            }

            Controls.Add( m_clBtnModeBuildingProtection );

        
            // Applies the configured start-up mode by calling the handler directly, so buttons,
            // captions and the temperature view are filled before any proxy report. It needs every
            // control above to exist, and it does not ask the proxy to change mode.
            m_clThermostatProxy_SetPointModeChange( m_clThermostatConfiguration.enStartUpMode );
            // The dialog's caption is set on each click.
            m_clDialogSetPoint = new DialogSetPoint( "" );

			// Click handlers are attached last, after every control and the initial state exist.
			m_clBtnModeComfort.Click += new System.EventHandler( this.m_clBtnModeComfort_Click );
            m_clBtnModeStandBy.Click += new System.EventHandler( this.m_clBtnModeStandBy_Click );
            m_clBtnModeNight.Click += new System.EventHandler( this.m_clBtnModeNight_Click );
            m_clBtnModeComfortExtension.Click += new System.EventHandler( this.m_clBtnModeComfortExtension_Click );
            m_clBtnModeBuildingProtection.Click += new System.EventHandler( this.m_clBtnModeBuildingProtection_Click );
            m_clBtnTempComfort.Click += new System.EventHandler(this.m_clBtnTempComfort_Click);
            m_clBtnTempStandBy.Click += new System.EventHandler(this.m_clBtnTempStandBy_Click);
            m_clBtnTempNight.Click += new System.EventHandler(this.m_clBtnTempNight_Click);
            m_clBtnDurationComfortExtension.Click += new System.EventHandler(this.m_clBtnDurationComfortExtension_Click);
        }

        /// <summary>
        /// Edits the comfort extension in one of two ways. When the extension isn't running, the
        /// dialog edits the stored duration in hours, from 0.5 to 4 in steps of 0.5, and only the
        /// stored value changes. While it runs, the dialog edits the end time, and the mode is
        /// requested again.
        /// </summary>
        private void m_clBtnDurationComfortExtension_Click(object sender, System.EventArgs e)
        {
            float      flStepSize = 0.5f;
			float	   flMinimumValue = 0.5f;
            float      flDurationMax = 4.0f;
            float      flCurrentValue = 0;
            
			TemperatureControl.Thermostat.NominalTemperatures            clNominalTemperatures;
			TemperatureControl.Thermostat.RegulatorMode					 enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();

			clNominalTemperatures = m_clThermostatProxy.clGetTemperatures( enRegulatorMode );
			
			m_clDialogSetPoint.strCaption = GUI.clGeneralSettings.strCaptionModeComfortExtension;
            if( m_enSetPointMode != SetPointMode.ComfortExtension )
            {
				// Stored minutes become hours for the dialog: 120 becomes 2.0.
				flCurrentValue = clNominalTemperatures.flDurationComfortExtension / 60;
				
                DialogResult enDialogResult = m_clDialogSetPoint.ShowDialog( flCurrentValue, flMinimumValue, flDurationMax, flStepSize, " " + "h" );
                   
			    if( enDialogResult == DialogResult.OK )
			    {
					float	flNewValue = m_clDialogSetPoint.flCurrentSetPoint;
				    // Converted back to minutes for the proxy: 1.5 h becomes 90. The mode itself
				    // is not switched on here; only the stored duration and the caption change.
				    m_clThermostatProxy.SetTemperature( 
						enRegulatorMode,
						SetPointMode.ComfortExtension,
						60 * flNewValue  );

                    this.m_clBtnDurationComfortExtension.strCaption  = flNewValue.ToString( "F1" ) + " " + "h";
                }
            }
            else
            {
                // This overload starts from the current off time and receives the same maximum and
                // minimum duration values.
                System.Windows.Forms.DialogResult enDialogResult = m_clDialogSetPoint.ShowDialog(   m_stComfortExtensionOffTime, 
                                                                                                    flDurationMax, 
                                                                                                    flMinimumValue );

                if( enDialogResult == DialogResult.OK )
                {
                    DateTime      stNewValue = m_clDialogSetPoint.stCurrentSetPoint;
                    TimeSpan      clTimeSpanOffUntilSpan;
                    float         flNewMinutes;
                              
                    // The new duration counts from now, not from when the extension started:
                    // picking 15:30 at 14:00 gives 1.5 hours, 5.4e10 ticks, which divided by 1e7
                    // is 5400 seconds and divided by 60 is 90 minutes. A time earlier than now
                    // gives a negative count, which is passed on unchanged.
                    clTimeSpanOffUntilSpan = stNewValue - DateTime.Now;
                    flNewMinutes = (float) ( clTimeSpanOffUntilSpan.Ticks / 1.0E7 / 60.0d );
                    m_clThermostatProxy.SetTemperature( 
						enRegulatorMode,
						SetPointMode.ComfortExtension,
                        flNewMinutes );
                    // Requests the extension mode again after the new duration has been stored.
                    m_clThermostatProxy.SetSetPointMode( SetPointMode.ComfortExtension );
                }
            }
        }

        /// <summary>
        /// Opens the night set-point dialog. Its range is centred on a night value derived from the
        /// proxy's base set point and the configured offsets, then widened by the sink and rise
        /// limits for the current regulator mode.
        /// </summary>
        private void m_clBtnTempNight_Click(object sender, System.EventArgs e)
        {
			float					flNewValue;
            float                   flMinimumValue;
            float                   flMaximumValue;
            float                   flStepSize;
			TemperatureControl.Thermostat.NominalTemperatures            clNominalTemperatures;
			TemperatureControl.Thermostat.RegulatorMode					 enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();

			clNominalTemperatures = m_clThermostatProxy.clGetTemperatures( enRegulatorMode );
			m_clDialogSetPoint.strCaption = GUI.clGeneralSettings.strCaptionModeNight;
            
            float   flNightRedure = 0;
            float   flNightMeneration;

            // The heat/cool dead zone counts only when the device is configured for both heating
            // and cooling and is currently cooling.
            if( m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool 
                            && enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool )
            {
                flNightRedure = m_clThermostatConfiguration.bDeadZoneHeatCool;
            }

            if( enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool )
            {
                // When cooling, the night point lies above the base: base 21, dead zone 2 and
                // night cool offset 4 give 27, and sink and rise limits of 3 allow 24 to 30.
                flNightMeneration = m_clThermostatProxy.flNominalBase + flNightRedure 
                                    + m_clThermostatConfiguration.bNominalNightCool;

                flMinimumValue = flNightMeneration - m_clThermostatConfiguration.bNominalSinkCoolMax;
                flMaximumValue = flNightMeneration + m_clThermostatConfiguration.bNominalRiseCoolMax;
            }
            else
            {
                // When heating, the night point lies below the base by the night heat offset, with
                // no dead zone: base 21 minus 4 gives 17, and sink 2 with rise 3 allow 15 to 20.
                flNightMeneration = m_clThermostatProxy.flNominalBase
                                            - m_clThermostatConfiguration.bNominalNightHeat;

                flMinimumValue = flNightMeneration - m_clThermostatConfiguration.bNominalSinkHeatMax;
                flMaximumValue = flNightMeneration + m_clThermostatConfiguration.bNominalRiseHeatMax;
            }
        
            flStepSize = flGetStepSize();
			
			// The dialog starts from the current nominal night value.
			DialogResult enDialogResult = m_clDialogSetPoint.ShowDialog( clNominalTemperatures.flNight, flMinimumValue, flMaximumValue, flStepSize, " " + "°C" );

			if( enDialogResult == DialogResult.OK )
			{
				// After OK, the caption is updated at once from the dialog value instead of
				// waiting for a proxy report.
				m_clThermostatProxy.SetTemperature(  
					enRegulatorMode,
					SetPointMode.Night,
					m_clDialogSetPoint.flCurrentSetPoint  );

				//temp to text
				flNewValue = m_clDialogSetPoint.flCurrentSetPoint;
				this.m_clBtnTempNight.strCaption  = flNewValue.ToString( "F1" ) + " " + "°C";
			}
        }

        /// <summary>
        /// Opens the standby set-point dialog, using the same range scheme as the night dialog but
        /// with the standby offsets; for example, heating with base 21 and standby heat offset 2
        /// centres the range on 19.
        /// </summary>
        private void m_clBtnTempStandBy_Click(object sender, System.EventArgs e)
        {
            float                   flNewValue;
            float                   flMinimumValue;
            float                   flMaximumValue;
            float                   flStepSize;
			TemperatureControl.Thermostat.NominalTemperatures            clNominalTemperatures;
			TemperatureControl.Thermostat.RegulatorMode					 enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();

			clNominalTemperatures = m_clThermostatProxy.clGetTemperatures( enRegulatorMode );
			m_clDialogSetPoint.strCaption = GUI.clGeneralSettings.strCaptionModeStandBy;
            
            float   flStandByRedure = 0;
            float   flStandByMeneration;

            if( m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool 
                            && enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool )
            {
                flStandByRedure = m_clThermostatConfiguration.bDeadZoneHeatCool;
            }

            if( enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool )
            {
                flStandByMeneration = m_clThermostatProxy.flNominalBase + flStandByRedure 
                                    + m_clThermostatConfiguration.bNominalStandByCool;

                flMinimumValue = flStandByMeneration - m_clThermostatConfiguration.bNominalSinkCoolMax;
                flMaximumValue = flStandByMeneration + m_clThermostatConfiguration.bNominalRiseCoolMax;
            }
            else
            {
                flStandByMeneration = m_clThermostatProxy.flNominalBase
                                            - m_clThermostatConfiguration.bNominalStandByHeat;

                flMinimumValue = flStandByMeneration - m_clThermostatConfiguration.bNominalSinkHeatMax;
                flMaximumValue = flStandByMeneration + m_clThermostatConfiguration.bNominalRiseHeatMax;
            }
        
            flStepSize = flGetStepSize();
			
			DialogResult enDialogResult = m_clDialogSetPoint.ShowDialog( clNominalTemperatures.flStandBy, flMinimumValue, flMaximumValue, flStepSize, " " + "°C" );

			if( enDialogResult == DialogResult.OK )
			{
				m_clThermostatProxy.SetTemperature( 
					enRegulatorMode,
					SetPointMode.StandBy,
					m_clDialogSetPoint.flCurrentSetPoint  );

				//temp to text
				flNewValue = m_clDialogSetPoint.flCurrentSetPoint;
				this.m_clBtnTempStandBy.strCaption  = flNewValue.ToString( "F1" ) + " " + "°C";
			}
        }

        /// <summary>
        /// Opens the comfort set-point dialog. Its range is centred on the base set point itself,
        /// plus the dead zone when a heat-and-cool device is cooling, with no mode offset: base 22
        /// and dead zone 2 give 24, and sink 3 with rise 2 allow 21 to 26.
        /// </summary>
        private void m_clBtnTempComfort_Click(object sender, System.EventArgs e)
        {
            float                   flMinimumValue;
            float                   flMaximumValue;
            float                   flStepSize;
            float   flComfortRedure = 0;
			TemperatureControl.Thermostat.NominalTemperatures            clNominalTemperatures;
			TemperatureControl.Thermostat.RegulatorMode					 enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();

			clNominalTemperatures = m_clThermostatProxy.clGetTemperatures( enRegulatorMode );

            if( m_clThermostatConfiguration.enHeatCool == Configuration.HeatCool.HeatAndCool 
                    && enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool )
            {
                flComfortRedure = m_clThermostatConfiguration.bDeadZoneHeatCool;
            }

           	m_clDialogSetPoint.strCaption   = GUI.clGeneralSettings.strCaptionModeComfort;
			if( enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool )
			{
				flMinimumValue                  = m_clThermostatProxy.flNominalBase + flComfortRedure
                            - m_clThermostatConfiguration.bNominalSinkCoolMax;
				flMaximumValue                  = m_clThermostatProxy.flNominalBase + flComfortRedure
                            + m_clThermostatConfiguration.bNominalRiseCoolMax;
			}
			else
			{
                // In this branch flComfortRedure is always 0, because it is set only while
                // cooling.
                flMinimumValue                  = m_clThermostatProxy.flNominalBase + flComfortRedure
                            - m_clThermostatConfiguration.bNominalSinkHeatMax;
                flMaximumValue                  = m_clThermostatProxy.flNominalBase + flComfortRedure
                            + m_clThermostatConfiguration.bNominalRiseHeatMax;
            }
            
            flStepSize = flGetStepSize();
			
			DialogResult enDialogResult = m_clDialogSetPoint.ShowDialog( 
				clNominalTemperatures.flComfort, 
				flMinimumValue, 
				flMaximumValue,
				flStepSize,
				" " + "°C" );                   
			if( enDialogResult == DialogResult.OK )
			{
				m_clThermostatProxy.SetTemperature( 
					enRegulatorMode,
					SetPointMode.Comfort,
					m_clDialogSetPoint.flCurrentSetPoint  );

				//temp to text
				float   flNewValue = m_clDialogSetPoint.flCurrentSetPoint;
				this.m_clBtnTempComfort.strCaption  = flNewValue.ToString( "F1" ) + " " + "°C";
			}
		}

        /// <summary>
        /// Step size for the temperature dialogs: HalfAKelvin gives 0.5, and any other setting
        /// gives 1.0.
        /// </summary>
        private float flGetStepSize()
        {
            float       flStepSize;

            if( this.m_clThermostatConfiguration.enStepSize == StepSize.HalfAKelvin )
            {
                flStepSize = 0.5f;
            }
            else
            {
                flStepSize = 1.0f;
            }

            return flStepSize;
        }
	}
}
