using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Configuration;
using GUI;
using Xunit;

namespace Tests.Pages
{
    /// <summary>
    /// Image of the browser and debug menu tests: a start page (2) with a browser shortcut "Web" on the
    /// link "http://127.0.0.1/start.html" and two switches (10, 12), and a page 3.
    /// </summary>
    public sealed class BrowserDebugPanel : IDisposable
    {
        public const ushort cwCaption = 0x0101;
        public const ushort cwLink = 0x0102;
        public readonly Panel clPanel;
        Task<string> m_clPendingLine;

        public BrowserDebugPanel()
        {
            // A browser button with the link text id 0x0102; the next two lines put the caption id
            // 0x0101 into bytes 3 and 4, high byte first.
            byte[] abShortcut = Panel.abButton(ButtonFunction.Browser, 0xFFFF, 0xFFFF, ButtonControlPhilosophy.OneButton, 0, cwLink);
            abShortcut[3] = cwCaption >> 8;
            abShortcut[4] = cwCaption & 0xFF;
            Panel.clTexts[cwCaption] = "Web";
            Panel.clTexts[cwLink] = "http://127.0.0.1/start.html";
            try
            {
                clPanel = new Panel(
                    new byte[][] { Panel.abGeneralSettings(2), Panel.abPasswordUser(0, 1234) },
                    new byte[][] { Panel.abPage(ParamDesc.PageFunction, 0xFFFF, 2, 0xFFFF, true, 0xFFFF, abShortcut,
                            Panel.abButton(ButtonFunction.SwitchToggle, 10), Panel.abButton(ButtonFunction.SwitchToggle, 12)),
                        Panel.abPage(ParamDesc.PageFunction, 0xFFFF, 3, 0xFFFF, false, 0xFFFF, Panel.abButton(ButtonFunction.SwitchToggle, 14)) },
                    "10 00", "11 00", "12 00", "13 00", "14 00", "15 00");
            }
            finally
            {
                // The texts are cleared even if construction throws, so they cannot leak into
                // another panel built later.
                Panel.clTexts.Clear();
            }
            clPanel.EndStartWindowLoop();
        }

        /// <summary>The next line of the browser stand-in's record that starts with strStart (null after 5 s).</summary>
        public string strBrowserLine(string strStart)
        {
            // One 5 s deadline covers every line skipped while searching, not each line on its
            // own.
            DateTime stEnd = DateTime.Now.AddSeconds(5);
            while (DateTime.Now < stEnd)
            {
                // A read that timed out stays pending and is reused by the next call; starting a
                // second read on the same stream while one is pending is not allowed.
                if (m_clPendingLine == null)
                {
                    m_clPendingLine = clPanel.clBrowser.StandardOutput.ReadLineAsync();
                }
                if (!m_clPendingLine.Wait(stEnd - DateTime.Now) || m_clPendingLine.Result == null)
                {
                    return null;
                }
                string strLine = m_clPendingLine.Result;
                // Cleared before the prefix check, so a line that does not match is consumed and
                // dropped.
                m_clPendingLine = null;
                if (strLine.StartsWith(strStart))
                {
                    return strLine;
                }
            }
            return null;
        }

        public void Dispose()
        {
            clPanel.Dispose();
        }
    }

    public class BrowserDebugTests : IClassFixture<BrowserDebugPanel>
    {
        readonly BrowserDebugPanel m_clFixture;
        readonly Panel m_clPanel;

        public BrowserDebugTests(BrowserDebugPanel clFixture)
        {
            m_clFixture = clFixture;
            m_clPanel = clFixture.clPanel;
        }

        static bool boWaitFor(Func<bool> clCondition)
        {
            // Polls up to 100 times at 50 ms, about 5 s. The condition is checked once more
            // afterwards, so a state reached during the last sleep still counts.
            for (int i = 0; i < 100 && !clCondition(); i++)
            {
                Thread.Sleep(50);
            }
            return clCondition();
        }

        [Fact]
        public void ShortcutNavigatesBrowserAndLongTouchEditsLink()
        {
            GUIPage clHome = (GUIPage)m_clPanel.clStartPage;
            GUIShortcutButton clShortcut = Panel.Find<GUIShortcutButton>(clHome).Single();
            Assert.Equal("Web", clShortcut.Text);

            // a touch shows the navigation bar and the browser window on the link
            m_clPanel.Ui(() => m_clPanel.Touch(clShortcut));
            Assert.Equal("0;4;http://127.0.0.1/start.html -> 0;4;OK;http://127.0.0.1/start.html", m_clFixture.strBrowserLine("0;4;"));
            Assert.Equal("0;1; -> 0;1;OK", m_clFixture.strBrowserLine("0;1;"));
            BrowserNavigation clBar = Panel.Get<BrowserNavigation>("clBrowserNavigation");
            Assert.True(clBar.Visible);

            // the bar: back, then close hides the window and the bar
            m_clPanel.Ui(() => Panel.Raise((Control)Panel.Field(clBar, "m_clBtnBackward"), "OnClick", EventArgs.Empty));
            Assert.Equal("0;5; -> 0;5;OK;http://127.0.0.1/start.html", m_clFixture.strBrowserLine("0;5;"));
            m_clPanel.Ui(() => Panel.Raise((Control)Panel.Field(clBar, "m_clBtnClose"), "OnClick", EventArgs.Empty));
            Assert.Equal("0;2; -> 0;2;OK", m_clFixture.strBrowserLine("0;2;"));
            // Closing also sends a request for the empty browser page file, so two lines follow
            // the close.
            Assert.EndsWith("OK;/Application Data/Eib/BrowserInterfacing/EmptyBrowserPage.txt", m_clFixture.strBrowserLine("0;4;"));
            Assert.False(clBar.Visible);

            // a long touch opens the link editor; the new link is stored in the image's text
            MouseEventArgs clArgs = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
            // The mouse down opens the link editor as a modal dialog; AnswerDialogs runs the
            // delegate on it and returns once it is answered.
            m_clPanel.AnswerDialogs(() => Panel.Raise(clShortcut, "OnMouseDown", clArgs), delegate(BaseDialog clDialog)
            {
                Assert.IsType<DialogEditURL>(clDialog);
                TextBox clLink = (TextBox)Panel.Field(clDialog, "m_clLowerTextBox");
                Assert.Equal("http://127.0.0.1/start.html", clLink.Text);
                clLink.Text = "http://127.0.0.1/other.html";
                // Focus loss is raised by hand, as a real control would on leaving the box, before
                // OK closes the dialog.
                Panel.Raise(clLink, "OnLostFocus", EventArgs.Empty);
                Panel.Answer(clDialog, DialogResult.OK);
            });
            // The release is sent after the dialog closes, as a finger would lift after a long
            // touch.
            m_clPanel.Ui(() => Panel.Raise(clShortcut, "OnMouseUp", clArgs));
            // The link's text id 0x0102 gives the file name X0102.txt; the new link must become
            // the file's first line.
            string strText = Path.Combine(m_clPanel.strEtsPlugIn, "txt", "X0001", "X0102.txt");
            // Polled because the file may be written after the UI call returns; on failure, the
            // file's text is shown as the message.
            Assert.True(boWaitFor(() => File.ReadAllLines(strText)[0] == "http://127.0.0.1/other.html"), File.ReadAllText(strText));

            // the next touch goes to the new link
            m_clPanel.Ui(() => m_clPanel.Touch(clShortcut));
            Assert.Equal("0;4;http://127.0.0.1/other.html -> 0;4;OK;http://127.0.0.1/other.html", m_clFixture.strBrowserLine("0;4;"));

            // a link that is no URL is refused with a message, the bar closes
            ((TButton)clShortcut.Tag).strBrowserLink = "other.html";
            string strMessage = null;
            m_clPanel.AnswerDialogs(() => m_clPanel.Touch(clShortcut), delegate(BaseDialog clDialog)
            {
                strMessage = ((TextBox)Panel.Field(clDialog, "m_clMessageTextBox")).Text;
                Panel.Answer(clDialog, DialogResult.OK);
            });
            Assert.EndsWith(" other.html", strMessage);
            Assert.True(boWaitFor(() => !clBar.Visible));
            // No exception may have been recorded by the panel during the test; if one was, the
            // recorded text is the failure message.
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }

        static MenuItem clMenuItem(BaseForm clPage, string strMenu, string strItem)
        {
            // Single throws unless exactly one menu and one item carry the given texts.
            return clPage.clPictureBox.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == strMenu)
                .MenuItems.Cast<MenuItem>().Single(m => m.Text == strItem);
        }

        [Fact]
        public void BarHomeLongTouchOpensEditorAndReleaseDoesNotNavigate()
        {
            Control clHome = (Control)Panel.Field(Panel.Get<BrowserNavigation>("clBrowserNavigation"), "m_clBtnHome");
            // The start page is set to another link before the long touch, so a navigation on
            // release would send that link.
            GUI.GUI.clGeneralSettings.strStartPage = "http://127.0.0.1/other.html";
            MouseEventArgs clArgs = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
            m_clPanel.AnswerDialogs(() => Panel.Raise(clHome, "OnMouseDown", clArgs), delegate(BaseDialog clDialog)
            {
                Assert.IsType<DialogEditURL>(clDialog);
                Panel.Answer(clDialog, DialogResult.Cancel);
            });
            m_clPanel.Ui(() => Panel.Raise(clHome, "OnMouseUp", clArgs));

            // only the next short touch goes to the start page
            GUI.GUI.clGeneralSettings.strStartPage = "http://127.0.0.1/start.html";
            m_clPanel.Ui(() => m_clPanel.Touch(clHome));
            Assert.Equal("0;4;http://127.0.0.1/start.html -> 0;4;OK;http://127.0.0.1/start.html", m_clFixture.strBrowserLine("0;4;"));
        }

        [Fact]
        public void BifTestPageWritesNothingForAValueThatIsNoHex()
        {
            GUIPage clHome = (GUIPage)m_clPanel.clStartPage;
            m_clPanel.Ui(() => clMenuItem(clHome, "Test", "Test Page Bif").PerformClick());
            TestPageBif clTestPage = Application.OpenForms.OfType<TestPageBif>().Single();
            TextBox clValue = (TextBox)Panel.Field(clTestPage, "clTextBoxObjectValue");
            Control clWrite = (Control)Panel.Field(clTestPage, "clButtonWriteObjectValue");
            ManualResetEvent clReported = new ManualResetEvent(false);
            m_clPanel.Ui(delegate
            {
                // the parse error's message box is closed from within its own loop
                System.Windows.Forms.Timer clTimer = new System.Windows.Forms.Timer();
                clTimer.Interval = 200;
                clTimer.Tick += delegate
                {
                    Form clBox = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (clBox != null)
                    {
                        clTimer.Stop();
                        clBox.Close();
                        clReported.Set();
                    }
                };
                clTimer.Start();
                ((TextBox)Panel.Field(clTestPage, "clTextBoxObjectNumber")).Text = "12";
                clValue.Text = "ZZ";
                Panel.Raise(clWrite, "OnClick", EventArgs.Empty);
            });
            // If no message box appears within 10 s, the invalid value was not reported.
            Assert.True(clReported.WaitOne(10000));

            // the next bus write is the one of a valid value
            m_clPanel.Ui(delegate
            {
                clValue.Text = "5A";
                Panel.Raise(clWrite, "OnClick", EventArgs.Empty);
            });
            // The next bus line must already be the valid write of object 12, so the refused "ZZ"
            // sent nothing.
            Assert.Equal("bus 12 5A", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus "), 5000));
            m_clPanel.Ui(() => Panel.Raise((Control)Panel.Field(clTestPage, "clButtonClose"), "OnClick", EventArgs.Empty));
            Assert.True(boWaitFor(() => !Application.OpenForms.OfType<TestPageBif>().Any()));
        }

        [Fact]
        public void DebugMenuLocksNavigatesAsksPasswordAndBifTestPageWritesObject()
        {
            GUIPage clHome = (GUIPage)m_clPanel.clStartPage;
            m_clPanel.Ui(() => clHome.Show());

            // locking: all buttons of the page, then again free
            m_clPanel.Ui(() => clMenuItem(clHome, "Locking", "Lock all").PerformClick());
            // Every GUIButton of the start page must be disabled, then enabled again after "Unlock
            // all".
            Assert.All(Panel.Find<GUIButton>(clHome), b => Assert.False(b.Enabled));
            m_clPanel.Ui(() => clMenuItem(clHome, "Locking", "Unlock all").PerformClick());
            Assert.All(Panel.Find<GUIButton>(clHome), b => Assert.True(b.Enabled));

            // navigation to the page with the next id
            m_clPanel.Ui(() => clMenuItem(clHome, "Navigation", "Next").PerformClick());
            // Page 3 has the next id after start page 2.
            Assert.True(GUI.GUI.clGUIPages[3].Visible);

            // the password test asks for the administrator's password
            string strMessage = null;
            // Two dialogs in turn: the password dialog, where user 1 and the password 1234 of the
            // image are entered, then the result message.
            m_clPanel.AnswerDialogs(() => clMenuItem(clHome, "Test", "Password").PerformClick(), delegate(BaseDialog clDialog)
            {
                Panel.Raise((Control)Panel.Field(clDialog, "m_clBtnUser1"), "OnClick", EventArgs.Empty);
                ((Control)Panel.Field(clDialog, "m_clTxtBxPassword")).Text = "1234";
                Panel.Raise((Control)Panel.Field(clDialog, "m_clBtnOk"), "OnClick", EventArgs.Empty);
            }, delegate(BaseDialog clDialog)
            {
                strMessage = ((TextBox)Panel.Field(clDialog, "m_clMessageTextBox")).Text;
                Panel.Answer(clDialog, DialogResult.OK);
            });
            Assert.Equal("Password correct", strMessage);

            // the BIF test page writes an object value (decimal number, hex value) to the bus
            m_clPanel.Ui(() => clMenuItem(clHome, "Test", "Test Page Bif").PerformClick());
            TestPageBif clTestPage = Application.OpenForms.OfType<TestPageBif>().Single();
            m_clPanel.Ui(delegate
            {
                ((TextBox)Panel.Field(clTestPage, "clTextBoxObjectNumber")).Text = "12";
                ((TextBox)Panel.Field(clTestPage, "clTextBoxObjectValue")).Text = "A5";
                Panel.Raise((Control)Panel.Field(clTestPage, "clButtonWriteObjectValue"), "OnClick", EventArgs.Empty);
            });
            Assert.Equal("bus 12 A5", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus "), 5000));
            m_clPanel.Ui(() => Panel.Raise((Control)Panel.Field(clTestPage, "clButtonClose"), "OnClick", EventArgs.Empty));
            // Closing the form must remove it from the open forms, so a later test can again find
            // exactly one.
            Assert.True(boWaitFor(() => !Application.OpenForms.OfType<TestPageBif>().Any()));
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }
    }
}
