using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Configuration;
using GUI;
using Xunit;

namespace Tests.Pages
{
    /// <summary>
    /// Image of the page tests: a home page (2) with a shortcut to a password page (3, user 5) and
    /// thirteen switches (two sub-pages), the password page below it with one switch.
    /// </summary>
    public sealed class PagePanel : IDisposable
    {
        /// <summary>
        /// Switch w sends on object 10 + 2w, and its state object is the one above it: w = 0 uses
        /// 10/11, w = 12 uses 34/35.
        /// </summary>
        public const ushort cwFirstSwitch = 10;
        public readonly Panel clPanel;

        public PagePanel()
        {
            List<byte[]> clHome = new List<byte[]> { Panel.abButton(ButtonFunction.Navigation, 0xFFFF, 3) };
            List<string> clObjects = new List<string>();
            for (ushort w = 0; w < 13; w++)
            {
                clHome.Add(Panel.abButton(ButtonFunction.SwitchToggle, (ushort)(cwFirstSwitch + 2 * w)));
                clObjects.Add((cwFirstSwitch + 2 * w) + " 00");
                clObjects.Add((cwFirstSwitch + 2 * w + 1) + " 00");
            }
            clObjects.Add("40 00");
            clObjects.Add("41 00");
            // The general block carries start page 2 and users 0 (password 1234) and 5 (password
            // 42). Page 2 has no parent, a shortcut bar and no password; page 3 has parent 2 and
            // password user 5.
            clPanel = new Panel(
                new byte[][] { Panel.abGeneralSettings(2), Panel.abPasswordUser(0, 1234), Panel.abPasswordUser(5, 42) },
                new byte[][] { Panel.abPage(ParamDesc.PageFunction, 0xFFFF, 2, 0xFFFF, true, 0xFFFF, clHome.ToArray()),
                    Panel.abPage(ParamDesc.PageNavigation, 0xFFFF, 3, 2, false, 5, Panel.abButton(ButtonFunction.Navigation, 0xFFFF, 2)) },
                clObjects.ToArray());
        }

        public void Dispose()
        {
            clPanel.Dispose();
        }
    }

    public class PageTests : IClassFixture<PagePanel>
    {
        readonly Panel m_clPanel;

        public PageTests(PagePanel clPagePanel)
        {
            m_clPanel = clPagePanel.clPanel;
        }

        /// <summary>
        /// First throws if the page has no system button of that type.
        /// </summary>
        GUISystemButton clSystemButton(Form clPage, SystemButtonType enType)
        {
            return Panel.Find<GUISystemButton>(clPage).First(b => b.enButtonType == enType);
        }

        /// <summary>The page shown on top of the others.</summary>
        BaseForm clShownPage()
        {
            BaseForm clShown = null;
            m_clPanel.Ui(delegate
            {
                foreach (BaseForm clPage in GUI.GUI.clGUIPages.Values.Concat(new BaseForm[] { Panel.Get<FrmSystemSettingsFirst>("clFrmSystemSettings") }))
                {
                    // Follows each page's chain of sub-pages, ending where clNextSubPage is null
                    // or points back to the same page.
                    for (BaseForm cl = clPage; cl != null; cl = cl.clNextSubPage == cl ? null : cl.clNextSubPage)
                    {
                        // A later match overwrites an earlier one; the result is null when no page
                        // is both visible and active.
                        if (cl.Visible && Form.ActiveForm == cl)
                        {
                            clShown = cl;
                        }
                    }
                }
            });
            return clShown;
        }

        [Fact]
        public void PagesSubPagesMainBarAndPasswordPage()
        {
            GUIPage clHome = (GUIPage)m_clPanel.clStartPage;
            Assert.Same(GUI.GUI.clGUIPages[2], clHome);
            Assert.Equal(2, clHome.sdwNrOfSubPages);
            Assert.Equal(13, Panel.Find<GUIButton>(clHome).Count + Panel.Find<GUIButton>(clHome.clNextSubPage).Count);
            Assert.Single(Panel.Find<GUIShortcutButton>(clHome));

            // forward to the second sub-page and back
            m_clPanel.Ui(() => m_clPanel.Touch(clSystemButton(clHome, SystemButtonType.Forward)));
            Assert.True(clHome.clNextSubPage.Visible);
            m_clPanel.Ui(() => m_clPanel.Touch(clSystemButton(clHome.clNextSubPage, SystemButtonType.Backward)));

            // the shortcut to page 3 asks for user 5's password: 42, typed on the dialog's keyboard, opens it
            BaseForm clProtected = GUI.GUI.clGUIPages[3];
            // The dialog is modal, so it is answered from within its own message loop.
            m_clPanel.TouchIntoDialog<DialogPassword>(Panel.Find<GUIShortcutButton>(clHome)[0], delegate(DialogPassword clDialog)
            {
                Panel.Raise((Control)Panel.Field(clDialog, "m_clBtnUser2"), "OnClick", EventArgs.Empty);
                object clKeyboard = Panel.Field(clDialog, "m_clKeyboard");
                m_clPanel.Touch((Control)Panel.Field(clKeyboard, "m_clBtnFour"));
                m_clPanel.Touch((Control)Panel.Field(clKeyboard, "m_clBtnTwo"));
                // the keys come through the system's input: OK once the field holds them
                System.Windows.Forms.Timer clTimer = new System.Windows.Forms.Timer();
                // The typed keys arrive asynchronously, so OK is clicked only once the field reads
                // "42", checked every 100 ms.
                clTimer.Interval = 100;
                clTimer.Tick += delegate
                {
                    if (((Control)Panel.Field(clDialog, "m_clTxtBxPassword")).Text == "42")
                    {
                        clTimer.Stop();
                        Panel.Raise((Control)Panel.Field(clDialog, "m_clBtnOk"), "OnClick", EventArgs.Empty);
                    }
                };
                clTimer.Start();
            });
            // Waits up to 100 × 50 ms (5 s) for the protected page to show.
            for (int i = 0; i < 100 && !clProtected.Visible; i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(clProtected.Visible);
            // The id of the password user whose password opened the page.
            Assert.Equal(5, GUI.GUI.wCurrentUserId);

            // up leads to the parent page, system to the system settings, home back to the start page
            m_clPanel.Ui(() => m_clPanel.Touch(clSystemButton(clProtected, SystemButtonType.Up)));
            m_clPanel.Ui(() => m_clPanel.Touch(clSystemButton(clHome, SystemButtonType.SystemSettings)));
            Assert.True(Panel.Get<FrmSystemSettingsFirst>("clFrmSystemSettings").Visible);
            m_clPanel.Ui(() => m_clPanel.Touch(clSystemButton(Panel.Get<FrmSystemSettingsFirst>("clFrmSystemSettings"), SystemButtonType.Home)));
            Assert.True(clHome.Visible);
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }

        [Fact]
        public void SwitchTouchSendsTelegramAndBusStateShows()
        {
            GUIPage clHome = (GUIPage)m_clPanel.clStartPage;
            // Finds the first switch by the external object stored in its TButton tag.
            GUIButton clSwitch = Panel.Find<GUIButton>(clHome).First(b => ((TButton)b.Tag).wObjectReferenceExternal == PagePanel.cwFirstSwitch);

            // a touch goes through BusinessLogic and the state machine to the bus
            m_clPanel.Ui(() => m_clPanel.Touch(clSwitch));
            Assert.Equal("bus 10 01", m_clPanel.clBcu.WaitForLine(l => l.StartsWith("bus "), 5000));

            // the state object (one above) shows what the bus reports
            m_clPanel.clBcu.Command("update 11 01");
            for (int i = 0; i < 50 && !clSwitch.boOn; i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(clSwitch.boOn);
            // The report of 00 should turn it off again.
            m_clPanel.clBcu.Command("update 11 00");
            for (int i = 0; i < 50 && clSwitch.boOn; i++)
            {
                Thread.Sleep(50);
            }
            Assert.False(clSwitch.boOn);
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }
    }
}
