/*
 * Builds a settings page with three brightness value buttons and two stand-by combo boxes, all
 * seeded from GUI.clGeneralSettings. Moving a brightness control applies the value to the display
 * at once and caches it in a field, and the stand-by brightness also arms a one-shot timer that
 * puts the active brightness back after five seconds. Nothing reaches the settings until a system
 * button on the page raises its validating event. Its handler then copies the cached values and
 * combo selections into the settings, applies the brightness through the business logic, writes
 * the configuration and changes the stand-by timeout.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using VisualStateInterface;
using DeviceSettings;
using BusinessLogic;
using BcuInterfacing;
using FileHandling.Logging;
using Configuration;
using ValueSet = Configuration.ValueSet;
using System.Threading;

namespace GUI{
	/// <summary>
	/// Settings for the Display behaviour.
	/// </summary>
	public class FrmDisplaySettings : BasePage{
		#region Components
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList m_clIconList;
		#endregion

		#region Members
		private GUIValueSetButton m_clBtnBrightnessActive;
		private GUIValueSetButton m_clBtnBrightnessStandBy;
		private GUIValueSetButton m_clBtnBrightnessNight;
		private GUIControls.GUIComboBox m_clViewModeStandBy;
		private GUIControls.GUIComboBox m_clTimeoutStandBy;
		/// <summary>
		/// Cached brightness values in percent; they are narrowed to Byte only when the page is
		/// validated.
		/// </summary>
		private UInt32 m_dwBrightnessActive;
		private UInt32 m_dwBrightnessStandBy;
		private UInt32 m_dwBrightnessNight;
		/// <summary>
		/// One-shot timer that restores the active brightness after a stand-by preview; it is
		/// created disarmed.
		/// </summary>
		private System.Threading.Timer m_clStandByBrightnessTimeout;
		#endregion

		#region Dispose
		/// <summary>
		/// Disposes the designer container before the base page.
		/// </summary>
		protected override void Dispose(bool disposing){
			if (disposing && (components != null)){
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer setup with a single 24x24 icon; the constructor overrides the 800x480 client
		/// size with the screen size.
		/// </summary>
		private void InitializeComponent(){
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDisplaySettings));
			this.m_clIconList = new System.Windows.Forms.ImageList();
			this.SuspendLayout();
			// 
			// m_clIconList
			// 
			this.m_clIconList.ImageSize = new System.Drawing.Size(24, 24);
			this.m_clIconList.Images.Clear();
			this.m_clIconList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
			// 
			//FrmDisplaySettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 480);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FrmDisplaySettings";
			this.Text = "Page Display Settings";
			this.ResumeLayout(false);

		}
		#endregion

		#region Constructor
		/// <summary>
		/// Any failure while building the page is wrapped in a GUIException, so callers see one
		/// exception type.
		/// </summary>
		public FrmDisplaySettings(bool boPasswordProtection, UInt16 wUserId) : base(boPasswordProtection, wUserId){
			try{
				InitializeComponent();
				this.Width = GUI.cwScreenWidth;
				this.Height = GUI.cwScreenHeight;
				// Takes the vertical function positions from the twelve-element layout.
				m_awFunctionPosY = GUI.TwelveElements.cawFunctionPosY;
                
				this.clFirstSubPage = this;

				// Create the root node of the page to be shown
				Configuration.Page clPage = new Configuration.Page();
				// The page is described as internal and stored in Tag.
				clPage.enParamDesc = Configuration.ParamDesc.PageInternal;
				this.Tag = clPage;
				this.Text = GUI.clGeneralSettings.strCaptionDisplayButton;

				// main methods to initalise page
				GenerateInteractionUnits();
				// Both generators must run before the wiring below, because the ValueChanged
				// subscriptions use the buttons that GenerateInteractionUnits assigns, and the
				// loop only finds controls already in Controls.
				GenerateMainBarControls();

				m_clBtnBrightnessActive.ValueChanged += new GUIValueSetButton.ValueChangedDelegate(m_clBtnBrightnessActive_ValueChanged);
				m_clBtnBrightnessStandBy.ValueChanged += new GUIValueSetButton.ValueChangedDelegate(m_clBtnBrightnessStandBy_ValueChanged);
				m_clBtnBrightnessNight.ValueChanged += new GUIValueSetButton.ValueChangedDelegate(m_clBtnBrightnessNight_ValueChanged);

				// Infinite due time and period keep the timer idle until the stand-by handler
				// calls Change; the callback then runs on a thread-pool thread.
				m_clStandByBrightnessTimeout = new System.Threading.Timer(new System.Threading.TimerCallback(SetBrighness), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
				m_clViewModeStandBy.SelectedIndexChanged += new EventHandler(m_clViewModeStandBy_SelectedIndexChanged);
				
				// The exact type comparison skips controls derived from GUISystemButton.
				foreach (Control clControl in this.Controls){
					if (clControl.GetType() == typeof(GUISystemButton)){
						GUISystemButton clSystemButton = (GUISystemButton)clControl;
						clSystemButton.boValidating += new GUISystemButton.boValidatingDelegate(clSystemButton_boValidating);
					}
				}
			}
			catch (Exception ex){
				throw new GUIException("Could not instance the page DisplaySettings!", ex);
			}
		}
		#endregion

		#region EventHandler
        /// <summary>
        /// Night brightness is shown immediately and is not reverted by the timer.
        /// </summary>
        void m_clBtnBrightnessNight_ValueChanged(double dValue)
        {
            // The cast truncates, so 55.7 becomes 55.
            m_dwBrightnessNight = (UInt32)dValue;
            DisplayBrightness.SetBrightness((UInt32)dValue);
        }
  
		void m_clViewModeStandBy_SelectedIndexChanged(object sender, EventArgs e){
			// The timeout combo is disabled only while the selected index equals the NoStandBy
			// value, so the item order must follow the StandByMode numbering.
			m_clTimeoutStandBy.Enabled = (m_clViewModeStandBy.SelectedIndex != (int)StandByMode.NoStandBy);
		}
		
		/// <summary>
		/// Runs when a system button validates; it stores all page values and returns true, or
		/// throws for a timeout index outside 0 to 5.
		/// </summary>
		private bool clSystemButton_boValidating(object clSender){
			GUI.clGeneralSettings.bBrightnessActive = (Byte)m_dwBrightnessActive;
			GUI.clGeneralSettings.bBrightnessStandBy = (Byte)m_dwBrightnessStandBy;
			GUI.clGeneralSettings.bBrightnessNightReduction = (Byte)m_dwBrightnessNight;
			// The selected index is turned into StandByMode, relying on the order in which the
			// items are added in GenerateInteractionUnits.
			GUI.clGeneralSettings.enStandByMode = (StandByMode)(Byte)m_clViewModeStandBy.SelectedIndex;

			StandByTimeout enTimeoutSelected;
			// Maps the combo position to the enum, the reverse of the switch in
			// GenerateInteractionUnits; index 2 gives FiveMinutes.
			switch (m_clTimeoutStandBy.SelectedIndex){
				case 0:
					enTimeoutSelected = StandByTimeout.OneMinute;
					break;
				case 1:
					enTimeoutSelected = StandByTimeout.TwoMinutes;
					break;
				case 2:
					enTimeoutSelected = StandByTimeout.FiveMinutes;
					break;
				case 3:
					enTimeoutSelected = StandByTimeout.TenMinutes;
					break;
				case 4:
					enTimeoutSelected = StandByTimeout.ThirtyMinutes;
					break;
				case 5:
					enTimeoutSelected = StandByTimeout.SixtyMinutes;
					break;
				default:
					throw new GUIException("Invalid Stand By timeout: " + GUI.clGeneralSettings.enStandByTimeout);
			}
			GUI.clGeneralSettings.enStandByTimeout = enTimeoutSelected;
			
			
			// Applies the stored brightness, then persists the configuration, then changes the
			// stand-by timeout from the newly stored value.
			Program.clBusinessLogic.SetBrightness();
			Program.clConfiguration.Write();
			Program.ChangeStandByTimeout();			
			return true;
		}

		#region SetBrighthness
		
		void SetBrighnessInvoke(UInt32 dwBrightness)
		{
			DisplayBrightness.SetBrightness(dwBrightness);
		}

		/// <summary>
		/// Timer callback; it ignores its state argument and re-applies the cached active
		/// brightness.
		/// </summary>
		void SetBrighness(Object clDummy){
			SetBrighnessInvoke(m_dwBrightnessActive);
		}

		void m_clBtnBrightnessStandBy_ValueChanged(double dValue){
			m_dwBrightnessStandBy = (UInt32)dValue;
			DisplayBrightness.SetBrightness((UInt32)dValue);
			// Fires once after 5000 ms, and each further change restarts the countdown; with
			// active at 80, choosing 10 shows 10% and returns to 80% five seconds later.
			m_clStandByBrightnessTimeout.Change(5000, -1);
		}

		void m_clBtnBrightnessActive_ValueChanged(double dValue){
			m_dwBrightnessActive = (UInt32)dValue;
			DisplayBrightness.SetBrightness((UInt32)dValue);
		}
		#endregion
		#endregion

		#region Methods
		/// <summary>
		/// Builds each brightness button from a ValueSet with an eight-bit percent datapoint, step
		/// 10 and no object references (0xFFFF). It then seeds the button view and the cached field
		/// from the stored setting, so a save without edits writes the same values back.
		/// </summary>
		void GenerateInteractionUnits(){
			ValueSet clValueSetGUI = new ValueSet();
			Byte[] abKnxData;

			#region btnBrightnessActive
			clValueSetGUI.enParamDesc = Configuration.ParamDesc.ValueSet;
			clValueSetGUI.enDatapointType = Configuration.DataPointTypeValueView.EightBitPercentAngle;
			clValueSetGUI.enViewFormat = ViewFormat.Percent;
			clValueSetGUI.boVisible = true;
			clValueSetGUI.boTouchUpdate = false;
			// Active brightness cannot go below 20 percent.
			clValueSetGUI.flLowerLimit = 20.0F;
			clValueSetGUI.flUpperLimit = 100.0F;
			clValueSetGUI.flFactor = 1.0F;
			clValueSetGUI.flOffset = 0.0F;
			clValueSetGUI.flStepSize = 10.0F;
			clValueSetGUI.bDecimalPlaces = 0;
			clValueSetGUI.wObjectReferenceExternal = 0xFFFF;
			clValueSetGUI.wObjectReferenceInternal = 0xFFFF;
			clValueSetGUI.strCaption = GUI.clGeneralSettings.strCaptionBrightnessActive;
			clValueSetGUI.strSuffix = "%";

			TButton clButton = new TButton();
			clButton.enParamDesc = ParamDesc.Button;
			clButton.boVisible = true;
			clButton.enFunction = ButtonFunction.Generic;
			clButton.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
			clButton.enViewMode = ViewMode.Symbol;
			clButton.wSymbolButtonOnFileRef = 3;
			clButton.wSymbolButtonOffFileRef = 4;

			clValueSetGUI.clButton = clButton;

			m_clBtnBrightnessActive = (GUIValueSetButton)CreateInteractionUnit(0, 0, clValueSetGUI, true);

			// The stored byte is converted to datapoint bytes so the view shows the current
			// setting.
			abKnxData = GUI.abDoublToKnxDpt(GUI.clGeneralSettings.bBrightnessActive, m_clBtnBrightnessActive.clValueSet.enDatapointType, m_clBtnBrightnessActive.clValueSet.enViewFormat);
			m_clBtnBrightnessActive.clGUIValueView.SetValueInternal(abKnxData);
			m_dwBrightnessActive = GUI.clGeneralSettings.bBrightnessActive;
			#endregion
			#region btnBrightnessStandBy
			clValueSetGUI = new ValueSet();
			clValueSetGUI.enParamDesc = Configuration.ParamDesc.ValueSet;
			clValueSetGUI.enDatapointType = Configuration.DataPointTypeValueView.EightBitPercentAngle;
			clValueSetGUI.enViewFormat = ViewFormat.Percent;
			clValueSetGUI.boVisible = true;
			clValueSetGUI.boTouchUpdate = false;
			// Unlike the other two buttons, stand-by brightness may go down to 0 percent.
			clValueSetGUI.flLowerLimit = 0.0F;
			clValueSetGUI.flUpperLimit = 100.0F;
			clValueSetGUI.flFactor = 1.0F;
			clValueSetGUI.flOffset = 0.0F;
			clValueSetGUI.flStepSize = 10.0F;
			clValueSetGUI.bDecimalPlaces = 0;
			clValueSetGUI.wObjectReferenceExternal = 0xFFFF;
			clValueSetGUI.wObjectReferenceInternal = 0xFFFF;
			clValueSetGUI.strCaption = GUI.clGeneralSettings.strCaptionBrightnessStandBy;
			clValueSetGUI.strSuffix = "%";

			clButton = new TButton();
			clButton.enParamDesc = ParamDesc.Button;
			clButton.boVisible = true;
			clButton.enFunction = ButtonFunction.Generic;
			clButton.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
			clButton.enViewMode = ViewMode.Symbol;
			clButton.wSymbolButtonOnFileRef = 3;
			clButton.wSymbolButtonOffFileRef = 4;

			clValueSetGUI.clButton = clButton;

			m_clBtnBrightnessStandBy = (GUIValueSetButton)CreateInteractionUnit(1, 0, clValueSetGUI, true);

			abKnxData = GUI.abDoublToKnxDpt(GUI.clGeneralSettings.bBrightnessStandBy, m_clBtnBrightnessStandBy.clValueSet.enDatapointType, m_clBtnBrightnessStandBy.clValueSet.enViewFormat);
			m_clBtnBrightnessStandBy.clGUIValueView.SetValueInternal(abKnxData);
			m_dwBrightnessStandBy = GUI.clGeneralSettings.bBrightnessStandBy;
			#endregion
			#region btnBrightnessNight
			clValueSetGUI = new ValueSet();
			clValueSetGUI.enParamDesc = Configuration.ParamDesc.ValueSet;
			clValueSetGUI.enDatapointType = Configuration.DataPointTypeValueView.EightBitPercentAngle;
			clValueSetGUI.enViewFormat = ViewFormat.Percent;
			clValueSetGUI.boVisible = true;
			clValueSetGUI.boTouchUpdate = false;
			clValueSetGUI.flLowerLimit = 20.0F;
			clValueSetGUI.flUpperLimit = 100.0F;
			clValueSetGUI.flFactor = 1.0F;
			clValueSetGUI.flOffset = 0.0F;
			clValueSetGUI.flStepSize = 10.0F;
			clValueSetGUI.bDecimalPlaces = 0;
			clValueSetGUI.wObjectReferenceExternal = 0xFFFF;
			clValueSetGUI.wObjectReferenceInternal = 0xFFFF;
			clValueSetGUI.strCaption = GUI.clGeneralSettings.strCaptionBrightnessNight;
			clValueSetGUI.strSuffix = "%";

			clButton = new TButton();
			clButton.enParamDesc = ParamDesc.Button;
			clButton.boVisible = true;
			clButton.enFunction = ButtonFunction.Generic;
			clButton.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
			clButton.enViewMode = ViewMode.Symbol;
			clButton.wSymbolButtonOnFileRef = 3;
			clButton.wSymbolButtonOffFileRef = 4;

			clValueSetGUI.clButton = clButton;

			// Landscape and portrait use different placement arguments for the night button.
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape){
				m_clBtnBrightnessNight = (GUIValueSetButton)CreateInteractionUnit(2, 0, clValueSetGUI, true);
			}
			else{
				m_clBtnBrightnessNight = (GUIValueSetButton)CreateInteractionUnit(0, 2, clValueSetGUI, true);
			}

			abKnxData = GUI.abDoublToKnxDpt(GUI.clGeneralSettings.bBrightnessNightReduction, m_clBtnBrightnessNight.clValueSet.enDatapointType, m_clBtnBrightnessNight.clValueSet.enViewFormat);
			m_clBtnBrightnessNight.clGUIValueView.SetValueInternal(abKnxData);
			m_dwBrightnessNight = GUI.clGeneralSettings.bBrightnessNightReduction;
			#endregion

			#region cbViewModeStandBy
			// The combo placement also depends on display orientation.
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape){
				m_clViewModeStandBy = new GUIControls.GUIComboBox(this, GUI.clGeneralSettings.strCaptionViewModeStandBy, 2, 0, 1, 1, false);	
			}
			else{
				m_clViewModeStandBy = new GUIControls.GUIComboBox(this, GUI.clGeneralSettings.strCaptionViewModeStandBy, 4, 0, 1, 1, false);
			}
			m_clViewModeStandBy.Items.Add(GUI.clGeneralSettings.strTextDisplayOff);
			m_clViewModeStandBy.Items.Add(GUI.clGeneralSettings.strTextFixedImage);
			m_clViewModeStandBy.Items.Add(GUI.clGeneralSettings.strTextDiaShow);
			m_clViewModeStandBy.Items.Add(GUI.clGeneralSettings.strTextStandByOff);
			// The enum value is used directly as the index, so its values must stay within the
			// four items added above.
			m_clViewModeStandBy.SelectedIndex = (Int32)GUI.clGeneralSettings.enStandByMode;
			this.Controls.Add(m_clViewModeStandBy);
			#endregion
			#region cbTimeoutStandBy
			if (GUI.enDisplayOrientation == DisplayOrientation.Landscape){
				m_clTimeoutStandBy = new GUIControls.GUIComboBox(this, GUI.clGeneralSettings.strCaptionStandByTimeout, 2, 1, 1, 1, false);
			}
			else{
				m_clTimeoutStandBy = new GUIControls.GUIComboBox(this, GUI.clGeneralSettings.strCaptionStandByTimeout, 4, 1, 1, 1, false);
			}
			m_clTimeoutStandBy.Items.Add(" 1 " + GUI.clGeneralSettings.strTextMinute);
			m_clTimeoutStandBy.Items.Add(" 2 " + GUI.clGeneralSettings.strTextMinutes);
			m_clTimeoutStandBy.Items.Add(" 5 " + GUI.clGeneralSettings.strTextMinutes);
			m_clTimeoutStandBy.Items.Add("10 " + GUI.clGeneralSettings.strTextMinutes);
			m_clTimeoutStandBy.Items.Add("30 " + GUI.clGeneralSettings.strTextMinutes);
			m_clTimeoutStandBy.Items.Add("60 " + GUI.clGeneralSettings.strTextMinutes);
			// An unknown stored timeout throws here, which aborts the constructor with its
			// wrapping GUIException.
			switch (GUI.clGeneralSettings.enStandByTimeout){
				case StandByTimeout.OneMinute:
					m_clTimeoutStandBy.SelectedIndex = 0;
					break;
				case StandByTimeout.TwoMinutes:
					m_clTimeoutStandBy.SelectedIndex = 1;
					break;
				case StandByTimeout.FiveMinutes:
					m_clTimeoutStandBy.SelectedIndex = 2;
					break;
				case StandByTimeout.TenMinutes:
					m_clTimeoutStandBy.SelectedIndex = 3;
					break;
				case StandByTimeout.ThirtyMinutes:
					m_clTimeoutStandBy.SelectedIndex = 4;
					break;
				case StandByTimeout.SixtyMinutes:
					m_clTimeoutStandBy.SelectedIndex = 5;
					break;
				default:
					throw new GUIException("Invalid Stand By timeout: " + GUI.clGeneralSettings.enStandByTimeout);
			}
			this.Controls.Add(m_clTimeoutStandBy);
			#endregion
		}
		#endregion
	}
}
