/*
 * Builds a touch page for room thermostat control and keeps it in step with a ThermostatProxy. The
 * constructor takes the Thermostat unit from the page configuration, subscribes to four proxy
 * events, loads button bitmaps and then lays out, for landscape or portrait, five mode buttons,
 * set-point buttons beside four of them, a room temperature view and a regulator state view.
 * Clicks flow out: mode buttons call SetSetPointMode, and set-point buttons open one shared
 * DialogSetPoint and call SetTemperature. Proxy events flow back to highlight the mode, rewrite
 * captions and refresh the displayed temperature. The handlers share m_enSetPointMode and
 * m_stComfortExtensionOffTime, so the mode must be stored before captions are rebuilt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using GUIControls;
using Configuration;
using TemperatureControl;
using static GUI.GUI;
#pragma warning disable 0660, 0661

namespace GUI
{
	/// <summary>
	/// Thermostat has connection to all TemperatureControl module functions.
	/// </summary>
	public class FrmThermostat : BasePage
	{

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The Thermostat unit cast from the page's first interaction unit; every range, step size,
        /// display choice and start-up mode below is read from it.
        /// </summary>
        private Configuration.Thermostat m_clThermostatConfiguration;

        private GUIControls.GUIGroupLabel m_clGrpLblComfort;

        private GUIControls.GUIGroupLabel m_clGrpLblStandBy;

        private GUIControls.GUIGroupLabel m_clGrpLblNight;

        private GUIControls.GUIGroupLabel m_clGrpLblComfortExtension;

        /// <summary>
        /// Released, pushed and locked images shared by all four GUIGenericButton instances;
        /// InstanceButtonBitmaps must fill them before GenerateInteractionUnits builds those
        /// buttons.
        /// </summary>
        private Bitmap m_clBtnBmpReleased;
        private Bitmap m_clBtnBmpPushed;
        private Bitmap m_clBtnBmpLocked;

        /// <summary>
        /// Each mode button sits in a row with a GUIGenericButton that shows its set point, or for
        /// comfort extension the duration or end time; building protection has no such partner.
        /// </summary>
        private GUIButton m_clBtnModeComfort;
        private GUIControls.GUIGenericButton m_clBtnTempComfort;

        private GUIButton m_clBtnModeStandBy;
        private GUIControls.GUIGenericButton m_clBtnTempStandBy;

        private GUIButton m_clBtnModeNight;
        private GUIControls.GUIGenericButton m_clBtnTempNight;

        private GUIButton m_clBtnModeComfortExtension;
        private GUIControls.GUIGenericButton m_clBtnDurationComfortExtension;

        private GUIButton m_clBtnModeBuildingProtection;

        private DialogSetPoint m_clDialogSetPoint;

        /// <summary>
        /// Mode last applied by m_clThermostatProxy_SetPointModeChange; the other proxy handlers
        /// and UpdateTemperatureSetPoints read it to pick which temperature and which duration
        /// caption to show.
        /// </summary>
        private SetPointMode m_enSetPointMode;
        /// <summary>
        /// Shows either the rounded measured room temperature or the active mode's set point,
        /// depending on enShowRoomTemperature in the configuration.
        /// </summary>
        private GUIValueView m_clActualTemperature;
        /// <summary>
        /// Regulator state view built with three icons; m_clThermostatProxy_RegulatorStateChanged
        /// passes the regulator mode to it as the state value.
        /// </summary>
        private GUIMultiState m_clState;

        private ThermostatProxy m_clThermostatProxy;
        /// <summary>
        /// Clock time when the running comfort extension ends, computed from the configured
        /// duration when that mode is entered and shown on the duration button while the mode
        /// lasts.
        /// </summary>
        private DateTime m_stComfortExtensionOffTime;

        delegate void SetDoubleValue(double dValue);


        /// <summary>
        /// Releases the component container only on explicit disposal (disposing true) and skips it
        /// when null; base disposal runs in both cases.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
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
		/// Constructor instances the ThermostatControl dialog form an generates
		/// an UI as defined in the clThermostatConfiguration.
		/// </summary>
		/// <param name="clThermostatConfiguration">parameter set for thermostat control
		/// </param>
        public FrmThermostat(Configuration.Page clThermostatConfiguration)
            : base(clThermostatConfiguration.boPasswordProtection, clThermostatConfiguration.wPasswordUser)
        {
            // Only the first interaction unit is examined, and its exact runtime type must be
            // Configuration.Thermostat, so a derived type fails this test and a null entry throws
            // from GetType.
            if (clThermostatConfiguration.clInteractionUnits[0].GetType() == typeof(Configuration.Thermostat))
            {
                m_clThermostatConfiguration = (Configuration.Thermostat)clThermostatConfiguration.clInteractionUnits[0];
            }
            else
            {
                // The message carries only the page object's hash code, which identifies the
                // instance in a log but not its contents.
                throw new GUIException("Invalid type of the Parameter clThermostatConfiguration: " + clThermostatConfiguration.GetHashCode().ToString() + " in the FrmThermostat constructor");
            }

            // The four handlers update controls that are created later in
            // GenerateInteractionUnits, so they rely on those fields being set by the time the
            // proxy reports.
            m_clThermostatProxy = new ThermostatProxy();
            m_clThermostatProxy.RoomTemperatureReport += new TemperatureControl.Thermostat.TemperatureValueDelegate(m_clThermostatProxy_RoomTemperatureReport);
            m_clThermostatProxy.BaseSetPointChanged += new TemperatureControl.Thermostat.SetPointsDelegate(m_clThermostatProxy_BaseSetPointChanged);
            m_clThermostatProxy.RegulatorStateChanged += new TemperatureControl.Thermostat.ThermostatModeDelegate(m_clThermostatProxy_RegulatorStateChanged);
            m_clThermostatProxy.SetPointModeChange += new TemperatureControl.Thermostat.SetPointModeDelegate(m_clThermostatProxy_SetPointModeChange);

            // The set-point buttons below are placed with TwelveElements.cawFunctionPosY directly,
            // so the page takes the same twelve-element table for its own row positions.
            m_awFunctionPosY = GUI.TwelveElements.cawFunctionPosY;
            clFirstSubPage = this;

            this.Tag = clThermostatConfiguration;
            this.Text = clThermostatConfiguration.strCaption;

            // Order matters: the bitmaps feed the GUIGenericButton constructors, and
            // GenerateInteractionUnits ends by applying the start-up mode, which writes to every
            // button it created.
            InstanceButtonBitmaps();
            GenerateInteractionUnits();
            GenerateMainBarControls();
        }

        private void InstanceButtonBitmaps()
        {
            // The folder is joined from the system path, the active colour set and a fixed
            // subfolder with backslash separators; the three images differ only in the state part
            // of the file name.
            String strPath = GUI.strSystemPath + GUI.strActiveColorPath + "\\Functions\\OneButton\\";

            m_clBtnBmpReleased = GUI.clGetBitmap(strPath + "BtnOffReleased" + GUI.strSystemBitmapsFileExtension);
            m_clBtnBmpPushed = GUI.clGetBitmap(strPath + "BtnOffPushed" + GUI.strSystemBitmapsFileExtension);
            m_clBtnBmpLocked = GUI.clGetBitmap(strPath + "BtnOffLocked" + GUI.strSystemBitmapsFileExtension);
        }

        /// <summary>
        /// None of the five mode click handlers changes button state itself; in this class the on
        /// flags are set only in m_clThermostatProxy_SetPointModeChange.
        /// </summary>
        private void m_clBtnModeBuildingProtection_Click(object sender, System.EventArgs e)
        {
            m_clThermostatProxy.SetSetPointMode(SetPointMode.BuildingProtection);
        }

        private void m_clBtnModeComfortExtension_Click(object sender, System.EventArgs e)
        {
            m_clThermostatProxy.SetSetPointMode(SetPointMode.ComfortExtension);
        }

        private void m_clBtnModeNight_Click(object sender, System.EventArgs e)
        {
            m_clThermostatProxy.SetSetPointMode(SetPointMode.Night);
        }

        private void m_clBtnModeStandBy_Click(object sender, System.EventArgs e)
        {
            m_clThermostatProxy.SetSetPointMode(SetPointMode.StandBy);
        }

        private void m_clBtnModeComfort_Click(object sender, System.EventArgs e)
        {
            m_clThermostatProxy.SetSetPointMode(SetPointMode.Comfort);
        }

        /// <summary>
        /// Queries the proxy for the current regulator mode and that mode's nominal temperatures,
        /// lights exactly the matching mode button, records the mode and refreshes the temperature
        /// view and captions. It is also called once directly at the end of
        /// GenerateInteractionUnits with the configured start-up mode.
        /// </summary>
        private void m_clThermostatProxy_SetPointModeChange(SetPointMode enSetPointMode)
        {
            TemperatureControl.Thermostat.RegulatorMode enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();
            TemperatureControl.Thermostat.NominalTemperatures clNominalTemperatures = m_clThermostatProxy.clGetTemperatures(enRegulatorMode);
            // Stays 0 for any mode the switch does not list, such as Off; the check before
            // SetValue keeps Off from being displayed.
            float flActualState = 0.0f;

            // All five buttons are cleared first, so for a mode the switch does not handle none of
            // them stays on.
            this.m_clBtnModeComfort.boOn = false;
            this.m_clBtnModeStandBy.boOn = false;
            this.m_clBtnModeNight.boOn = false;
            this.m_clBtnModeComfortExtension.boOn = false;
            this.m_clBtnModeBuildingProtection.boOn = false;

			switch (enSetPointMode)
			{
				case SetPointMode.StandBy:
					this.m_clBtnModeStandBy.boOn = true;
					flActualState = clNominalTemperatures.flStandBy;
					break;

				case SetPointMode.BuildingProtection:
					this.m_clBtnModeBuildingProtection.boOn = true;
					flActualState = clNominalTemperatures.flBuildingProtection;
					break;

				case SetPointMode.Night:
					this.m_clBtnModeNight.boOn = true;
					flActualState = clNominalTemperatures.flNight;
					break;

                case SetPointMode.Comfort:
                    this.m_clBtnModeComfort.boOn = true;
                    flActualState = clNominalTemperatures.flComfort;
                    break;

                // Comfort extension has no temperature of its own and shows the comfort set point.
                case SetPointMode.ComfortExtension:
                    this.m_clBtnModeComfortExtension.boOn = true;
                    flActualState = clNominalTemperatures.flComfort;
                    break;
			}
            if (enSetPointMode == SetPointMode.ComfortExtension)
            {
                // flDurationComfortExtension is treated as minutes and converted to 100-nanosecond
                // ticks: 90 minutes gives 90 * 60 * 1e7 = 5.4e10 ticks, 1.5 hours, so the button
                // shows the time 1:30 from now. The cast to long drops any fractional tick.
                TimeSpan x=new TimeSpan((long)(clNominalTemperatures.flDurationComfortExtension * 60 * 1e7));
                m_stComfortExtensionOffTime = DateTime.Now+x;
                m_clBtnDurationComfortExtension.strCaption = m_stComfortExtensionOffTime.ToShortTimeString();
            }

            // Must be stored before UpdateTemperatureSetPoints, which reads it to decide whether
            // the duration button shows hours or the end time computed just above.
            this.m_enSetPointMode = enSetPointMode;
            // In SetPoint display mode the value view shows the active set point; in Actual mode
            // it is left to m_clThermostatProxy_RoomTemperatureReport.
            if (m_clThermostatConfiguration.enShowRoomTemperature == ShowRoomTemperature.SetPoint && m_enSetPointMode != SetPointMode.Off)
            {
                m_clActualTemperature.SetValue(flActualState);
            }

            UpdateTemperatureSetPoints(clNominalTemperatures);              
		}

        /// <summary>
        /// A change between regulator modes can change the whole set of nominal temperatures, so
        /// all captions and the displayed set point are rebuilt for the mode now reported by the
        /// proxy.
        /// </summary>
        private void m_clThermostatProxy_RegulatorStateChanged(TemperatureControl.Thermostat.RegulatorMode enRegulatorState)
        {
            float flActualState = 0.0f;

			// The enum is passed as a byte state value to the three-icon view.
			this.m_clState.SetState((byte)enRegulatorState);

            // The temperatures are read for the mode returned by the proxy rather than for the
            // event argument.
            TemperatureControl.Thermostat.RegulatorMode enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();
            TemperatureControl.Thermostat.NominalTemperatures clNominalTemperatures = m_clThermostatProxy.clGetTemperatures(enRegulatorMode);

            UpdateTemperatureSetPoints(clNominalTemperatures);

            // Same mapping as in the mode-change handler, with comfort extension sharing the
            // comfort temperature; the mode is not changed here, only re-read from
            // m_enSetPointMode.
            switch (this.m_enSetPointMode)
            {
                case SetPointMode.BuildingProtection:
                    flActualState = clNominalTemperatures.flBuildingProtection;
                    break;

                case SetPointMode.ComfortExtension:
                case SetPointMode.Comfort:
                    flActualState = clNominalTemperatures.flComfort;
                    break;

                case SetPointMode.Night:
                    flActualState = clNominalTemperatures.flNight;
                    break;

                case SetPointMode.StandBy:
                    flActualState = clNominalTemperatures.flStandBy;
                    break;
            }

            if (m_clThermostatConfiguration.enShowRoomTemperature == ShowRoomTemperature.SetPoint && m_enSetPointMode != SetPointMode.Off)
            {
                m_clActualTemperature.SetValue(flActualState);
            }
        }

        /// <summary>
        /// Writes the three temperature captions with one decimal, e.g. 21.25 as "21.3 °C"
        /// (rounding by the current culture's formatting), then the comfort extension caption.
        /// </summary>
        private void UpdateTemperatureSetPoints(TemperatureControl.Thermostat.NominalTemperatures clNominalTemperatures)
        {
            this.m_clBtnTempComfort.strCaption = clNominalTemperatures.flComfort.ToString("F1") + " °C";
            this.m_clBtnTempStandBy.strCaption = clNominalTemperatures.flStandBy.ToString("F1") + " °C";
            this.m_clBtnTempNight.strCaption = clNominalTemperatures.flNight.ToString("F1") + " °C";
            // Outside comfort extension the stored duration in minutes is shown as hours: 90 / 60
            // = 1.5, giving "1.5 h". While the extension runs, the end time kept in
            // m_stComfortExtensionOffTime is shown instead.
            if (m_enSetPointMode != SetPointMode.ComfortExtension)
            {
                float flTime = clNominalTemperatures.flDurationComfortExtension / (float)60.0;
                m_clBtnDurationComfortExtension.strCaption = flTime.ToString("F1") + " h";
            }
            else
            {
                m_clBtnDurationComfortExtension.strCaption = m_stComfortExtensionOffTime.ToShortTimeString();
            }
        }

        /// <summary>
        /// Uses the temperatures delivered with the event instead of querying the proxy, then shows
        /// the set point that belongs to the mode already stored in m_enSetPointMode.
        /// </summary>
        private void m_clThermostatProxy_BaseSetPointChanged(TemperatureControl.Thermostat.NominalTemperatures clNominalTemperatures)
        {
            float flActualState = 0.0f;

            UpdateTemperatureSetPoints(clNominalTemperatures);

            switch (this.m_enSetPointMode)
            {
                case SetPointMode.BuildingProtection:
                    flActualState = clNominalTemperatures.flBuildingProtection;
                    break;

                case SetPointMode.ComfortExtension:
                case SetPointMode.Comfort:
                    flActualState = clNominalTemperatures.flComfort;
                    break;

                case SetPointMode.Night:
                    flActualState = clNominalTemperatures.flNight;
                    break;

                case SetPointMode.StandBy:
                    flActualState = clNominalTemperatures.flStandBy;
                    break;
            }

            if (m_clThermostatConfiguration.enShowRoomTemperature == ShowRoomTemperature.SetPoint && m_enSetPointMode != SetPointMode.Off)
            {
                m_clActualTemperature.SetValue(flActualState);
            } 
        }




        /// <summary>
        /// Reports are ignored unless the configuration asks for the actual temperature, because
        /// otherwise the same view holds the set point. For non-negative readings the value is
        /// rounded to the nearest 0.5: 21.3 gives 42.6 + 0.5 = 43.1, truncated to 43, halved to
        /// 21.5; 21.2 gives 42.9, truncated to 42, halved to 21.0.
        /// </summary>
        private void m_clThermostatProxy_RoomTemperatureReport(float flTemperature)
        {
            if (m_clThermostatConfiguration.enShowRoomTemperature == ShowRoomTemperature.Actual)
            {
                //0.5-step
                flTemperature = (int) (flTemperature * 2.0f + 0.5) ;
                flTemperature = flTemperature / 2.0f; 

                m_clActualTemperature.SetValue(flTemperature);
            }
        }

        private void GenerateInteractionUnits()
        {
            this.SuspendLayout();

            //comfort
            if(GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // Both orientations build the same controls and differ only in grid positions;
                // portrait moves each mode row down one place so the first row holds the room
                // temperature and the state view.
                m_clGrpLblComfort = new GUIControls.GUIGroupLabel(0, 0, 2, 1, false);
            }
            else
            {
                m_clGrpLblComfort = new GUIControls.GUIGroupLabel(1, 0, 2, 1, false);
            }
            this.m_clGrpLblComfort.strCaption =  GUI.clGeneralSettings.strCaptionModeComfort;
            this.Controls.Add(this.m_clGrpLblComfort);

            // One Configuration.TButton object is reused for every mode button; between creations
            // only the view mode, the symbol reference and, for building protection, the caption
            // are changed.
            Configuration.TButton clBtnComfort=new Configuration.TButton();
            clBtnComfort.enParamDesc=Configuration.ParamDesc.Button;
            clBtnComfort.boVisible=true;
            clBtnComfort.enFunction=Configuration.ButtonFunction.Generic ;
            clBtnComfort.enControlPhilosophy=Configuration.ButtonControlPhilosophy.OneButton ;
            clBtnComfort.enViewMode =Configuration.ViewMode.Symbol ;
            clBtnComfort.wSymbolButtonOnFileRef =13;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // The second position argument matches the cawFunctionPosY index used for the
                // set-point button in the same row, here 0 in landscape and 1 in portrait.
                this.m_clBtnModeComfort = (GUIButton)this.CreateCenteredCaptionButton(0, 0, clBtnComfort);
            }
            else
            {
                this.m_clBtnModeComfort = (GUIButton)this.CreateCenteredCaptionButton(0, 1, clBtnComfort);
            }
            // The mode buttons show only their symbol; the group label above each row carries the
            // mode name.
            this.m_clBtnModeComfort.boSuppressTitle = true;
            this.Controls.Add(this.m_clBtnModeComfort);
           
            if(GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // The button is placed at the second column of cawFunctionPosX and the row of its
                // mode button; its caption is filled later by UpdateTemperatureSetPoints.
                m_clBtnTempComfort = new GUIControls.GUIGenericButton(m_clBtnBmpReleased,
                                                                      m_clBtnBmpPushed,
                                                                      m_clBtnBmpLocked,
                                                                      new Point(cawFunctionPosX[1], TwelveElements.cawFunctionPosY[0]),
                                                                      false);

            }
            else
            {
                m_clBtnTempComfort = new GUIControls.GUIGenericButton(m_clBtnBmpReleased,
                                                                      m_clBtnBmpPushed,
                                                                      m_clBtnBmpLocked,
                                                                      new Point(cawFunctionPosX[1], TwelveElements.cawFunctionPosY[1]),
                                                                      false);
            }

            // Set-point buttons respond only when nominal adjustment is allowed in the
            // configuration; the comfort extension duration button is not tied to this flag.
            m_clBtnTempComfort.Enabled = m_clThermostatConfiguration.boNominalAdjust;
            this.Controls.Add(this.m_clBtnTempComfort);

            // Display-only value: touch updates are off, and values are shown with one decimal
            // place and a " °C" suffix.
            Configuration.ValueView clActualTemperature=new Configuration.ValueView();
            clActualTemperature.enParamDesc = Configuration.ParamDesc.ValueView;
            clActualTemperature.boTouchUpdate = false;
            clActualTemperature.boVisible = true;
            clActualTemperature.strCaption = GUI.clGeneralSettings.strCaptionRoomTemperature;
            clActualTemperature.strSuffix=" °C";
            clActualTemperature.bDecimalPlaces=1;
            clActualTemperature.bFieldWidth = 1;

            if(GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // The factory result is cast to GUIValueView, so the configuration type chosen
                // above must make the factory return that control.
                this.m_clActualTemperature = (GUIValueView)CreateInteractionUnit(2, 0, clActualTemperature, false);
            }
            else
            {
                this.m_clActualTemperature = (GUIValueView)CreateInteractionUnit(0, 0, clActualTemperature, false);
            }
            this.Controls.Add(m_clActualTemperature);


            //standby
            if(GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                this.m_clGrpLblStandBy = new GUIControls.GUIGroupLabel(1, 0, 2, 1, false);
            }
            else
            {
                this.m_clGrpLblStandBy = new GUIControls.GUIGroupLabel(2, 0, 2, 1, false);
            }
            
            this.m_clGrpLblStandBy.strCaption =  GUI.clGeneralSettings.strCaptionModeStandBy;
            this.Controls.Add(this.m_clGrpLblStandBy);

            // Only the symbol reference changes for each following mode button; everything else
            // set on clBtnComfort above is kept.
            clBtnComfort.enViewMode =Configuration.ViewMode.Symbol ;
            clBtnComfort.wSymbolButtonOnFileRef =14;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                this.m_clBtnModeStandBy = (GUIButton)this.CreateCenteredCaptionButton(0, 1, clBtnComfort);
            }
            else
            {
                this.m_clBtnModeStandBy = (GUIButton)this.CreateCenteredCaptionButton(0, 2, clBtnComfort);
            }
            this.m_clBtnModeStandBy.boSuppressTitle = true;
            this.Controls.Add(this.m_clBtnModeStandBy);
         
            if(GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                m_clBtnTempStandBy = new GUIControls.GUIGenericButton(m_clBtnBmpReleased,
                                                                      m_clBtnBmpPushed,
                                                                      m_clBtnBmpLocked,
                                                                      new Point(cawFunctionPosX[1], TwelveElements.cawFunctionPosY[1]),
                                                                      false);
            }
            else
            {
                m_clBtnTempStandBy = new GUIControls.GUIGenericButton(m_clBtnBmpReleased,
                                                                      m_clBtnBmpPushed,
                                                                      m_clBtnBmpLocked,
                                                                      new Point(cawFunctionPosX[1], TwelveElements.cawFunctionPosY[2]),
                                                                      false);
            }


            m_clBtnTempStandBy.Enabled = m_clThermostatConfiguration.boNominalAdjust;
            this.Controls.Add(m_clBtnTempStandBy);
    

            //night
            if(GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                this.m_clGrpLblNight = new GUIControls.GUIGroupLabel(2, 0, 2, 1, false);
            }
            else
            {
                this.m_clGrpLblNight = new GUIControls.GUIGroupLabel(3, 0, 2, 1, false);
            }
            
            this.m_clGrpLblNight.strCaption =  GUI.clGeneralSettings.strCaptionModeNight;
            this.Controls.Add(this.m_clGrpLblNight);

            clBtnComfort.enViewMode =Configuration.ViewMode.Symbol ;
            clBtnComfort.wSymbolButtonOnFileRef =15;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                this.m_clBtnModeNight = (GUIButton)this.CreateCenteredCaptionButton(0, 2, clBtnComfort);
            }
            else
            {
                this.m_clBtnModeNight = (GUIButton)this.CreateCenteredCaptionButton(0, 3, clBtnComfort);
            }
            this.m_clBtnModeNight.boSuppressTitle = true;
            this.Controls.Add(m_clBtnModeNight);

            if(GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                m_clBtnTempNight = new GUIControls.GUIGenericButton(m_clBtnBmpReleased,
                                                                    m_clBtnBmpPushed,
                                                                    m_clBtnBmpLocked,
                                                                    new Point(cawFunctionPosX[1], TwelveElements.cawFunctionPosY[2]),
                                                                    false);
            }
            else
            {
                m_clBtnTempNight = new GUIControls.GUIGenericButton(m_clBtnBmpReleased,
                                                                    m_clBtnBmpPushed,
                                                                    m_clBtnBmpLocked,
                                                                    new Point(cawFunctionPosX[1], TwelveElements.cawFunctionPosY[3]),
                                                                    false);
            }

            m_clBtnTempNight.Enabled = m_clThermostatConfiguration.boNominalAdjust;
            this.Controls.Add(m_clBtnTempNight);


            //actual state
            Configuration.InteractionUnit  clActualState = new Configuration.InteractionUnit();
            clActualState.strCaption = GUI.clGeneralSettings.strCaptionState;
            clActualState.boVisible = true;

            // Three icons, loaded in this order, become the states of m_clState; each file is
            // opened read-only and its stream closed after the Icon is built. A missing file makes
            // the constructor throw.
            System.Drawing.Icon[] aclIcons = new Icon[3];
            string strPath;
            Stream clIconStream;

            strPath = GUI.strSymbolPath + "X0002_OffReleased.ico";
            clIconStream = new FileStream(strPath, FileMode.Open, FileAccess.Read);
            aclIcons[0] = new Icon(clIconStream);
            clIconStream.Close();

            strPath = GUI.strSymbolPath + "X0017_OffReleased.ico";
            clIconStream = new FileStream(strPath, FileMode.Open, FileAccess.Read);
            aclIcons[1] = new Icon(clIconStream);
            clIconStream.Close();

            strPath = GUI.strSymbolPath + "X0018_OffReleased.ico";
            clIconStream = new FileStream(strPath, FileMode.Open, FileAccess.Read);
            aclIcons[2] = new Icon(clIconStream);
            clIconStream.Close();

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // The state view is the only control here positioned by explicit coordinates from
                // both cawFunctionPosX and cawFunctionPosY tables, third column in landscape and
                // second in portrait.
                this.m_clState = new GUIMultiState(clActualState, aclIcons, false, cawFunctionPosX[2], TwelveElements.cawFunctionPosY[2]);
            }
            else
            {
                this.m_clState = new GUIMultiState(clActualState, aclIcons, false, cawFunctionPosX[1], TwelveElements.cawFunctionPosY[0]); 
            }
            this.Controls.Add(m_clState);

   
            //comfort extension
            if(GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                this.m_clGrpLblComfortExtension= new GUIControls.GUIGroupLabel(3, 0, 2, 1, false);
            }
            else
            {
                this.m_clGrpLblComfortExtension= new GUIControls.GUIGroupLabel(4, 0, 2, 1, false);
            }
                        
            this.m_clGrpLblComfortExtension.strCaption =  GUI.clGeneralSettings.strCaptionModeComfortExtension;
            this.Controls.Add(this.m_clGrpLblComfortExtension);

            clBtnComfort.enViewMode =Configuration.ViewMode.Symbol ;
            clBtnComfort.wSymbolButtonOnFileRef = 16;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                this.m_clBtnModeComfortExtension = (GUIButton)this.CreateCenteredCaptionButton(0, 3, clBtnComfort);
            }
            else
            {
                this.m_clBtnModeComfortExtension = (GUIButton)this.CreateCenteredCaptionButton(0, 4, clBtnComfort);
            }
            this.m_clBtnModeComfortExtension.boSuppressTitle = true;
            this.Controls.Add(this.m_clBtnModeComfortExtension);
           
         
            if(GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // Created like the temperature buttons but never disabled, so the duration can be
                // changed even when nominal adjustment is off.
                m_clBtnDurationComfortExtension = new GUIControls.GUIGenericButton(m_clBtnBmpReleased,
                                                                                   m_clBtnBmpPushed,
                                                                                   m_clBtnBmpLocked,
                                                                                   new Point(cawFunctionPosX[1], TwelveElements.cawFunctionPosY[3]),
                                                                                   false);
            }
            else
            {
                m_clBtnDurationComfortExtension = new GUIControls.GUIGenericButton(m_clBtnBmpReleased,
                                                                                   m_clBtnBmpPushed,
                                                                                   m_clBtnBmpLocked,
                                                                                   new Point(cawFunctionPosX[1], TwelveElements.cawFunctionPosY[4]),
                                                                                   false);
            }
            this.Controls.Add(m_clBtnDurationComfortExtension);

            //building protection
            clBtnComfort.enViewMode = Configuration.ViewMode.Symbol;
            clBtnComfort.wSymbolButtonOnFileRef = 0;
            // Building protection is the only mode button given a caption; it uses symbol
            // reference 0 and is built through CreateInteractionUnit without boSuppressTitle.
            clBtnComfort.strCaption = GUI.clGeneralSettings.strCaptionFrostHeatProtection;

            if (GUI.enDisplayOrientation == DisplayOrientation.Landscape)
            {
                // Landscape places it in the third column on the comfort extension row; portrait
                // gives it a row of its own below the others.
                this.m_clBtnModeBuildingProtection = (GUIButton)this.CreateInteractionUnit(2, 3, clBtnComfort, false);
            }
            else
            {
                this.m_clBtnModeBuildingProtection = (GUIButton)this.CreateInteractionUnit(0, 5, clBtnComfort, false);
            }
            this.Controls.Add(m_clBtnModeBuildingProtection);

            //initalize with default
            m_clThermostatProxy_SetPointModeChange(m_clThermostatConfiguration.enStartUpMode);

            // One dialog instance serves all four set-point buttons; each click handler sets
            // strCaption and the range before showing it.
            this.m_clDialogSetPoint = new DialogSetPoint("");

            //event-connections
		    this.m_clBtnModeComfort.Click+=new EventHandler(m_clBtnModeComfort_Click);
            // Click handlers are attached only after every control exists and the start-up mode
            // has been applied above.
            this.m_clBtnModeStandBy.Click += new EventHandler(m_clBtnModeStandBy_Click);
            this.m_clBtnModeNight.Click += new EventHandler(m_clBtnModeNight_Click);
            this.m_clBtnModeComfortExtension.Click += new EventHandler(m_clBtnModeComfortExtension_Click);
          
            this.m_clBtnModeBuildingProtection.Click +=new EventHandler(m_clBtnModeBuildingProtection_Click);

            this.m_clBtnTempComfort.Click += new EventHandler(m_clBtnTempComfort_Click);
            this.m_clBtnTempStandBy.Click += new EventHandler(m_clBtnTempStandBy_Click);
            this.m_clBtnTempNight.Click += new EventHandler(m_clBtnTempNight_Click);
            this.m_clBtnDurationComfortExtension.Click += new EventHandler(m_clBtnDurationComfortExtension_Click);
        }


        /// <summary>
        /// Edits the comfort extension in one of two ways. Outside that mode it edits the stored
        /// duration in hours, from 0.5 to 4 in steps of 0.5. While the mode runs it edits the end
        /// time through a DateTime overload of the dialog.
        /// </summary>
        private void m_clBtnDurationComfortExtension_Click(object sender, EventArgs e)
        {
            float flStepSize=0.5f;
            float flMinimum = 0.5f;
            float flMaximum = 4.0f;
            DialogResult enUserInput;

            // The duration is stored through SetTemperature with the current regulator mode, so
            // the current mode's nominal set is read first.
            TemperatureControl.Thermostat.RegulatorMode enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();
            TemperatureControl.Thermostat.NominalTemperatures clNominalTemperatures = m_clThermostatProxy.clGetTemperatures(enRegulatorMode);

            m_clDialogSetPoint.strCaption = GUI.clGeneralSettings.strCaptionModeComfortExtension;
            if (this.m_enSetPointMode != SetPointMode.ComfortExtension)
            {
                // The stored minutes become hours for the dialog, e.g. 120 minutes opens at 2.0 h.
                enUserInput = this.m_clDialogSetPoint.ShowDialog(clNominalTemperatures.flDurationComfortExtension / (float)60.0, flMinimum, flMaximum, flStepSize, " h");
                if (enUserInput == DialogResult.OK)
                {
                    float flResult = this.m_clDialogSetPoint.flCurrentSetPoint;
                    // The chosen hours go back as minutes: 2.5 h is sent as 150. The caption is
                    // set directly here rather than waiting for a proxy event.
                    m_clThermostatProxy.SetTemperature(enRegulatorMode, SetPointMode.ComfortExtension, flResult * 60);

                    m_clBtnDurationComfortExtension.strCaption = flResult.ToString("F1") + " h";
                }
            }
            else
            {
                // The dialog starts from the current end time, with the 4-hour maximum and the
                // half-hour step passed on.
                enUserInput = this.m_clDialogSetPoint.ShowDialog(m_stComfortExtensionOffTime, flMaximum, flStepSize);
                if (enUserInput == DialogResult.OK)
                {
                    DateTime NewTimeStamp=m_clDialogSetPoint.stCurrentSetPoint;
                    // Converts the chosen end time into minutes from now: a time 45 minutes ahead
                    // gives 2.7e10 ticks, 2700 seconds, 45 minutes. A time already past gives a
                    // negative value, which is passed on unchanged.
                    TimeSpan Diff = NewTimeStamp - System.DateTime.Now;
                    float flTime=(float)(Diff.Ticks / 1e7 / (double)60);
                    m_clThermostatProxy.SetTemperature(enRegulatorMode, SetPointMode.ComfortExtension, flTime);

                    // The mode is set again after the new duration is stored; no caption is
                    // written in this branch, and in this class the end time and its caption are
                    // recomputed by the SetPointModeChange handler.
                    m_clThermostatProxy.SetSetPointMode(SetPointMode.ComfortExtension);
                }
            }
        }


        /// <summary>
        /// Builds the allowed night range from the configuration, shows the dialog at the current
        /// night set point and, on OK, sends the value to the proxy and writes the caption
        /// directly.
        /// </summary>
        void m_clBtnTempNight_Click(object sender, EventArgs e)
        {
            TemperatureControl.Thermostat.RegulatorMode enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();
            TemperatureControl.Thermostat.NominalTemperatures clNominalTemperatures = m_clThermostatProxy.clGetTemperatures(enRegulatorMode);

            m_clDialogSetPoint.strCaption = GUI.clGeneralSettings.strCaptionModeNight;
            float flDeadZoneHeatCool = 0.0f;
            float flMin,flMax;

            // The heat/cool dead zone is only added when the unit does both and is cooling now; in
            // all other cases it stays 0.
            if (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool && enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool)
            {
                flDeadZoneHeatCool = m_clThermostatConfiguration.bDeadZoneHeatCool;
            }

            // Cooling: base 21, dead zone 2, night cool offset 4 give a centre of 27, and sink 3 /
            // rise 3 allow 24 to 30. In cooling the night offset raises the centre.
            if (enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool)
            {
                flMin = m_clThermostatConfiguration.bNominalBase + flDeadZoneHeatCool
                    + m_clThermostatConfiguration.bNominalNightCool
                    - m_clThermostatConfiguration.bNominalSinkCoolMax;
                flMax = m_clThermostatConfiguration.bNominalBase + flDeadZoneHeatCool
                    + m_clThermostatConfiguration.bNominalNightCool
                    + m_clThermostatConfiguration.bNominalRiseCoolMax;
            }
            else
            {
                // Heating lowers the centre by the night heat offset: base 21, offset 3 give 18,
                // and sink 2 / rise 2 allow 16 to 20.
                float flBase = m_clThermostatConfiguration.bNominalBase - m_clThermostatConfiguration.bNominalNightHeat;
                flMin = flBase - m_clThermostatConfiguration.bNominalSinkHeatMax;
                flMax = flBase + m_clThermostatConfiguration.bNominalRiseHeatMax;
            }
           
            // 0.5 or 1.0 K according to the configured step size.
            float flStepSize = flGetStepSize();

            // The dialog opens at the proxy's current night value for this regulator mode, with
            // the range just computed.
            DialogResult enUserInput = this.m_clDialogSetPoint.ShowDialog(clNominalTemperatures.flNight, flMin, flMax, flStepSize, " °C");
            if (enUserInput == DialogResult.OK)
            {
                // The value is stored for the regulator mode read at the start of this handler.
                m_clThermostatProxy.SetTemperature(enRegulatorMode, SetPointMode.Night, m_clDialogSetPoint.flCurrentSetPoint);
                float flResult = m_clDialogSetPoint.flCurrentSetPoint;
                m_clBtnTempNight.strCaption = flResult.ToString("F1") + " °C"; 
            }           
        }

        /// <summary>
        /// Same scheme as the night button, using the standby heat and cool offsets and the standby
        /// set point.
        /// </summary>
        void m_clBtnTempStandBy_Click(object sender, EventArgs e)
        {
            TemperatureControl.Thermostat.RegulatorMode enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();
            TemperatureControl.Thermostat.NominalTemperatures clNominalTemperatures = m_clThermostatProxy.clGetTemperatures(enRegulatorMode);

            m_clDialogSetPoint.strCaption = GUI.clGeneralSettings.strCaptionModeStandBy;

            float flDeadZoneHeatCool = 0.0f;
            float flMin, flMax;

            // As for night, the dead zone applies only to a heat-and-cool unit that is cooling
            // now.
            if (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool && enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool)
            {
                flDeadZoneHeatCool = m_clThermostatConfiguration.bDeadZoneHeatCool;
            }

            if (enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool)
            {
                flMin = m_clThermostatConfiguration.bNominalBase + flDeadZoneHeatCool
                    + m_clThermostatConfiguration.bNominalStandByCool
                    - m_clThermostatConfiguration.bNominalSinkCoolMax;
                flMax = m_clThermostatConfiguration.bNominalBase + flDeadZoneHeatCool
                    + m_clThermostatConfiguration.bNominalStandByCool
                    + m_clThermostatConfiguration.bNominalRiseCoolMax;
            }
            else
            {
                // Heating: base 20 and standby heat offset 2 give a centre of 18, then the heat
                // sink and rise limits widen it to the allowed range.
                float flBase = m_clThermostatConfiguration.bNominalBase - m_clThermostatConfiguration.bNominalStandByHeat;
                flMin = flBase - m_clThermostatConfiguration.bNominalSinkHeatMax;
                flMax = flBase + m_clThermostatConfiguration.bNominalRiseHeatMax;
            }
            float flStepSize = flGetStepSize();
            
            DialogResult enUserInput = this.m_clDialogSetPoint.ShowDialog(clNominalTemperatures.flStandBy, flMin, flMax, flStepSize, " °C");
            if (enUserInput == DialogResult.OK)
            {
                m_clThermostatProxy.SetTemperature(enRegulatorMode, SetPointMode.StandBy, m_clDialogSetPoint.flCurrentSetPoint);
                float flResult = m_clDialogSetPoint.flCurrentSetPoint;
                m_clBtnTempStandBy.strCaption = flResult.ToString("F1") + " °C"; 
            }           
        }

        /// <summary>
        /// Comfort ranges centre on the base value itself, with no mode offset, and are widened by
        /// the sink and rise limits of the current regulator mode.
        /// </summary>
        void m_clBtnTempComfort_Click(object sender, EventArgs e)
        {
            TemperatureControl.Thermostat.RegulatorMode enRegulatorMode = m_clThermostatProxy.enGetRegulatorMode();
            TemperatureControl.Thermostat.NominalTemperatures clNominalTemperatures = m_clThermostatProxy.clGetTemperatures(enRegulatorMode);
            
            float flDeadZoneHeatCool = 0.0f;
            // Only set while cooling, so in the heating branch below this value is always 0.
            if (m_clThermostatConfiguration.enHeatCool == HeatCool.HeatAndCool && enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool)
            {
                flDeadZoneHeatCool = m_clThermostatConfiguration.bDeadZoneHeatCool;
            }

            m_clDialogSetPoint.strCaption = GUI.clGeneralSettings.strCaptionModeComfort;

            float flMin, flMax;
            // Cooling: base 22, dead zone 2, sink 3 and rise 3 allow 21 to 27.
            if (enRegulatorMode == TemperatureControl.Thermostat.RegulatorMode.Cool)
            {
                flMin = m_clThermostatConfiguration.bNominalBase + flDeadZoneHeatCool
                        - m_clThermostatConfiguration.bNominalSinkCoolMax;
                flMax = m_clThermostatConfiguration.bNominalBase + flDeadZoneHeatCool
                        + m_clThermostatConfiguration.bNominalRiseCoolMax;
            }
            else
            {
                // Heating: base 21, sink 2 and rise 3 allow 19 to 24.
                flMin = m_clThermostatConfiguration.bNominalBase + flDeadZoneHeatCool
                        - m_clThermostatConfiguration.bNominalSinkHeatMax;
                flMax = m_clThermostatConfiguration.bNominalBase + flDeadZoneHeatCool
                        + m_clThermostatConfiguration.bNominalRiseHeatMax;
            }
            float flStepSize = flGetStepSize();

            // Opens at the proxy's current comfort value; on OK the value is sent for this
            // regulator mode and the caption is written directly.
            DialogResult enUserInput = this.m_clDialogSetPoint.ShowDialog(clNominalTemperatures.flComfort, flMin, flMax, flStepSize, " °C");
            if (enUserInput == DialogResult.OK)
            {
                m_clThermostatProxy.SetTemperature(enRegulatorMode, SetPointMode.Comfort, m_clDialogSetPoint.flCurrentSetPoint);
                float flResult = m_clDialogSetPoint.flCurrentSetPoint;
                m_clBtnTempComfort.strCaption = flResult.ToString("F1") + " °C";         
            }           
        }

        /// <summary>
        /// Half-kelvin steps when the configuration asks for them; any other setting gives whole
        /// degrees.
        /// </summary>
        private float flGetStepSize()
        {
            float flStepSize;
            if (m_clThermostatConfiguration.enStepSize == StepSize.HalfAKelvin)
            {
                flStepSize = 0.5f;
            }
            else
            {
                flStepSize = 1.0f;
            }
            return (flStepSize);
        }
    }
}
