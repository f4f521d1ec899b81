/*
 * Builds an on-screen numeric keypad of twelve buttons on a parent form. Each button press
 * produces two outputs: a synthesized key stroke injected through the Windows CE keybd_event call,
 * and a KeyPressed event carrying the matching character. The constructor loads the button
 * bitmaps, then lays out a three-column grid of digits, with a configurable delimiter key and a
 * Back key beside 0. It wires each button's MouseDown to its own handler and adds the buttons to
 * the parent's Controls. The delimiter key's caption and visibility follow enDelimiterSign, which
 * re-applies them every time it is set.
 */
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using System.Windows.Forms;
using GUI;

namespace GUIControls {
        /// <summary>
        /// This class is the class for the Numerical Keyboard provided in TimeSwitch page.
        /// </summary>
        public class NumericalKeyboard{

                /// <summary>
                /// This enumeration defines constants affecting the appearance of the
                /// delimiter symbol of the Numerical Keyboard decimal point, colon, minus
                /// or no delimiter.
                /// </summary>
                public enum DelimiterSign {

                        /// <summary>
                        /// The decimal point will be a delimiter sign.
                        /// </summary>
                        DecimalPoint,

                        /// <summary>
                        /// The colon will be a delimiter sign.
                        /// </summary>
                        Colon,

                        /// <summary>
                        /// The minus will be a delimiter sign.
                        /// </summary>
                        Minus,

                        /// <summary>
                        /// No delimiter signs will be shown.
                        /// </summary>
                        None
                }

                #region Imported Methods

                /// <summary>
                /// Imports keybd_event from coredll.dll, the Windows CE core library. It places a
                /// synthesized key stroke into the system input stream, so the control that has
                /// focus receives it as if it were typed. KeyboardEvent always passes 0 for the
                /// scan code and the extra info.
                /// </summary>
                [DllImport("coredll.dll", EntryPoint="keybd_event")]
                private static extern void keybd_event(byte bVirtualKeyCode, byte bScanCode, uint dwFlags, uint dwExtraInfo);
                #endregion

                /// <summary>
                /// This delegate defines the KeyPressed event.
                /// </summary>
                /// <param name="chKey">This parameter defines the character of the key pressed.</param>
                public delegate void KeyEventDelegate(char chKey);

                /// <summary>
                /// This event occurs when key is pressed.
                /// </summary>
                public event KeyEventDelegate KeyPressed;

                /// <summary>
                /// Windows virtual-key codes sent through KeyboardEvent. Shift is 0x10, and the
                /// digit keys 0x30 to 0x39 equal the ASCII codes of '0' to '9', so m_cbVk7 is 0x37,
                /// the code of '7'.
                /// </summary>
                private byte m_cbVkShift = 0x10;
                private byte m_cbVk0 = 0x30;
                private byte m_cbVk1 = 0x31;
                private byte m_cbVk2 = 0x32;
                private byte m_cbVk3 = 0x33;
                private byte m_cbVk4 = 0x34;
                private byte m_cbVk5 = 0x35;
                private byte m_cbVk6 = 0x36;
                private byte m_cbVk7 = 0x37;
                private byte m_cbVk8 = 0x38;
                private byte m_cbVk9 = 0x39;
                /// <summary>
                /// Virtual key of the semicolon/colon key on a US layout. Pressed with Shift it
                /// yields ':', which is how the Colon case in m_clBtnDelimiterSign_MouseDown
                /// produces a colon.
                /// </summary>
                private byte m_cbVkSemiColon = 0xBA;
                /// <summary>
                /// Backspace, sent by the Back key together with the '\b' character.
                /// </summary>
                private byte m_cbVkBack = 0x08;
                private byte m_cbVkReturn = 0x0D;

                /// <summary>
                /// Virtual keys of the numeric keypad's minus and decimal point, used by the Minus
                /// and DecimalPoint delimiter cases.
                /// </summary>
                private byte m_cbVkMinus = (byte)0x6D;
                private byte m_cbVkDecimal = (byte)0x6E;

                /// <summary>
                /// Sends one key transition. With boReleased false it is a key down; with true it
                /// sets 0x0002, the keybd_event key-up flag. The digit handlers send only the down
                /// transition, while the Colon case wraps the semicolon key in a Shift down and a
                /// Shift up.
                /// </summary>
                private void KeyboardEvent(byte bVirtualKeyCode, bool boReleased) {
                        uint dwFlags = 0; 

                        if(boReleased) {
                                dwFlags |= 0x0002;
                        }

                        keybd_event(bVirtualKeyCode, 0, dwFlags, 0);
                }

                /// <summary>
                /// Top-left corner of the 7 key, from which GenerateControls places the whole grid.
                /// m_clParent is the form whose Controls collection receives every button.
                /// </summary>
                private System.Drawing.Point m_clLocation;
                private BaseForm m_clParent;

                /// <summary>
                /// Pushed and released image pairs, loaded by InstanceButtonBitmaps. The digit and
                /// Back pairs are handed to the button constructors in GenerateControls, so they
                /// must be loaded first.
                /// </summary>
                private Bitmap m_clBmpBtnBackPushed;
                private Bitmap m_clBmpBtnBackReleased;
                private Bitmap m_clBmpBtnNumPushed;
                private Bitmap m_clBmpBtnNumReleased;
                private Bitmap m_clBmpBtnReturnPushed;
                private Bitmap m_clBmpBtnReturnReleased;

                private GUIGenericButton m_clBtnOne;
                private GUIGenericButton m_clBtnTwo;
                private GUIGenericButton m_clBtnThree;
                private GUIGenericButton m_clBtnFour;
                private GUIGenericButton m_clBtnFive;
                private GUIGenericButton m_clBtnSix;
                private GUIGenericButton m_clBtnSeven;
                private GUIGenericButton m_clBtnEight;
                private GUIGenericButton m_clBtnNine;
                private GUIGenericButton m_clBtnZero;
                private GUIGenericButton m_clBtnBack;
                /// <summary>
                /// Uses the digit bitmaps; its caption and visibility are changed only through
                /// SetDelimiterOrSign.
                /// </summary>
                private GUIGenericButton m_clBtnDelimiterSign;

                /// <summary>
                /// Defaults to Colon, so a keyboard built without setting enDelimiterSign shows a
                /// ':' key.
                /// </summary>
                private DelimiterSign m_enDelimiterSign = DelimiterSign.Colon;

                /// <summary>
                /// This property gets or sets the appearance of the
                /// delimiter of the numerical keyboard.
                /// </summary>
                public DelimiterSign enDelimiterSign {
                        get {
                                return(m_enDelimiterSign);
                        }
                        // The field is stored before SetDelimiterOrSign runs because that method
                        // reads it to choose the caption; setting None hides the key.
                        set {
                                m_enDelimiterSign = value;
                                SetDelimiterOrSign();
                        }
                }

                /// <summary>
                /// This constructor creates an instance of the class NumericalKeyboard.
                /// The NumericalKeyboard provides the user with digits keyboard and the
                /// Back key.
                /// </summary>
                /// <param name="clParent">This parameter defines the parent form containing
                /// the instance of the NumericalKeyboard.</param>
                /// <param name="clLocation">This parameter defines the location of the
                /// NumericalKeyboard on the parent form.</param>
                public NumericalKeyboard(BaseForm clParent, System.Drawing.Point clLocation) {
                        // The bitmaps must be loaded before GenerateControls, which passes them to
                        // each GUIGenericButton it creates.
                        m_clLocation = clLocation;
                        m_clParent = clParent;
                        InstanceButtonBitmaps();
                        GenerateControls();
                }

                /// <summary>
                /// Maps the delimiter choice to the key: '.', ':' or '-' as the caption with the
                /// key shown, or the key hidden for None. Any value outside the four members, such
                /// as one cast from an integer, throws GUIException. Invalidate runs after each
                /// change so the button repaints with its new caption or visibility.
                /// </summary>
                private void SetDelimiterOrSign() {
                        
                        // The key is null until GenerateControls creates it, so a call before that
                        // point changes nothing.
                        if (m_clBtnDelimiterSign != null) {
                                switch (m_enDelimiterSign) {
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
                                        throw new GUIException("Invalid delimiter: " + enDelimiterSign.ToString() + "in NumericalKeyboard.SetDelimiter !");
                                }
                                m_clBtnDelimiterSign.Invalidate();
                        }
                }

                private void InstanceButtonBitmaps() {

                        // The folder joins the system path, the active color scheme folder and the
                        // TimeSwitch subfolder. A different active color path therefore loads a
                        // different set of images with the same file names.
                        string m_strBitmapPath = GUI.GUI.strSystemPath + GUI.GUI.strActiveColorPath + @"\PredefinedFunctions\TimeSwitch\";

                        m_clBmpBtnBackPushed = GUI.GUI.clGetBitmap(m_strBitmapPath + @"BtnBackPushed" + GUI.GUI.strSystemBitmapsFileExtension);
                        m_clBmpBtnBackReleased = GUI.GUI.clGetBitmap(m_strBitmapPath + @"BtnBackReleased" + GUI.GUI.strSystemBitmapsFileExtension);
                        m_clBmpBtnNumPushed = GUI.GUI.clGetBitmap(m_strBitmapPath + @"BtnNumPushed" + GUI.GUI.strSystemBitmapsFileExtension);
                        m_clBmpBtnNumReleased = GUI.GUI.clGetBitmap(m_strBitmapPath + @"BtnNumReleased" + GUI.GUI.strSystemBitmapsFileExtension);
                        m_clBmpBtnReturnPushed = GUI.GUI.clGetBitmap(m_strBitmapPath + @"BtnReturnPushed" + GUI.GUI.strSystemBitmapsFileExtension);
                        m_clBmpBtnReturnReleased = GUI.GUI.clGetBitmap(m_strBitmapPath + @"BtnReturnReleased" + GUI.GUI.strSystemBitmapsFileExtension);
                }


                /// <summary>
                /// Lays out the keys from m_clLocation in phone-pad order, with 7 8 9 on top, on a
                /// 74 px column pitch and a 64 px row pitch. Example with location (10, 20): 7, 8
                /// and 9 sit at X 10, 84 and 158 with Y 20. Then 4 5 6 sit at Y 84 and 1 2 3 at Y
                /// 148. Finally 0, the delimiter and Back sit at X 10, 84 and 158 with Y 212.
                /// </summary>
                private void GenerateControls() {

                        System.Drawing.Point m_clLocationOfKey = new System.Drawing.Point();

                        m_clLocationOfKey.X = m_clLocation.X;
                        m_clLocationOfKey.Y = m_clLocation.Y;

                        // The first two arguments are the released and the pushed image; every key
                        // here passes false as the last argument.
                        m_clBtnSeven = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        m_clBtnSeven.strCaption = "7";

                        m_clLocationOfKey.X += 74;

                        m_clBtnEight = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        m_clBtnEight.strCaption = "8";

                        m_clLocationOfKey.X += 74;  

                        m_clBtnNine = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        m_clBtnNine.strCaption = "9";

                        // Subtracting 148, two column steps, returns X to the first column before
                        // moving down one row.
                        m_clLocationOfKey.X -= 148;
                        m_clLocationOfKey.Y += 64;

                        m_clBtnFour = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        m_clBtnFour.strCaption= "4";

                        m_clLocationOfKey.X += 74;

                        m_clBtnFive = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        m_clBtnFive.strCaption= "5";

                        m_clLocationOfKey.X += 74;  

                        m_clBtnSix = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        m_clBtnSix.strCaption = "6";

                        m_clLocationOfKey.X -= 148;
                        m_clLocationOfKey.Y += 64;

                        m_clBtnOne = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        m_clBtnOne.strCaption = "1";

                        m_clLocationOfKey.X += 74;

                        m_clBtnTwo = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        m_clBtnTwo.strCaption = "2";

                        m_clLocationOfKey.X += 74;

                        m_clBtnThree = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        m_clBtnThree.strCaption = "3";

                        m_clLocationOfKey.X -= 148;
                        m_clLocationOfKey.Y += 64;

                        m_clBtnZero = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        m_clBtnZero.strCaption= "0";

                        m_clLocationOfKey.X += 74;

                        m_clBtnDelimiterSign = new GUIGenericButton(m_clBmpBtnNumReleased, m_clBmpBtnNumPushed, m_clLocationOfKey, false);
                        // Applies the current enDelimiterSign (Colon unless it was changed) to the
                        // key that was just created.
                        SetDelimiterOrSign();

                        
                        m_clLocationOfKey.X += 74;

                        m_clBtnBack = new GUIGenericButton(m_clBmpBtnBackReleased, m_clBmpBtnBackPushed, m_clLocationOfKey, false);
                        

                        // Each button's MouseDown goes to its own handler, so a key acts as soon
                        // as it is pressed rather than on release.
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
                        m_clBtnDelimiterSign.MouseDown += new MouseEventHandler(m_clBtnDelimiterSign_MouseDown);

                        // The buttons become children of the parent form; the keyboard itself is
                        // not a control and only keeps references to them.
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
                        m_clParent.Controls.Add(m_clBtnDelimiterSign);
                }

                /// <summary>
                /// Raises KeyPressed only when there is a subscriber; with none, the character goes
                /// nowhere and only the injected key stroke remains.
                /// </summary>
                private void KeyEvent(char chKey){
                        if(KeyPressed != null) {
                                KeyPressed(chKey);
                        }
                }

                /// <summary>
                /// Sends the key stroke for the current delimiter and then raises its character.
                /// For Colon there is no single colon key, so it holds Shift, presses the semicolon
                /// key and releases Shift. None has no case here and reaches the default, which
                /// throws; SetDelimiterOrSign hides the key when the delimiter is None.
                /// </summary>
                private void m_clBtnDelimiterSign_MouseDown(object sender, MouseEventArgs e) {
                        switch (m_enDelimiterSign) {
                                case DelimiterSign.DecimalPoint:
                                        KeyboardEvent(this.m_cbVkDecimal, false);
                                        KeyEvent('.');
                                        break;

                                case DelimiterSign.Colon:
                                        KeyboardEvent(this.m_cbVkShift, false);
                                        KeyboardEvent(this.m_cbVkSemiColon, false);
                                        KeyboardEvent(this.m_cbVkShift, true);
                                        KeyEvent(':');
                                        break;

                                case DelimiterSign.Minus:
                                        KeyboardEvent(this.m_cbVkMinus, false);
                                        KeyEvent('-');
                                        break;

                        default:
                                throw new GUIException("Invalid delimiter: " + enDelimiterSign.ToString() + "in NumericalKeyboard.m_clBtnDelimiter_MouseDown !");
                        }
                }

                /// <summary>
                /// Each digit handler injects the digit's virtual key as a key down and then raises
                /// KeyPressed with the same digit; for example, the 9 key sends 0x39 and then '9'.
                /// </summary>
                private void m_clBtnNine_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVk9, false);
                        KeyEvent('9');
                }

                private void m_clBtnEight_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVk8, false);
                        KeyEvent('8');
                }

                private void m_clBtnSeven_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVk7, false);
                        KeyEvent('7');
                }

                private void m_clBtnSix_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVk6, false);
                        KeyEvent('6');
                }

                private void m_clBtnFive_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVk5, false);
                        KeyEvent('5');
                }

                private void m_clBtnFour_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVk4, false);
                        KeyEvent('4');
                }

                private void m_clBtnThree_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVk3, false);
                        KeyEvent('3');
                }

                private void m_clBtnTwo_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVk2, false);
                        KeyEvent('2');
                }

                private void m_clBtnOne_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVk1, false);
                        KeyEvent('1');
                }

                private void m_clBtnZero_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVk0, false);
                        KeyEvent('0');
                }

                /// <summary>
                /// Back injects the Backspace virtual key and reports '\b' through KeyPressed, the
                /// same character that Backspace produces as text.
                /// </summary>
                private void m_clBtnBack_MouseDown(object sender, MouseEventArgs e) {
                        KeyboardEvent(this.m_cbVkBack, false);
                        KeyEvent('\b');
                }
        }
}
