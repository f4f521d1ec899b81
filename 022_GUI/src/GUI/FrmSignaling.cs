/*
 * Lets the user switch acoustic key feedback on or off and set the feedback and alarm volumes,
 * each previewed by a beep at the chosen level. The constructor builds the checkbox and two volume
 * controls, then the main bar, and hooks value-change handlers plus handlers on every system
 * button. The pending feedback volume lives in m_enVolume and is only copied into the general
 * settings when a system button is pressed or validates. Validation also writes the configuration
 * and, when an alarm handler proxy exists, pushes the alarm volume to the alarm module.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Configuration;
using GUIControls;

namespace GUI
{
	public class FrmSignaling : BasePage
	{
		#region variable decleration

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList m_clIconList;

		// control variables
        private GUIValueSetButton m_clFeedbackVolume;
        private GUIValueSetButton m_clAlarmVolume;
        private GUICheckBox      m_clChkBxAcousticFeedback;
        

        /// <summary>
        /// Pending feedback volume: seeded from the general settings in the constructor, replaced
        /// on each feedback slider change, and copied back to the settings by both system-button
        /// handlers.
        /// </summary>
        private Volume m_enVolume;

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmSignaling));
			this.m_clIconList = new System.Windows.Forms.ImageList();
			this.SuspendLayout();
			// 
			// m_clIconList
			// 
			this.m_clIconList.ImageSize = new System.Drawing.Size(24, 24);
			this.m_clIconList.Images.Clear();
			this.m_clIconList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
			// 
			// FrmSignaling
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 480);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FrmSignaling";
			this.Text = "Page Signaling";
			this.ResumeLayout(false);

		}
		#endregion

		#region constructor and destructor

		public FrmSignaling(bool boPasswordProtection, ushort wUserId)
			: base(boPasswordProtection, wUserId)
		{
			try
			{
				InitializeComponent();

				Width = GUI.cwScreenWidth;
				Height = GUI.cwScreenHeight;

				// initialize bar offset member; member variable cannot be used
				// as reference because the member variable is set back to the 
				// default values when leaving the page (especially important
				// when the main page and sub pages have different bar formats)
				m_awFunctionPosY     = GUI.TwelveElements.cawFunctionPosY;

				// foundation
				clFirstSubPage        = this;
				Configuration.Page P = new Configuration.Page();
				P.enParamDesc = ParamDesc.PageInternal;
				Tag           = P;

                // caption
				Text = GUI.clGeneralSettings.strCaptionSignalizationButton;

                // Must run before the handlers below are attached, because it creates
                // m_clFeedbackVolume and m_clAlarmVolume; it also loads the checkbox from
                // boButtonFeedback before that setting is cleared further down.
                GenerateInteractionUnits();
				GenerateMainBarControls();


                // register event handler
                m_clFeedbackVolume.ValueChanged += new GUIValueSetButton.ValueChangedDelegate(m_clFeedbackVolume_ValueChanged);
                m_clAlarmVolume.ValueChanged += new GUIValueSetButton.ValueChangedDelegate(m_clAlarmVolume_ValueChanged);
                                
				foreach (Control C in Controls)
				{
					// An exact type comparison, so a control whose type derives from
					// GUISystemButton is not hooked.
					if (C.GetType() == typeof(GUISystemButton))
					{
						GUISystemButton SB;

						SB = (GUISystemButton)C;
					    // Both handlers copy the checkbox and volume back into the settings; only
					    // the validating one also writes the configuration and updates the alarm
					    // module.
					    SB.boValidating += new GUISystemButton.boValidatingDelegate(clSystemButton_boValidating);
                        SB.MouseDown += new MouseEventHandler(clSystemButton_MouseDown);
					}
				}

                // initialize the control values
                GUI.clGeneralSettings.boButtonFeedback = false;
                // boButtonFeedback stays false while this page is open, until a system button
                // writes the checkbox state back.
                m_enVolume = GUI.clGeneralSettings.enButtonFeedbackVolume;
			}
			catch (Exception clException)
			{
				throw new GUIException("Could not instance the page DateTime!", 
									    clException);
			}
		}

        #endregion

        #region event handler
        /// <summary>
        /// Copies the page's values into the in-memory settings without writing the configuration.
        /// </summary>
        private void clSystemButton_MouseDown(object sender, MouseEventArgs e)
        {
            // write back config
            GUI.clGeneralSettings.boButtonFeedback = m_clChkBxAcousticFeedback.Checked;
            GUI.clGeneralSettings.enButtonFeedbackVolume = m_enVolume;
        }

        private bool clSystemButton_boValidating(object clSender)
        {
            // write back config
            GUI.clGeneralSettings.boButtonFeedback = m_clChkBxAcousticFeedback.Checked;
            GUI.clGeneralSettings.enButtonFeedbackVolume = m_enVolume;

            // Runs after both settings fields are assigned, so the written configuration already
            // holds the page's values.
            Program.clConfiguration.Write();

            // alarm module
            if (Program.clAlarmHandlerProxy != null)
            {                    
                // The alarm volume is read from the control rather than from a field; the double
                // is truncated to a byte and reinterpreted as Volume, so 30.0 becomes 30.
                Program.clAlarmHandlerProxy.clAlarmModule.enVolume = (Configuration.Volume)((byte)m_clAlarmVolume.clGUIValueView.dGetInternalValue());
                Program.clAlarmHandler.Update();
            }
                    
            
            // Returns true in every case, including when there is no alarm handler proxy.
            return true;
        }

        private void m_clAlarmVolume_ValueChanged(double dValue)
        {
            // Only previews the new level with a beep; the alarm volume is stored later, in
            // clSystemButton_boValidating.
            Configuration.Volume enVolume = (Configuration.Volume)(byte)dValue;

            GUI.Beep(enVolume);
        }

        private void m_clFeedbackVolume_ValueChanged(double dValue)
        {
            // Changing the feedback volume ticks the checkbox, so picking a volume also turns
            // feedback on when the setting is written back.
            if (m_clChkBxAcousticFeedback.Checked == false)
            {
                m_clChkBxAcousticFeedback.Checked = true;
            }

            // As in the alarm handler, the double is truncated to a byte before the cast, so 40.0
            // gives Volume value 40.
            m_enVolume = (Configuration.Volume)(byte)dValue;           
			GUI.Beep(m_enVolume); 
        }
               

        #endregion

        #region control setup and creation
		private void GenerateInteractionUnits()
		{
            // Acoustic Feedback - Check Button
            m_clChkBxAcousticFeedback            = new GUICheckBox(this, "", 0,0, 1,1, false);
            m_clChkBxAcousticFeedback.Text       = GUI.clGeneralSettings.strCaptionFeedbackToneButton;            
	        Controls.Add(m_clChkBxAcousticFeedback);
            // Reads the current setting before the constructor clears boButtonFeedback, so the
            // checkbox shows the stored state.
            m_clChkBxAcousticFeedback.Checked = GUI.clGeneralSettings.boButtonFeedback;
            

            // Acoustic Feedback - Volume
            
            // Value Set Data binary value of Volume Feedback Button
            byte[] abValue;

            // Setup ValueSet
            ValueSet clValueSetFeedback    = new ValueSet();
            clValueSetFeedback.enParamDesc = ParamDesc.ValueSet;
            clValueSetFeedback.enDatapointType = DataPointTypeValueView.EightBitUnsignedValue;
            clValueSetFeedback.enViewFormat = ViewFormat.Percent;
            clValueSetFeedback.boVisible    = true;
            clValueSetFeedback.boTouchUpdate = false;
            clValueSetFeedback.flLowerLimit = 0.0f;
            clValueSetFeedback.flUpperLimit = 100.0f;
            clValueSetFeedback.flFactor     = 1.0f;
            clValueSetFeedback.flOffset     = 0.0f;
            // With limits 0 and 100 and step 10, the up and down buttons move the value in tens,
            // e.g. 30 to 40.
            clValueSetFeedback.flStepSize   = 10.0f;
            clValueSetFeedback.bDecimalPlaces = 0;
            clValueSetFeedback.wObjectReferenceExternal = ushort.MaxValue;
            clValueSetFeedback.wObjectReferenceInternal = ushort.MaxValue;
            clValueSetFeedback.strCaption     = GUI.clGeneralSettings.strCaptionVolumeField;            
            clValueSetFeedback.strSuffix      = "%";

            // Setup ValueSet Button
            TButton clTButtonFeedback    = new TButton();
            clTButtonFeedback.enParamDesc = ParamDesc.Button;
            clTButtonFeedback.boVisible = true;
            clTButtonFeedback.enFunction    = ButtonFunction.Generic;
            clTButtonFeedback.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
            clTButtonFeedback.enViewMode    = ViewMode.Symbol;
            clTButtonFeedback.wSymbolButtonOnFileRef     = 3;
            clTButtonFeedback.wSymbolButtonOffFileRef    = 4;
            // The button description is attached to the value set so CreateInteractionUnit builds
            // a combined value-with-buttons control, cast to GUIValueSetButton.
            clValueSetFeedback.clButton = clTButtonFeedback;

            m_clFeedbackVolume = (GUIValueSetButton)CreateInteractionUnit(0,1, clValueSetFeedback,true);

            // Set initial Value
            abValue = GUI.abDoublToKnxDpt((int)GUI.clGeneralSettings.enButtonFeedbackVolume, 
                                          m_clFeedbackVolume.clValueSet.enDatapointType, m_clFeedbackVolume.clValueSet.enViewFormat);
            // The stored Volume is cast to int and encoded with the control's own datapoint type
            // and percent format, so the control starts at the saved level.
            m_clFeedbackVolume.clGUIValueView.SetValueInternal(abValue);




            // Alarm Volume.
            
            // Setup ValueSet
            ValueSet clValueSetAlarm    = new ValueSet();
            clValueSetAlarm.enParamDesc = ParamDesc.ValueSet;
            clValueSetAlarm.enDatapointType = DataPointTypeValueView.EightBitUnsignedValue;
            clValueSetAlarm.enViewFormat = ViewFormat.Percent;
            clValueSetAlarm.boVisible    = true;
            clValueSetAlarm.boTouchUpdate = false;
            clValueSetAlarm.flLowerLimit = 0.0f;
            clValueSetAlarm.flUpperLimit = 100.0f;
            clValueSetAlarm.flFactor     = 1.0f;
            clValueSetAlarm.flOffset     = 0.0f;
            clValueSetAlarm.flStepSize   = 10.0f;
            clValueSetAlarm.bDecimalPlaces = 0;
            clValueSetAlarm.wObjectReferenceExternal = ushort.MaxValue;
            clValueSetAlarm.wObjectReferenceInternal = ushort.MaxValue;            
            clValueSetAlarm.strCaption     = GUI.clGeneralSettings.strCaptionVolumeAlarmField;            
            clValueSetAlarm.strSuffix      = "%";

            // Setup ValueSet Button
            TButton clTButtonAlarm    = new TButton();
            clTButtonAlarm.enParamDesc = ParamDesc.Button;
            clTButtonAlarm.boVisible = true;
            clTButtonAlarm.enFunction    = ButtonFunction.Generic;
            clTButtonAlarm.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
            clTButtonAlarm.enViewMode    = ViewMode.Symbol;
            clTButtonAlarm.wSymbolButtonOnFileRef     = 3;
            clTButtonAlarm.wSymbolButtonOffFileRef    = 4;
            clValueSetAlarm.clButton = clTButtonAlarm;

            m_clAlarmVolume = (GUIValueSetButton)CreateInteractionUnit(1,1, clValueSetAlarm,true);

            // Initial Value
            if (Program.clAlarmHandlerProxy != null)
            {
                abValue = GUI.abDoublToKnxDpt((int)Program.clAlarmHandlerProxy.clAlarmModule.enVolume, 
                                               m_clAlarmVolume.clValueSet.enDatapointType, m_clAlarmVolume.clValueSet.enViewFormat);
                // Seeds the alarm control from the alarm module's current volume, using the same
                // encoding as the feedback control.
                m_clAlarmVolume.clGUIValueView.SetValueInternal(abValue);
            }
            else
            {
                // Without an alarm handler proxy the alarm volume cannot be changed, and
                // validation skips the alarm module update.
                m_clAlarmVolume.Enabled = false;
            }
        }
        #endregion
    }
}
