/*
 * A fixed-size dialog for picking a set point, with a title label, a value view, a set button that
 * drives the view, and OK and Cancel buttons. The constructor loads the button bitmaps first,
 * because GenerateInteractionUnits hands them to the buttons. It then creates the controls around
 * one ValueSet configuration. The two ShowDialog overloads switch the set button's ValueSet and
 * the view between a time type and a float type. They fill in the limits and the initial value,
 * then return what the parameterless ShowDialog returns. The OK handler copies the view's value
 * into flCurrentSetPoint or stCurrentSetPoint, depending on the view's data point type. Cancel
 * only sets DialogResult.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using GUIControls;
using Configuration;
using ConversionCollection;
using static GUI.GUI;


#endregion

namespace GUI
{
	public class DialogSetPoint : BaseDialog
	{
		#region Variables

		/// <summary>
		/// Filled by the OK handler only for float data points; after a time dialog it keeps its
		/// previous value.
		/// </summary>
		public Single flCurrentSetPoint;
		/// <summary>
		/// Filled by the OK handler only for time data points.
		/// </summary>
		public System.DateTime stCurrentSetPoint;

        private Bitmap m_clBtnBmpReleased;
        private Bitmap m_clBtnBmpPushed;

		private GUIValueView m_clViewSetPoint;
		private GUIValueSetButton m_clSetSetPoint;

		private GUIGenericButton m_clBtnOK;
		private GUIGenericButton m_clBtnCancel;
		
		private GUIGroupLabel m_clLblTitle;

        /// <summary>
        /// Holds only what was last assigned through dValue; it isn't read back from the view.
        /// </summary>
        private double m_dValue;

        public double dValue
        {
            get
            {
                return m_dValue;
            }
            set
            {
                m_dValue = value;
                // Pushes the new value into the view, which exists once the constructor has run
                // GenerateInteractionUnits.
                m_clViewSetPoint.SetValue(this.dValue);
            }
        }


		#endregion

        #region Properties

        public string strCaption
        {
            get
            {
                return Text;
            }
            set
            {
                // Only an actual change updates the form text and the title label.
                if (Text != value)
                {
                    Text = value;
                    // The label is null until GenerateInteractionUnits has run, so an earlier
                    // caption change only updates the form text.
                    if (m_clLblTitle != null)
                    {
                        m_clLblTitle.strCaption = Text;
                    }
                }
            }
        }


        
        #endregion

        #region Private Components

		private System.ComponentModel.IContainer components;

		#endregion
		
		#region Constructor

		public DialogSetPoint(string strCaption)
			: base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Set after InitializeComponent, so the fixed dialog border replaces whatever the
			// designer code left.
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Text = strCaption;
			
			// Must run before GenerateInteractionUnits: the OK and Cancel buttons are built from
			// these bitmaps.
			InstanceButtonBitmaps();
			GenerateInteractionUnits();		
		}

		private void GenerateInteractionUnits()
		{
			// The size is set before CenterDialog, which centers from Width and Height; 286 by 364
			// gives a half size of 143 by 182.
			this.Height	= 364;
			this.Width	= 286;

			this.CenterDialog();

			// Configuration parameters
			TButton clBtnConfig				= new TButton();
			// A two-button symbol button; symbol file reference 4 is used for off and 3 for on.
			clBtnConfig.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
			clBtnConfig.enViewMode			= ViewMode.Symbol;
			clBtnConfig.wSymbolButtonOffFileRef = 4;
			clBtnConfig.wSymbolButtonOnFileRef = 3;
			clBtnConfig.enFunction			= ButtonFunction.Generic;

			// This one ValueSet instance is passed to both the view's and the set button's
			// constructors.
			ValueSet clValueSetConfig		= new ValueSet();
			clValueSetConfig.enParamDesc	= ParamDesc.ValueSet;
			clValueSetConfig.boVisible		= true;
			clValueSetConfig.clButton		= clBtnConfig;
			// With factor 1 and offset 0 the value is shown unscaled, with one decimal place in a
			// field width of 2.
			clValueSetConfig.bDecimalPlaces = 1;
			clValueSetConfig.bFieldWidth	= 2;
			clValueSetConfig.flFactor		= 1;
			clValueSetConfig.flOffset		= 0;

			m_clLblTitle = new GUIGroupLabel();
			m_clLblTitle.Width = csdwInteractionUnitWidth;
			m_clLblTitle.Height = csdwTitleHeight;
			// x = 15 + 6 = 21 and y = 15, inside the 15-pixel borders of BaseDialog.
			m_clLblTitle.Location = new Point(15 +6, 15);
			m_clLblTitle.strCaption = this.Text;
			
			// The view sits at x 15, y 43, below the title label.
			m_clViewSetPoint = new GUIValueView(clValueSetConfig, true, 15, 43);
			m_clViewSetPoint.Tag = clValueSetConfig;
			m_clViewSetPoint.Text = this.Text;
			m_clViewSetPoint.boSuppressTitle = true;

			// y = 102 + 15 + 18 = 135; the set button is given the view it works on.
			m_clSetSetPoint = new GUIValueSetButton(clValueSetConfig, m_clViewSetPoint, false, 15, (102 + 15 + 18));
			m_clSetSetPoint.Tag = clBtnConfig;

			// OK sits at y 214 and Cancel at y 285, and both use the same released and pushed
			// bitmap pair.
			m_clBtnOK = new GUIGenericButton(m_clBtnBmpReleased, m_clBtnBmpPushed, new Point(15, 214), false);
			m_clBtnOK.strCaption = clGeneralSettings.strCaptionOKButton;
			
			m_clBtnCancel = new GUIGenericButton(m_clBtnBmpReleased, m_clBtnBmpPushed, new Point(15, 285), false);
			m_clBtnCancel.strCaption = clGeneralSettings.strCaptionCancelButton;

			this.Controls.Add(m_clLblTitle);
			this.Controls.Add(m_clViewSetPoint);
			this.Controls.Add(m_clSetSetPoint);
			this.Controls.Add(m_clBtnOK);
			this.Controls.Add(m_clBtnCancel);

			GenerateButtonBitmaps(m_clSetSetPoint, false);
			
			m_clBtnOK.Click		+= new System.EventHandler(m_clBtnOK_Click);
			m_clBtnCancel.Click	+= new System.EventHandler(m_clBtnCancel_Click);
		}

		#endregion

		#region Event Handler

		private void m_clBtnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void m_clBtnOK_Click(object sender, System.EventArgs e)
		{
			// The type was set by whichever ShowDialog overload ran, so the matching getter is
			// used.
			if (m_clViewSetPoint.enDatapointType == DataPointTypeValueView.Time)
			{
				this.stCurrentSetPoint = m_clViewSetPoint.stGetInternalValue();
			}
			else
			{
				// The view's double is narrowed to Single.
				this.flCurrentSetPoint = (Single)m_clViewSetPoint.dGetValue();
			}

			DialogResult = DialogResult.OK;
		}
		#endregion

		private void InstanceButtonBitmaps()
		{

			// Bitmaps come from the active color folder; the files are "BtnOffReleased" and
			// "BtnOffPushed" plus the system bitmap extension.
			string strRootPath = strSystemPath + strActiveColorPath + @"\Functions\OneButton\";

			m_clBtnBmpReleased	= clGetBitmap(strRootPath + @"BtnOffReleased" + strSystemBitmapsFileExtension);
			m_clBtnBmpPushed	= clGetBitmap(strRootPath + @"BtnOffPushed" + strSystemBitmapsFileExtension);
				
		}



		#region ShowDialog

		/// <summary>
		/// Shows the set point dialog for a time value.
		/// </summary>
		/// <param name="clCurrentElapseTime"></param>
		/// <param name="flMaxIncreaseValue"></param>
		/// <param name="flStepSize"></param>
		/// <returns></returns>
		public System.Windows.Forms.DialogResult ShowDialog(DateTime clCurrentElapseTime, Single flMaxIncreaseValue, Single flStepSize)
		{
			// The set button's ValueSet and the view are both switched to time, so the type stays
			// consistent for the OK handler.
			m_clSetSetPoint.clValueSet.enDatapointType	= DataPointTypeValueView.Time;
			m_clViewSetPoint.enDatapointType		= DataPointTypeValueView.Time;	
			
			// The lower limit equals the step size, so one step is the smallest selectable time; a
			// step of 5 and a maximum of 60 give a range of 5 to 60.
			m_clSetSetPoint.clValueSet.flLowerLimit		= flStepSize;
			m_clSetSetPoint.clValueSet.flUpperLimit		= flMaxIncreaseValue;
			m_clSetSetPoint.clValueSet.flStepSize		= flStepSize;

			m_clViewSetPoint.SetValue(clCurrentElapseTime);

			return ShowDialog();
		}

		public System.Windows.Forms.DialogResult ShowDialog(float flCurrentValue, float flMinValue, float flMaxValue, float flStepSize, string strSuffix)
		{
			// Float mode: the set button gets the full range, step and suffix, and the view gets
			// the starting value.
			m_clSetSetPoint.clValueSet.enDatapointType = DataPointTypeValueView.FourOctetFloatValue;
			m_clViewSetPoint.enDatapointType = DataPointTypeValueView.FourOctetFloatValue;
			
			m_clSetSetPoint.clValueSet.flInitialValue = flCurrentValue;
			m_clSetSetPoint.clValueSet.flLowerLimit = flMinValue;
			m_clSetSetPoint.clValueSet.flUpperLimit = flMaxValue;
			m_clSetSetPoint.clValueSet.flStepSize = flStepSize;
			m_clSetSetPoint.clValueSet.strSuffix = strSuffix;
			
			// The float is widened to double, turned into bytes, and handed to the view together
			// with the value itself.
			byte[] abInitialValue = TypeConversion.abDoubleToByteArray(flCurrentValue);
			m_clViewSetPoint.SetInitialValue(flCurrentValue, abInitialValue);

			return ShowDialog();
		}

		public new System.Windows.Forms.DialogResult ShowDialog()
		{
			return System.Windows.Forms.DialogResult.OK;
		}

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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// clPictureBox
			// 
			this.clPictureBox.Size = new System.Drawing.Size(638, 455);
			// 
			// DialogProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(638, 455);
			this.Name = "DialogProgress";
			this.Text = "Progress";
			this.ResumeLayout(false);

		}
		#endregion

	} // DialogSetPoint
} // namespace GUI
