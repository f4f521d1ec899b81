/*
 * Shows a modal dialog in which the user picks either a time span or a float value, using one view
 * and one set button built over the same ValueSet, plus OK and Cancel buttons. The constructor
 * loads the button bitmaps and then builds the controls. The caller chooses the mode through one
 * of the two ShowDialog overloads, which write the data type, limits, step and start value before
 * opening the form. On OK the chosen value is copied into stCurrentSetPoint or flCurrentSetPoint
 * according to the view's data type, and the caller reads it once ShowDialog returns OK.
 */
using System;
using System.Drawing;
using GUIControls;
using System.Windows.Forms;

using System.ComponentModel;
using Configuration;

using UserExceptions;
using FileHandling;


namespace GUI 
{
    /// <summary>
    /// This class shows a setpoint dialog on the display
    /// </summary>
    public class DialogSetPoint : BaseDialog 
        {
        #region ------------------ Public Fields ------------------
        /// <summary>
        /// Written only by the OK handler in float mode; it keeps its previous value after Cancel
        /// or after an OK in time mode.
        /// </summary>
        public float flCurrentSetPoint;
        /// <summary>
        /// Written only by the OK handler in time mode.
        /// </summary>
        public DateTime stCurrentSetPoint;
        #endregion ------------------ Public Fields ------------------

        #region ------------------ Private Fields ------------------
        private Bitmap m_clBtnBmpReleased;
        private Bitmap m_clBtnBmpPushed;
        private GUIValueView m_clViewSetPoint;
        private GUIValueSetButton m_clSetSetPoint;
        private GUIGenericButton m_clBtnOK;
        private GUIGenericButton m_clBtnCancel;
        private GUIGroupLabel m_clLblTitle;
        private double m_dValue;
        private System.ComponentModel.IContainer components = null;
        #endregion ------------------ Private Fields ------------------

        #region ------------------ Public Properties ------------------
        /// <summary>
        /// Besides storing the value, the setter pushes it into the view, so it relies on the view
        /// the constructor creates.
        /// </summary>
        public double dValue
            {
            get
                {
                return m_dValue;
                }
            set
                {
                m_dValue = value;
                m_clViewSetPoint.SetValue(dValue);
                }
            }
        public string strCaption
            {
            get
                {
                return Text;
                }
            set
                {
                // Only a changed caption is written, and the title label is updated as well when
                // it exists, which keeps the title in step with the window text.
                if (Text != value)
                    {
                    Text = value;
                    if (m_clLblTitle != null)
                        {
                        m_clLblTitle.strCaption = Text;
                        };
                    };
                }
            }
        #endregion ------------------ Public Properties ------------------

        #region ------------------ Constructor ------------------
        public DialogSetPoint(string strCaption)
            {
            InitializeComponent();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // This replaces the "Progress" text set by InitializeComponent. It is written to Text
            // directly because the title label does not exist yet; GenerateInteractionUnits copies
            // Text into the label afterwards.
            Text = strCaption;
            // The bitmaps must be loaded first, because GenerateInteractionUnits hands them to the
            // OK and Cancel buttons.
            InstanceButtonBitmaps();

            GenerateInteractionUnits();
            }
        #endregion ------------------ Constructor ------------------

        #region ------------------ Initialization ------------------
        private void GenerateInteractionUnits()
            {
            // Window location and size
            Height = 364;
            // Together with the height above, this replaces the client size from
            // InitializeComponent, so CenterDialog works with the final size.
            Width = 286;
            CenterDialog();

            //Title
            m_clLblTitle = new GUIGroupLabel();
            m_clLblTitle.Width = GUI.csdwInteractionUnitWidth;
            m_clLblTitle.Height = GUI.csdwTitleHeight;
            m_clLblTitle.Location = new System.Drawing.Point(21, 15);
            m_clLblTitle.strCaption = Text;

            // Datapoints
            TButton stButton = new TButton();
            stButton.enControlPhilosophy = ButtonControlPhilosophy.TwoButton;
            stButton.enViewMode = ViewMode.Symbol;
            stButton.wSymbolButtonOffFileRef = 4;
            stButton.wSymbolButtonOnFileRef = 3;
            stButton.enFunction = ButtonFunction.Generic;
            // One ValueSet drives both the view and the set button, with one decimal place, field
            // width 2, factor 1 and offset 0; the ShowDialog overloads later add data type, limits
            // and step.
            ValueSet clValueSet = new ValueSet();
            clValueSet.enParamDesc = ParamDesc.ValueSet;
            clValueSet.boVisible = true;
            clValueSet.clButton = stButton;
            clValueSet.bDecimalPlaces = 1;
            clValueSet.bFieldWidth = 2;
            clValueSet.flFactor = 1;
            clValueSet.flOffset = 0;


            m_clViewSetPoint = new GUIValueView(clValueSet, true, 15, 43);
            m_clViewSetPoint.Tag = clValueSet;
            m_clViewSetPoint.Text = Text;
            m_clViewSetPoint.boSuppressTitle = true;

            
            m_clSetSetPoint = new GUIValueSetButton(clValueSet, m_clViewSetPoint, false, 15, 135);
            m_clSetSetPoint.Tag = stButton;
            
            m_clBtnOK = new GUIGenericButton(m_clBtnBmpReleased, m_clBtnBmpPushed,
                                             new Point(15, 214), false);
            m_clBtnOK.strCaption = GUI.clGeneralSettings.strCaptionOKButton;
            
            m_clBtnCancel = new GUIGenericButton(m_clBtnBmpReleased, m_clBtnBmpPushed,
                                                 new Point(15, 285), false);
            m_clBtnCancel.strCaption = GUI.clGeneralSettings.strCaptionCancelButton;

            // Add values to dialog
            Controls.Add(m_clLblTitle);
            Controls.Add(m_clViewSetPoint);
            Controls.Add(m_clSetSetPoint);
            Controls.Add(m_clBtnOK);
            Controls.Add(m_clBtnCancel);

            GenerateButtonBitmaps(m_clSetSetPoint, false);

            m_clBtnOK.Click += new System.EventHandler(m_clBtnOK_Click);
            m_clBtnCancel.Click += new System.EventHandler(m_clBtnCancel_Click);
            }

        void m_clBtnCancel_Click(object sender, EventArgs e)
            {
            // Setting DialogResult on a modal form closes it and makes ShowDialog return this
            // value.
            DialogResult = DialogResult.Cancel;
            }

        void m_clBtnOK_Click(object sender, EventArgs e)
            {
            // The branch follows the data type written by whichever ShowDialog overload opened the
            // dialog, so only one of the two public result fields is updated per OK.
            if (m_clViewSetPoint.enDatapointType == DataPointTypeValueView.Time)
                {
                stCurrentSetPoint = m_clViewSetPoint.stGetInternalValue();
                }
            else
                {
                flCurrentSetPoint = (float)m_clViewSetPoint.dGetValue();
                }
      
            // Set last, so the result field is filled before ShowDialog returns OK to the caller.
            DialogResult = DialogResult.OK;

            }




        #endregion ------------------ Initialization ------------------

        #region ------------------ Methods ------------------
        private void InstanceButtonBitmaps()
            {
            //Button semi active No Release
            string strBitmapPath = GUI.strSystemPath + GUI.strActiveColorPath + "\\" + "Functions" + "\\" + "OneButton" + "\\";
            m_clBtnBmpReleased = GUI.clGetBitmap(strBitmapPath + "BtnOffReleased" + GUI.strSystemBitmapsFileExtension);
            m_clBtnBmpPushed = GUI.clGetBitmap(strBitmapPath + "BtnOffPushed" + GUI.strSystemBitmapsFileExtension);
            }

        /// <summary>
        /// Time mode. The lower limit is one step, so the smallest span that can be chosen is
        /// flStepSize, and flMaxIncreaseValue is the upper limit. For example, step 15 and maximum
        /// 120 allow 15 up to 120 in steps of 15. Unlike the float overload, no flInitialValue is
        /// written; the start time goes straight into the view.
        /// </summary>
        public DialogResult ShowDialog(DateTime clCurrentElapseTime , float flMaxIncreaseValue , float flStepSize)
            {
            // set datapoint to DataPointTypeValueView.Time to allow for special speration of hour and minutes
            m_clSetSetPoint.clValueSet.enDatapointType = DataPointTypeValueView.Time;
            // The ValueSet and the view must carry the same type, since the OK handler picks its
            // result field from the view's type.
            m_clViewSetPoint.enDatapointType = DataPointTypeValueView.Time;

            m_clSetSetPoint.clValueSet.flLowerLimit = flStepSize;
            m_clSetSetPoint.clValueSet.flUpperLimit = flMaxIncreaseValue;
            m_clSetSetPoint.clValueSet.flStepSize = flStepSize;
            m_clViewSetPoint.SetValue(clCurrentElapseTime);

            return ShowDialog();
            }


        /// <summary>
        /// Float mode. The current value becomes both the ValueSet's initial value and the view's
        /// start value, bounded by flMinValue and flMaxValue, and strSuffix is stored in the
        /// ValueSet.
        /// </summary>
        public DialogResult ShowDialog(float flCurrentValue, float flMinValue, float flMaxValue, float flStepSize, string strSuffix)
            {
            // Each overload rewrites the data type on both objects, so one dialog instance can be
            // reopened in the other mode.
            m_clSetSetPoint.clValueSet.enDatapointType = DataPointTypeValueView.FourOctetFloatValue;
            m_clViewSetPoint.enDatapointType = DataPointTypeValueView.FourOctetFloatValue;

            m_clSetSetPoint.clValueSet.flInitialValue = flCurrentValue;
            m_clSetSetPoint.clValueSet.flLowerLimit = flMinValue;
            m_clSetSetPoint.clValueSet.flUpperLimit = flMaxValue;
            m_clSetSetPoint.clValueSet.flStepSize = flStepSize;
            
            m_clSetSetPoint.clValueSet.strSuffix = strSuffix;


            // The float is widened to double before conversion, so the view receives the double's
            // byte form of the start value together with the number itself.
            byte[] m_flValue = ConversionCollection.TypeConversion.abDoubleToByteArray(flCurrentValue);
            m_clViewSetPoint.SetInitialValue(flCurrentValue, m_flValue);

            return ShowDialog();
            }
        

        /// <summary>
        /// quits the standby window and shows the dialog
        /// </summary>
        /// <returns></returns>
        new public DialogResult ShowDialog()
            {
            // When there is no standby form, Quit is skipped and the dialog opens directly.
            if (Program.clFrmStandBy != null)
                {
                // BeginInvoke queues Quit on the standby form's own thread and returns at once, so
                // the modal dialog opens without waiting for the standby window to close.
                Program.clFrmStandBy.BeginInvoke(new FrmStandBy.QuitDelegate(Program.clFrmStandBy.Quit));
                }

            // Because this method hides Form.ShowDialog instead of overriding it, a call made
            // through a Form or BaseDialog reference goes straight to the base method and skips
            // the standby step.
            return base.ShowDialog();
            }


        /// <summary>
        /// Releases the designer container when one is present, then lets the base form dispose
        /// itself and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }

            base.Dispose(disposing);
            }


        #endregion ------------------ Methods ------------------

        #region Windows Form Designer generated code
        /// <summary>
        /// Sets up the picture box inherited from BaseDialog and a 638 by 455 client area, with
        /// placeholder name and text; the constructor and GenerateInteractionUnits later overwrite
        /// the text and the window size.
        /// </summary>
        private void InitializeComponent()
            {
                this.SuspendLayout();
            // 
            // this.clPictureBox
            // 
                this.clPictureBox.Size = new Size(638, 455);
            // 
            // DialogProgress
            // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                this.AutoScaleMode = AutoScaleMode.Dpi;
                this.ClientSize = new System.Drawing.Size(638, 455);
                this.Name = "DialogProgress";
                this.Text = "Progress";
                this.ResumeLayout(false);

            }
        #endregion
    }//class
}//namespace
