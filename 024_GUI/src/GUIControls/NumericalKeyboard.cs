/*
 * Builds an on-screen numeric keypad of twelve GUIGenericButton controls placed on a parent
 * BaseForm and reports each press as a character. The constructor loads the key bitmaps, then
 * creates, positions and wires the buttons and adds them to the parent form. A press raises
 * MouseDown on a button, and that button's handler passes a virtual-key code to KeyboardEvent and
 * raises KeyPressed with the matching character. enDelimiterSign sets the caption, visibility and
 * character of the bottom-middle key, and it can be changed after construction.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GUI;

namespace GUIControls
{
    /// <summary>
    /// Summary description for GUINumericalKeyboard.
    /// </summary>
    public class NumericalKeyboard
    {
        /// <summary>
        /// Selects the character of the bottom-middle key; None hides that key.
        /// </summary>
        public enum DelimiterSign
        { 
            DecimalPoint,
            Colon,
            Minus,
            None
        }

        private DelimiterSign m_enDelimiterSign = DelimiterSign.Colon;
        /// <summary>
        /// Setting a value updates the delimiter key at once through SetDelimiterOrSign.
        /// </summary>
        public DelimiterSign enDelimiterSign
        {
            get { return m_enDelimiterSign; }
            set
            {
                m_enDelimiterSign = value;
                SetDelimiterOrSign();
            }
        }

        /// <summary>
        /// Does nothing while the delimiter key is null; GenerateControls calls this right after
        /// creating the key, so the default Colon caption appears. Each visible case sets the
        /// caption and shows the key, None hides it, and the key is repainted in every case.
        /// </summary>
        private void SetDelimiterOrSign()
        {
            if (m_clBtnDelimiterSign != null)
            {
                switch (m_enDelimiterSign)
                {
                    case DelimiterSign.DecimalPoint:
                        m_clBtnDelimiterSign.strCaption = ".";
                        m_clBtnDelimiterSign.Visible = true;
                        break;
                    case DelimiterSign.Colon:
                        m_clBtnDelimiterSign.strCaption = ":";
                        m_clBtnDelimiterSign.Visible = true;
                        break;
                    case DelimiterSign.Minus:
                        m_clBtnDelimiterSign.strCaption = "-";
                        m_clBtnDelimiterSign.Visible = true;
                        break;
                    case DelimiterSign.None:
                        m_clBtnDelimiterSign.Visible = false;
                        break;
                    default:
                        // Reachable only with a value outside the four named members, such as a
                        // cast integer.
                        throw new GUIException("Invalid delimiter: " +
                                        enDelimiterSign.ToString() +
                                        "in NumericalKeyboard.SetDelimiter !");
                }
                m_clBtnDelimiterSign.Invalidate();
            }
        }

        [DllImport("coredll.dll")]
        private extern static void keybd_event(
                                      byte bVirtualKeyCode,
                                      byte bScanCode,
                                      uint dwFlags,
                                      uint dwExtraInfo);

        /// <summary>
        /// Handlers receive the single character of the pressed key.
        /// </summary>
        public delegate void KeyEventDelegate(char chKey);

        public event KeyEventDelegate KeyPressed;

        private void KeyboardEvent(byte bVirtualKeyCode, bool boReleased)
        {
        }
        /// <summary>
        /// Raises KeyPressed only when it has a subscriber; with none, a key press has no effect
        /// beyond the button's own behaviour.
        /// </summary>
        private void KeyEvent(char chKey)
        {
            if (KeyPressed != null)
            {
                KeyPressed(chKey);
            }
        }

        /// <summary>
        /// Top-left corner of the keypad in the parent's client coordinates; every button position
        /// is derived from it.
        /// </summary>
        System.Drawing.Point m_clLocation;
        /// <summary>
        /// The keypad is not a control itself: its buttons are added straight to this form's
        /// Controls.
        /// </summary>
        private BaseForm m_clParent;

        private Bitmap m_clBmpBtnBackPushed = null;
        private Bitmap m_clBmpBtnBackReleased = null;

        private Bitmap m_clBmpBtnNumPushed = null;
        private Bitmap m_clBmpBtnNumReleased = null;

        private Bitmap m_clBmpBtnReturnPushed = null;
        private Bitmap m_clBmpBtnReturnReleased = null;

        private GUIGenericButton m_clBtnOne = null;
        private GUIGenericButton m_clBtnTwo = null;
        private GUIGenericButton m_clBtnThree = null;
        private GUIGenericButton m_clBtnFour = null;
        private GUIGenericButton m_clBtnFive = null;
        private GUIGenericButton m_clBtnSix = null;
        private GUIGenericButton m_clBtnSeven = null;
        private GUIGenericButton m_clBtnEight = null;
        private GUIGenericButton m_clBtnNine = null;
        private GUIGenericButton m_clBtnZero = null;
        private GUIGenericButton m_clBtnBack = null;
        private GUIGenericButton m_clBtnDelimiterSign = null;

        // Virtual Key values

        private const byte m_cbVkShift = 0x10;
        /// <summary>
        /// The digit codes equal the ASCII codes of '0' to '9', as Windows virtual-key codes do.
        /// 0xBA is the semicolon/colon key, and 0x6D and 0x6E are the keypad minus and decimal
        /// keys.
        /// </summary>
        private const byte m_cbVk0 = 0x30;
        private const byte m_cbVk1 = 0x31;
        private const byte m_cbVk2 = 0x32;
        private const byte m_cbVk3 = 0x33;
        private const byte m_cbVk4 = 0x34;
        private const byte m_cbVk5 = 0x35;
        private const byte m_cbVk6 = 0x36;
        private const byte m_cbVk7 = 0x37;
        private const byte m_cbVk8 = 0x38;
        private const byte m_cbVk9 = 0x39;
        private const byte m_cbVkSemiColon = 0xBA;
        private const byte m_cbVkBack = 0x08;
        private const byte m_cbVkReturn = 0x0D;
        private const byte m_cbVkMinus = 0x6D;
        private const byte m_cbVkDecimal = 0x6E;

        /// <summary>
        /// Order matters here: bitmaps must be loaded before GenerateControls, because the
        /// GUIGenericButton constructor throws GUIException when its released or pushed bitmap is
        /// null.
        /// </summary>
        public NumericalKeyboard(BaseForm clParent, System.Drawing.Point clLocation)
        {
            m_clLocation = clLocation;
            m_clParent = clParent;

            InstanceButtonBitmaps();
            GenerateControls();

        }

        
        private void InstanceButtonBitmaps()
        {
            // Every bitmap comes from the TimeSwitch folder under the system path and active
            // colour path, and each file name ends in the system bitmap extension.
            string strPath = GUI.GUI.strSystemPath + GUI.GUI.strActiveColorPath + "\\PredefinedFunctions\\TimeSwitch\\";
            m_clBmpBtnBackPushed = GUI.GUI.clGetBitmap(strPath + "BtnBackPushed" + GUI.GUI.strSystemBitmapsFileExtension);
            m_clBmpBtnBackReleased = GUI.GUI.clGetBitmap(strPath + "BtnBackReleased" + GUI.GUI.strSystemBitmapsFileExtension);
            m_clBmpBtnNumPushed = GUI.GUI.clGetBitmap(strPath + "BtnNumPushed" + GUI.GUI.strSystemBitmapsFileExtension);
            m_clBmpBtnNumReleased = GUI.GUI.clGetBitmap(strPath + "BtnNumReleased" + GUI.GUI.strSystemBitmapsFileExtension);
            m_clBmpBtnReturnPushed = GUI.GUI.clGetBitmap(strPath + "BtnReturnPushed" + GUI.GUI.strSystemBitmapsFileExtension);
            m_clBmpBtnReturnReleased = GUI.GUI.clGetBitmap(strPath + "BtnReturnReleased" + GUI.GUI.strSystemBitmapsFileExtension);

        }

        /// <summary>
        /// Lays out a grid of four rows and three columns, with columns 74 px apart and rows 64 px
        /// apart. From top to bottom the rows are 7 8 9, 4 5 6, 1 2 3, and then 0, delimiter and
        /// back. With a location of (10, 20), key 6 lands at (158, 84) and the back key at (158,
        /// 212).
        /// </summary>
        private void GenerateControls()
        {
            Point clPoint = new Point();

            clPoint.X = m_clLocation.X;
            clPoint.Y = m_clLocation.Y;
            // boSnapIn is false, so each key springs back on release instead of staying selected.
            m_clBtnSeven = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            m_clBtnSeven.strCaption = "7";
                   
            clPoint.X += 74;
            m_clBtnEight = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            m_clBtnEight.strCaption = "8";

            clPoint.X += 74;
            m_clBtnNine = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            m_clBtnNine.strCaption = "9";

            
            // Subtracting 148, two column steps, returns to the first column before moving down
            // one row.
            clPoint.X -= 148;
            clPoint.Y += 64;
            m_clBtnFour = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            m_clBtnFour.strCaption = "4";
            
            clPoint.X += 74;
            m_clBtnFive = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            m_clBtnFive.strCaption = "5";
            
            clPoint.X += 74;
            m_clBtnSix = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            m_clBtnSix.strCaption = "6";

            
            clPoint.X -= 148;
            clPoint.Y += 64;
            m_clBtnOne = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            m_clBtnOne.strCaption = "1";

            clPoint.X += 74;
            m_clBtnTwo = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            m_clBtnTwo.strCaption = "2";
            
            clPoint.X += 74;
            m_clBtnThree = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            m_clBtnThree.strCaption = "3";

            
            clPoint.X -= 148;
            clPoint.Y += 64;
            m_clBtnZero = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            m_clBtnZero.strCaption = "0";

            clPoint.X += 74;
            m_clBtnDelimiterSign = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, clPoint, false);
            // The delimiter key gets no caption here; SetDelimiterOrSign supplies it from the
            // current enDelimiterSign.
            SetDelimiterOrSign();

            clPoint.X += 74;
            m_clBtnBack = new GUIGenericButton(m_clBmpBtnBackReleased, m_clBmpBtnBackPushed, clPoint, false);

            // The handlers hook MouseDown, which GUIGenericButton raises from its OnMouseDown, so
            // a character is sent once on press rather than on release.
            m_clBtnOne.MouseDown += new MouseEventHandler(m_clBtnOne_MouseDown);
            m_clBtnTwo.MouseDown += new MouseEventHandler(m_clBtnTwo_MouseDown);
            m_clBtnThree.MouseDown += new MouseEventHandler(m_clBtnThree_MouseDown);

            m_clBtnFour.MouseDown += new MouseEventHandler(m_clBtnFour_MouseDown);
            m_clBtnFive.MouseDown += new MouseEventHandler(m_clBtnFive_MouseDown);
            m_clBtnSix.MouseDown += new MouseEventHandler(m_clBtnSix_MouseDown);

            m_clBtnSeven.MouseDown += new MouseEventHandler(m_clBtnSeven_MouseDown);
            m_clBtnEight.MouseDown += new MouseEventHandler(m_clBtnEight_MouseDown);
            m_clBtnNine.MouseDown += new MouseEventHandler(m_clBtnNine_MouseDown);

            m_clBtnZero.MouseDown += new MouseEventHandler(m_clBtnZero_MouseDown);
            m_clBtnBack.MouseDown += new MouseEventHandler(m_clBtnBack_MouseDown);
            
            m_clBtnDelimiterSign.MouseDown+=new MouseEventHandler(m_clBtnDelimiterSign_MouseDown);

            // Add the button on BaseForm
            m_clParent.Controls.Add(m_clBtnOne);
            m_clParent.Controls.Add(m_clBtnTwo);
            m_clParent.Controls.Add(m_clBtnThree);

            m_clParent.Controls.Add(m_clBtnFour);
            m_clParent.Controls.Add(m_clBtnFive);
            m_clParent.Controls.Add(m_clBtnSix);

            m_clParent.Controls.Add(m_clBtnSeven);
            m_clParent.Controls.Add(m_clBtnEight);
            m_clParent.Controls.Add(m_clBtnNine);

            m_clParent.Controls.Add(m_clBtnBack);
            m_clParent.Controls.Add(m_clBtnZero);

            // The delimiter key is added even when hidden, so later changes to enDelimiterSign
            // only toggle its Visible flag.
            m_clParent.Controls.Add(m_clBtnDelimiterSign);
        }

        /// <summary>
        /// Sends the character of the current delimiter. For Colon, the semicolon key is wrapped in
        /// a Shift press and release, the combination that types a colon on a US layout. None falls
        /// to the default and throws, though with None the key is hidden by SetDelimiterOrSign.
        /// </summary>
        private void m_clBtnDelimiterSign_MouseDown(object sender, MouseEventArgs e)
        {
            switch (m_enDelimiterSign)
            {
                case DelimiterSign.DecimalPoint:
                    KeyboardEvent(m_cbVkDecimal, false);
                    KeyEvent('.');
                    break;
                case DelimiterSign.Colon:
                    KeyboardEvent(m_cbVkShift, false);
                    KeyboardEvent(m_cbVkSemiColon, false);
                    KeyboardEvent(m_cbVkShift, true);

                    KeyEvent(':');
                    break;
                case DelimiterSign.Minus:
                    KeyboardEvent(m_cbVkMinus, false);
                    KeyEvent('-');
                    break;
                default:
                    throw new GUIException("Invalid delimiter: " +
                                    enDelimiterSign.ToString() +
                                    "in NumericalKeyboard.m_clBtnDelimiter_MouseDown !");
            }
        }

        /// <summary>
        /// Each digit handler passes the matching virtual-key code and raises KeyPressed with the
        /// digit character; the digit handlers below follow the same pattern.
        /// </summary>
        private void m_clBtnNine_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVk9, false);
            KeyEvent('9');

        }

        private void m_clBtnEight_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVk8, false);
            KeyEvent('8');
        }

        private void m_clBtnSeven_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVk7, false);
            KeyEvent('7');
        }

        private void m_clBtnSix_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVk6, false);
            KeyEvent('6');
        }

        private void m_clBtnFive_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVk5, false);
            KeyEvent('5');
        }

        private void m_clBtnFour_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVk4, false);
            KeyEvent('4');
        }

        private void m_clBtnThree_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVk3, false);
            KeyEvent('3');
        }

        private void m_clBtnTwo_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVk2, false);
            KeyEvent('2');
        }

        private void m_clBtnOne_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVk1, false);
            KeyEvent('1');
        }

        private void m_clBtnZero_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVk0, false);
            KeyEvent('0');
        }

        /// <summary>
        /// The backspace virtual-key code 0x08 equals the ASCII backspace control character, so
        /// KeyPressed receives '\b', a control character rather than a digit.
        /// </summary>
        private void m_clBtnBack_MouseDown(object sender, MouseEventArgs e)
        {
            KeyboardEvent(m_cbVkBack, false);
            KeyEvent((char)m_cbVkBack);
        }


    }
}
