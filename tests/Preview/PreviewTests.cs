/*
 * Tests the preview window by writing an image with PreviewImage into a fresh temporary base
 * folder, building a PreviewWnd on it through clPreview, and driving it either with
 * ReloadImageData or with host messages fed straight into its WndProc through Send. Much of the
 * state is static and shared with the preview program: Program's log file, start page and MDI
 * parent are set by reflection, and GUI.clGUIPages, clUsers and wCurrentUserId are read and
 * changed directly, so whatever one test leaves there is seen by the next. Dialogs that open
 * modally are answered by a WinForms timer started before the action that opens them. Messages the
 * window posts are read back from user32's posted-message log and kept only if they went to this
 * test's random host handle. Dispose hides the window, stops alarm-page timers, drops the buttons'
 * static PushedEvent handlers and deletes the folder.
 */
extern alias Preview;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Configuration;
using Configuration.Exceptions;
using FileHandling.Logging;
using Preview::GUI;
using Preview::PreviewWindow;
using Xunit;

namespace Tests.Preview
{
    /// <summary>
    /// The preview (024) on images written by PreviewImage: the pages it builds, the host's messages as
    /// PreviewWnd handles them (no host window can send them here, so WndProc is called with them), and
    /// what it reports back through user32's PostMessage (recorded by the stand-in in stubs/native/user32).
    /// </summary>
    public class PreviewTests : IDisposable
    {
        /// <summary>
        /// These start at 0x8000, the first value of the message range Windows leaves to
        /// applications (WM_APP), so they cannot collide with system messages.
        /// </summary>
        private const int PWM_QUERY = 0x8000, PWM_SETLANG = 0x8001, PWM_NEWIMAGE = 0x8002, PWM_GOTO = 0x8003,
            PWM_SELECTIONCHANGED = 0x800A, PWM_CLOSED = 0x800B;

        /// <summary>
        /// As used here, index -1 returns how many messages have been posted so far, and an index
        /// from 0 up fills in that message's window, number and parameters.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int stub_user32_posted(int iIndex, out IntPtr hWnd, out int iMsg, out int iWParam, out int iLParam);

        /// <summary>
        /// Program is looked up by name in the preview assembly, and its static fields clLogFile,
        /// clMdiParent and clStartPage are reached only through reflection.
        /// </summary>
        private static readonly Type m_clProgram = typeof(PreviewWnd).Assembly.GetType("GUI.Program");
        /// <summary>
        /// The GUID makes the folder unique for each test instance, so tests never share an image
        /// folder; Dispose deletes it with everything in it.
        /// </summary>
        private readonly string m_strBase;
        /// <summary>
        /// Random.Next excludes its upper bound, so the handle lies in 0x1000..0x7FFFFFFE;
        /// aaiPosted uses it to pick out this test's posted messages from those of other tests in
        /// the same process.
        /// </summary>
        private readonly IntPtr m_hHost;
        private PreviewWnd m_clWnd;

        public PreviewTests()
        {
            // Format "N" gives 32 hex digits without hyphens, so the folder name has no
            // separators.
            m_strBase = Path.Combine(Path.GetTempPath(), "PreviewTests" + Guid.NewGuid().ToString("N"));
            m_hHost = new IntPtr(new Random().Next(0x1000, 0x7FFFFFFF));
            // The log file lies inside the base folder, so the recursive delete in Dispose removes
            // it too; only errors are logged.
            m_clProgram.GetField("clLogFile").SetValue(null, new FileLoggerTxt(Path.Combine(m_strBase, "LogFile.txt"), LogLevel.Error, 0, true));
        }

        public void Dispose()
        {
            // The windows stay, hidden: pages that poll on timers need their handles. Each window hands the
            // buttons' static events its handlers; the program makes one window, the tests one each.
            if (m_clWnd != null && !m_clWnd.IsDisposed)
            {
                m_clWnd.Hide();
            }
            // The alarm page polls on a pool timer for the life of the program; the test process goes on
            // and may close every window, so the timer ends with the test.
            // The timer's callback re-arms it, so it is stopped again once a running callback is done.
            foreach (FrmAlarmHandler clAlarmPage in Preview::GUI.GUI.clGUIPages == null ? new FrmAlarmHandler[0] : Preview::GUI.GUI.clGUIPages.Values.OfType<FrmAlarmHandler>())
            {
                // The timer lives in a non-public field of the alarm page and is read by
                // reflection.
                System.Threading.Timer clTimer = (System.Threading.Timer)Field(clAlarmPage, "m_clMessageBoxTimer");
                clTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                // The pause lies between the two stops, so a callback still running at the first
                // stop has its re-arming undone by the second.
                System.Threading.Thread.Sleep(300);
                clTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }
            foreach (Type clType in new[] { typeof(GUIButton), typeof(GUISystemButton), typeof(GUIShortcutButton) })
            {
                // Setting the private static backing field of each PushedEvent to null drops every
                // handler at once, including those the test's window added, so they are not kept
                // for the next test's window.
                clType.GetField("PushedEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            // Recursive delete removes the image folders and the log file together.
            Directory.Delete(m_strBase, true);
        }

        /// <summary>The preview window as Program.Main makes it (hWndHost zero: stand-alone), with an image in base\3.</summary>
        private PreviewWnd clPreview(IntPtr hWndHost, bool boGeneralSettings, bool boAlarmPage = false)
        {
            // The folder is named 3: PWM_NEWIMAGE with wParam 3 reads this same folder, while
            // wParam 4 finds no folder and fails.
            PreviewImage.strWrite(Path.Combine(m_strBase, "3"), boGeneralSettings, boAlarmPage);
            // A zero host handle makes the window stand-alone; a non-zero one makes it post its
            // reports to that handle.
            m_clWnd = new PreviewWnd(hWndHost, m_strBase);
            // The static MDI parent is replaced by each test's new window, so pages built
            // afterwards belong to it.
            m_clProgram.GetField("clMdiParent").SetValue(null, m_clWnd);
            // Show creates the window handle before any message is passed to WndProc.
            m_clWnd.Show();
            return m_clWnd;
        }

        private static IntPtr Send(PreviewWnd clWnd, int iMsg, int iWParam, int iLParam)
        {
            // The Message carries a zero window handle; WndProc only reads its number and
            // parameters here.
            object[] aobjArgs = { Message.Create(IntPtr.Zero, iMsg, (IntPtr)iWParam, (IntPtr)iLParam) };
            try
            {
                // WndProc is protected and takes the Message by reference; reflection writes the
                // changed struct back into the argument array, which is why the result is read
                // from aobjArgs[0] and not from a local copy.
                typeof(PreviewWnd).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(clWnd, aobjArgs);
            }
            catch (TargetInvocationException clException)
            {
                // Rethrowing the inner exception lets Assert.Throws<ConfigurationException> see
                // the type WndProc threw instead of TargetInvocationException.
                throw clException.InnerException;
            }
            return ((Message)aobjArgs[0]).Result;
        }

        private static object Field(object clObject, string strName)
        {
            // Searches public and non-public instance fields of the runtime type; a private field
            // declared only in a base class is not found, and the null lookup then throws.
            return clObject.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(clObject);
        }

        private static void Call(object clObject, string strName, params object[] aobjArgs)
        {
            // Finds only non-public instance methods; the params array is passed on unchanged, so
            // event handlers get their sender and EventArgs here.
            clObject.GetType().GetMethod(strName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(clObject, aobjArgs);
        }

        /// <summary>The messages posted to this test's host since iFirst, as (msg, wParam, lParam).</summary>
        private int[][] aaiPosted(int iFirst)
        {
            IntPtr hWnd;
            int iMsg, iWParam, iLParam;
            // Index -1 only asks for the count; the other out values are overwritten per index
            // below.
            int iCount = stub_user32_posted(-1, out hWnd, out iMsg, out iWParam, out iLParam);
            // Reads indices iFirst up to count-1: with iFirst 5 and a count of 8, entries 5, 6 and
            // 7 are read, and those posted to other handles become null and are dropped.
            return Enumerable.Range(iFirst, iCount - iFirst).Select(i =>
            {
                stub_user32_posted(i, out hWnd, out iMsg, out iWParam, out iLParam);
                return hWnd == m_hHost ? new[] { iMsg, iWParam, iLParam } : null;
            }).Where(ai => ai != null).ToArray();
        }

        [Fact]
        public void ImageBuildsEveryPageAndStartsOnTheStandardPage()
        {
            // The alarm page is included only when the third argument is true, which the
            // FrmAlarmHandler check below needs.
            PreviewWnd clWnd = clPreview(IntPtr.Zero, true, true);
            // A stand-alone window loads nothing by itself, so the image is read explicitly.
            clWnd.ReloadImageData(Path.Combine(m_strBase, "3"));

            GUIPage clHome = (GUIPage)Preview::GUI.GUI.clGUIPages[PreviewImage.cwHomePage];
            // Reading the image also sets Program's static start page to the home page.
            Assert.Same(clHome, m_clProgram.GetField("clStartPage").GetValue(null));
            Assert.Equal("Home", ((Page)clHome.Tag).strCaption);
            // 13 buttons do not fit on one page: the second sub page follows the first.
            Assert.NotNull(clHome.clNextSubPage);
            // The second sub page points back to the home page as its first sub page.
            Assert.Same(clHome, clHome.clNextSubPage.clFirstSubPage);
            Assert.IsType<FrmThermostat>(Preview::GUI.GUI.clGUIPages[PreviewImage.cwThermostatPage]);
            Assert.IsType<FrmPresenceSimulation>(Preview::GUI.GUI.clGUIPages[PreviewImage.cwPresencePage]);
            Assert.IsType<FrmTimeSwitch>(Preview::GUI.GUI.clGUIPages[PreviewImage.cwTimeSwitchPage]);
            Assert.IsType<FrmAlarmHandler>(Preview::GUI.GUI.clGUIPages[PreviewImage.cwAlarmPage]);
            // Landscape image: the panel's 800x480 screen in the frame.
            Assert.Equal(new System.Drawing.Size(804, 508), clWnd.ClientSize);

            // Navigation: the main bar's navigation home button opens the navigation page, whose link opens
            // the thermostat page.
            GUISystemButton clNavigationHome = clHome.Controls.OfType<GUISystemButton>().First(clButton => clButton.enButtonType == SystemButtonType.NavigationHome);
            // OnMouseDown is invoked directly with a left press at 5,5, inside the button, as no
            // real mouse input reaches the window.
            Call(clNavigationHome, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.True(Preview::GUI.GUI.clGUIPages[PreviewImage.cwMenuPage].Visible);
            GUIShortcutButton clLink = Preview::GUI.GUI.clGUIPages[PreviewImage.cwMenuPage].Controls.OfType<GUIShortcutButton>()
                .First(clButton => ((TButton)clButton.Tag).wDestinationPageID == PreviewImage.cwThermostatPage);
            Call(clLink, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.True(Preview::GUI.GUI.clGUIPages[PreviewImage.cwThermostatPage].Visible);
        }

        [Fact]
        public void HostedPreviewFollowsTheHostAndReportsSelectionAndCloseOnce()
        {
            PreviewWnd clWnd = clPreview(m_hHost, true);
            // The count is taken before any message is sent, so only messages posted during this
            // test are compared at the end.
            int iFirst = stub_user32_posted(-1, out _, out _, out _, out _);
            // The window answers PWM_QUERY with 1 in Message.Result.
            Assert.Equal((IntPtr)1, Send(clWnd, PWM_QUERY, 0, 0));

            // wParam 3 names the image folder base\3 written by clPreview; a hosted window reads
            // its image this way.
            Send(clWnd, PWM_NEWIMAGE, 3, 1);
            GUIPage clHome = (GUIPage)Preview::GUI.GUI.clGUIPages[PreviewImage.cwHomePage];
            Assert.True(clHome.Visible);

            // Element 12 (the 13th button) stands on the second sub page, which is brought forward.
            Send(clWnd, PWM_GOTO, PreviewImage.cwHomePage, 12);
            Assert.True(clHome.clNextSubPage.Visible);

            Send(clWnd, PWM_SETLANG, 2, 1);
            // The page is looked up again after the language change, so the caption checked is
            // that of the page clGUIPages holds now.
            clHome = (GUIPage)Preview::GUI.GUI.clGUIPages[PreviewImage.cwHomePage];
            Assert.Equal("Start", ((Page)clHome.Tag).strCaption);
            // The language is kept in the image, as the panel keeps it.
            Config clImage = new Config(clWnd.ImageDirectory, m_strBase, LogLevel.Error);
            clImage.Read();
            Assert.Equal("Start", clImage.clPages.First(clPage => clPage.wPageID == PreviewImage.cwHomePage).strCaption);

            GUIButton clButton = clHome.Controls.OfType<GUIButton>().First();
            Call(clButton, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            // The first button on the page is switched on by the press.
            Assert.True(clButton.boOn);

            // Closing is what posts PWM_CLOSED.
            clWnd.Close();
            // Exactly two messages in this order: the query, new image, goto and language messages
            // post nothing, and the selection and close are each reported once.
            Assert.Equal(new[] { new[] { PWM_SELECTIONCHANGED, (int)PreviewImage.cwHomePage, (int)clButton.wElementID },
                new[] { PWM_CLOSED, 0, 0 } }, aaiPosted(iFirst));
        }

        [Fact]
        public void ProtectedPageOpensOnlyWithItsUsersPassword()
        {
            PreviewWnd clWnd = clPreview(IntPtr.Zero, true);
            clWnd.ReloadImageData(Path.Combine(m_strBase, "3"));
            BaseForm clPage = Preview::GUI.GUI.clGUIPages[PreviewImage.cwThermostatPage];
            // Protection and owning user are set on the page object directly instead of through
            // the image.
            clPage.boPasswordProtection = true;
            clPage.wUserId = 1;
            // Two users are put into the static user table at indices 0 and 1; the page belongs to
            // user 1.
            Preview::GUI.GUI.clUsers[0] = new PasswordUser { wUserID = 0, dwUserPassword = 1234, strCaption = "Admin" };
            Preview::GUI.GUI.clUsers[1] = new PasswordUser { wUserID = 1, dwUserPassword = 5678, strCaption = "User" };
            GUIShortcutButton clLink = Preview::GUI.GUI.clGUIPages[PreviewImage.cwMenuPage].Controls.OfType<GUIShortcutButton>()
                .First(clButton => ((TButton)clButton.Tag).wDestinationPageID == PreviewImage.cwThermostatPage);

            // The user's part: the dialog is cancelled, then the page user's password is entered.
            string strPassword = null;
            // A WinForms timer ticks on the UI thread's message loop, so it reaches the password
            // dialog while the press below is still waiting inside it.
            Timer clTimer = new Timer { Interval = 200 };
            clTimer.Tick += (s, e) =>
            {
                foreach (DialogPassword clDialog in Application.OpenForms.OfType<DialogPassword>().Where(clForm => clForm.Visible).ToArray())
                {
                    // In the first round no password is set yet, so the dialog is cancelled and
                    // the page must stay hidden.
                    if (strPassword == null)
                    {
                        clDialog.DialogResult = DialogResult.Cancel;
                        continue;
                    }
                    // The dialog's handlers are called by reflection as a click would call them: a
                    // user is picked, the password typed and OK pressed.
                    Call(clDialog, "m_clBtnUser2_Click", clDialog, EventArgs.Empty);
                    ((TextBox)Field(clDialog, "m_clTxtBxPassword")).Text = strPassword;
                    Call(clDialog, "m_clBtnOk_Click", clDialog, EventArgs.Empty);
                }
            };
            clTimer.Start();
            Call(clLink, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.False(clPage.Visible);
            // The password is set before the second press so the next tick enters it.
            strPassword = "5678";
            Call(clLink, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            // The timer is disposed before the checks so no later tick touches other dialogs.
            clTimer.Dispose();
            Assert.True(clPage.Visible);
            Assert.Equal(1, Preview::GUI.GUI.wCurrentUserId);
            // The current user is static; it is set back so later tests do not start with user 1
            // logged in.
            Preview::GUI.GUI.wCurrentUserId = ushort.MaxValue;
        }

        [Fact]
        public void LongPressOnAShortcutButtonWritesCaptionAndLinkBack()
        {
            PreviewWnd clWnd = clPreview(m_hHost, true);
            // lParam 0 here, where the previous hosted test sends 1; both load folder 3.
            Send(clWnd, PWM_NEWIMAGE, 3, 0);
            GUIShortcutButton clShortcut = Preview::GUI.GUI.clGUIPages[PreviewImage.cwHomePage].Controls.OfType<GUIShortcutButton>().First();

            // The user's part: the dialog's fields are edited and confirmed, the restart notice is confirmed.
            Timer clTimer = new Timer { Interval = 200 };
            clTimer.Tick += (s, e) =>
            {
                foreach (Form clForm in Application.OpenForms.Cast<Form>().ToArray())
                {
                    DialogEditURL clDialog = clForm as DialogEditURL;
                    if (clDialog != null)
                    {
                        // Typed into the boxes; the dialog takes them over as their focus leaves.
                        ((TextBox)Field(clDialog, "m_clMessageTextBox")).Text = clDialog.strTextUpper = "Forecast";
                        ((TextBox)Field(clDialog, "m_clLowerTextBox")).Text = clDialog.strTextLower = "http://127.0.0.1/forecast";
                    }
                    if (clForm.Modal)
                    {
                        clForm.DialogResult = DialogResult.OK;
                    }
                }
            };
            clTimer.Start();
            // The long-press handler is invoked directly instead of holding the button down.
            Call(clShortcut, "LongButtonPushInvoke");
            clTimer.Dispose();

            // The texts are written into the image's txt\X0001 folder; only the first line of each
            // file is compared.
            string strTexts = Path.Combine(clWnd.ImageDirectory, "txt", "X0001");
            Assert.Equal("Forecast", File.ReadAllLines(Path.Combine(strTexts, "X0003.txt"))[0]);
            Assert.Equal("http://127.0.0.1/forecast", File.ReadAllLines(Path.Combine(strTexts, "X0004.txt"))[0]);
            // The button's TButton takes over the new caption as well as the files.
            Assert.Equal("Forecast", ((TButton)clShortcut.Tag).strCaption);
        }

        [Fact]
        public void TimeSwitchPageSavesTheEditedSwitchTimeIntoTheConfiguration()
        {
            PreviewWnd clWnd = clPreview(IntPtr.Zero, true);
            clWnd.ReloadImageData(Path.Combine(m_strBase, "3"));
            // The page is taken from clGUIPages and shown directly, without navigating to it.
            FrmTimeSwitch clPage = (FrmTimeSwitch)Preview::GUI.GUI.clGUIPages[PreviewImage.cwTimeSwitchPage];
            clPage.Show();

            ((CheckBox)Field(clPage, "m_clChkBxTuesday")).Checked = true;
            // Tuesday is ticked and applied; the check below also expects Monday, which this test
            // does not set.
            Call(clPage, "m_clBtnWeekDay_Click", clPage, EventArgs.Empty);
            ((TextBox)Field(clPage, "m_clSwitchTime")).Text = "07:45";
            Call(clPage, "m_clBtnSave_Click", clPage, EventArgs.Empty);

            // The edited value is read back from the page's data: first interaction unit as a
            // TimerModule, its first channel, its first switch time.
            TimerModule.SwitchTime clSwitchTime = ((TimerModule)((Page)clPage.Tag).clInteractionUnits[0]).aclChannels[0].aclSwitchTimes[0];
            Assert.True(clSwitchTime.clWeekDay.boMonday && clSwitchTime.clWeekDay.boTuesday);
            // Only the time of day is compared, not the date part.
            Assert.Equal(new TimeSpan(7, 45, 0), clSwitchTime.stSwitchTime.TimeOfDay);
        }

        [Fact]
        public void ImageWithoutGeneralSettingsIsRefused()
        {
            // The image is written without general settings; reading it must throw.
            PreviewWnd clWnd = clPreview(IntPtr.Zero, false);
            Assert.Throws<ConfigurationException>(() => clWnd.ReloadImageData(Path.Combine(m_strBase, "3")));
        }

        [Fact]
        public void NoImageFolderLeavesThePreviewAsItIsAndAMissingOneFails()
        {
            PreviewWnd clWnd = clPreview(m_hHost, true);
            // The start page is cleared so that any image read would set it again.
            m_clProgram.GetField("clStartPage").SetValue(null, null);
            // Version 0 names no folder: nothing is read.
            Send(clWnd, PWM_NEWIMAGE, 0, 0);
            // Still null: wParam 0 made the window read nothing.
            Assert.Null(m_clProgram.GetField("clStartPage").GetValue(null));
            // Folder 4 does not exist; Send unwraps the reflection exception so the
            // ConfigurationException reaches the assertion.
            Assert.Throws<ConfigurationException>(() => Send(clWnd, PWM_NEWIMAGE, 4, 0));
        }
    }
}
