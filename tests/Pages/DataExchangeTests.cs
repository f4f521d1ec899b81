/*
 * Drives the system settings' data exchange form by its touch and click handlers, then checks the
 * files that land on stick folders and in /Storage Card/dia. DataExchangeUi makes a folder under
 * the panel's directory and opens the form from the home page. It then waits for the form's tree
 * to list the folder and selects it. Each test presses one form button by its field name and
 * answers the dialogs that follow in order. It then returns to the home page, checks the files,
 * and checks that no exception was recorded. The tests in a class share one panel, so folders and
 * /Storage Card/dia carry over from one test to the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GUI;
using GUIControls;
using Tests.DeviceProgram;
using Xunit;

namespace Tests.Pages
{
    /// <summary>The data exchange form of the system settings on a folder of the stick, as a user opens it.</summary>
    public static class DataExchangeUi
    {
        /// <summary>
        /// A folder of the stick (in the panel's folder, the working folder) holding the named files. The program
        /// names it relative to the root with '\' ("Hard Disk\Pictures"), which Mono takes as one name: a link of
        /// that name leads to it, as stubs/device-start.sh lays out the stick.
        /// </summary>
        public static string Folder(this Panel m_clPanel, string strName, params string[] astrFiles)
        {
            // The real folder that the link points to; files written here are read by the program
            // through the link.
            string strFolder = Path.Combine(m_clPanel.strDirectory, "Hard Disk", strName);
            // mkdir -p lets a name be set up again without an error, and ln -sfn replaces an
            // existing link of that name instead of creating a new link inside the folder it
            // points to.
            DeviceStartTests.Shell("cd '" + m_clPanel.strDirectory + "' && mkdir -p 'Hard Disk/" + strName + "' && ln -sfn 'Hard Disk/" + strName + "' 'Hard Disk\\" + strName + "'");
            foreach (string strFile in astrFiles)
            {
                // Each file holds its own name as its text, so a copy can be traced back to its
                // source, e.g. S_1.png holding "1.png".
                File.WriteAllText(Path.Combine(strFolder, strFile), strFile);
            }
            return strFolder;
        }

        /// <summary>Opens the data exchange form from the system settings and selects a folder of the stick (null: the stick).</summary>
        public static FrmDataExchange OpenDataExchange(this Panel m_clPanel, string strFolder)
        {
            GUIPage clHome = (GUIPage)m_clPanel.clStartPage;
            FrmSystemSettingsFirst clFirst = Panel.Get<FrmSystemSettingsFirst>("clFrmSystemSettings");
            // The touch runs on the thread "GUI" through Ui, because the page's controls belong to
            // that thread.
            m_clPanel.Ui(() => m_clPanel.Touch(Panel.Find<GUISystemButton>(clHome).First(b => b.enButtonType == SystemButtonType.SystemSettings)));
            GUIShortcutButton clDataExchangeButton = null;
            // The button list is read on the thread "GUI" as well; the second shortcut of the
            // first settings page is the one pressed here.
            m_clPanel.Ui(() => clDataExchangeButton = SettingsUi.Buttons(clFirst)[1]);
            m_clPanel.Press(clDataExchangeButton);
            FrmDataExchange clForm = m_clPanel.Open<FrmDataExchange>();
            TreeView clTree = Panel.Find<GUITreeView>(clForm)[0];
            TreeNode clNode = null;
            // Polls up to 50 times, 100 ms apart (about 5 s), for the tree to fill: null takes the
            // first root node, otherwise a direct child of that root whose text equals strFolder.
            // If nothing matches, clNode stays null and the selection below is cleared.
            for (int i = 0; i < 50 && clNode == null; i++)
            {
                Thread.Sleep(100);
                m_clPanel.Ui(() => clNode = strFolder == null ? clTree.Nodes[0] : clTree.Nodes[0].Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == strFolder));
            }
            m_clPanel.Ui(() => clTree.SelectedNode = clNode);
            return clForm;
        }

        /// <summary>
        /// Looks up the button by field name through Panel.Field, which walks the base types and
        /// throws ArgumentException for an unknown name.
        /// </summary>
        public static void PressAndAnswer(this Panel m_clPanel, FrmDataExchange clForm, string strButton, params Func<string, DialogResult>[] aclAnswers)
        {
            m_clPanel.PressAndAnswer((Control)Panel.Field(clForm, strButton), aclAnswers);
        }
    }

    /// <summary>The data exchange jobs that leave the program running.</summary>
    public class DataExchangeTests : IClassFixture<SystemSettingsPanel>
    {
        readonly Panel m_clPanel;

        public DataExchangeTests(SystemSettingsPanel clFixture)
        {
            m_clPanel = clFixture.clPanel;
        }

        [Fact]
        public void SlideShowPicturesAreReadFromAStickFolder()
        {
            // "1.png" starts with a digit, so it is the file that should get the S_ prefix.
            m_clPanel.Folder("Pictures", "1.png", "b.png");
            Directory.CreateDirectory("/Storage Card/dia");
            // old.png stands in for an earlier slide show; its absence after the read shows the
            // pictures were replaced.
            File.WriteAllText("/Storage Card/dia/old.png", "old");

            FrmDataExchange clForm = m_clPanel.OpenDataExchange("Pictures");
            // The read shows the resolution warning first (answered Yes), then the success message
            // (answered OK).
            m_clPanel.PressAndAnswer(clForm, "m_clButtonReadDiaShow", SettingsUi.Expect("strTextDiaShowResolutionWarning", DialogResult.Yes),
                SettingsUi.Expect("strTextDiaShowReadSuccesfully", DialogResult.OK));
            // Back to the home page, so that the next OpenDataExchange starts from the page it
            // expects.
            m_clPanel.Ui(() => m_clPanel.Touch(SettingsUi.Home(clForm)));

            // the slide show's pictures are replaced; a name that starts with a digit gets the prefix S_
            Assert.Equal(new[] { "S_1.png", "b.png" }, Directory.GetFiles("/Storage Card/dia").Select(Path.GetFileName).OrderBy(s => s, StringComparer.Ordinal));
            Assert.Equal("1.png", File.ReadAllText("/Storage Card/dia/S_1.png"));
            // The recorded exceptions serve as the failure message, so a failing run shows them.
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }

        [Fact]
        public void ConfigurationIsWrittenOntoAStickFolderThatHeldAFile()
        {
            // A file already in the folder makes the write ask before overwriting.
            string strFolder = m_clPanel.Folder("Export", "OLD.TXT");

            FrmDataExchange clForm = m_clPanel.OpenDataExchange("Export");
            // OK on the "not empty" dialog lets the write go ahead; the later asserts show the old
            // content is removed.
            m_clPanel.PressAndAnswer(clForm, "m_clButtonWriteConfiguration", SettingsUi.Expect("strTextDestinationPathNotEmpty", DialogResult.OK),
                SettingsUi.Expect("strTextConfigurationWrittenToUsb", DialogResult.OK));
            m_clPanel.Ui(() => m_clPanel.Touch(SettingsUi.Home(clForm)));

            string[] astrFiles = Directory.GetFiles(strFolder).Select(Path.GetFileName).ToArray();
            Assert.Contains("config.hex", astrFiles);
            Assert.Contains("hashtable.xml", astrFiles);
            Assert.DoesNotContain("OLD.TXT", astrFiles);
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }

        [Fact]
        public void SlideShowPicturesAreWrittenOntoAStickFolder()
        {
            string strFolder = m_clPanel.Folder("Slides");
            // Earlier tests in this class may have left S_1.png and b.png here, so the folder is
            // emptied to hold exactly a.png and c.png.
            if (Directory.Exists("/Storage Card/dia"))
                Directory.Delete("/Storage Card/dia", true);
            Directory.CreateDirectory("/Storage Card/dia");
            File.WriteAllText("/Storage Card/dia/a.png", "picture a");
            File.WriteAllText("/Storage Card/dia/c.png", "picture c");

            FrmDataExchange clForm = m_clPanel.OpenDataExchange("Slides");
            m_clPanel.PressAndAnswer(clForm, "m_clButtonWriteDiaShow", SettingsUi.Expect("strTextDiaShowPicturesStored", DialogResult.OK));
            m_clPanel.Ui(() => m_clPanel.Touch(SettingsUi.Home(clForm)));

            Assert.Equal(new[] { "a.png", "c.png" }, Directory.GetFiles(strFolder).Select(Path.GetFileName).OrderBy(s => s, StringComparer.Ordinal));
            Assert.Equal("picture a", File.ReadAllText(Path.Combine(strFolder, "a.png")));
            Assert.Equal("picture c", File.ReadAllText(Path.Combine(strFolder, "c.png")));
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }

        [Fact]
        public void WritingRefusesTheStickAndLeavesAFolderWhoseOverwriteIsCancelled()
        {
            string strFolder = m_clPanel.Folder("Backup", "OLD.TXT");
            // Both write jobs must refuse the stick itself and keep the folder when the overwrite
            // is cancelled.
            foreach (string strButton in new[] { "m_clButtonWriteConfiguration", "m_clButtonWriteDiaShow" })
            {
                // null selects the root node, the stick itself, which the write refuses as a
                // destination.
                FrmDataExchange clForm = m_clPanel.OpenDataExchange(null);
                m_clPanel.PressAndAnswer(clForm, strButton, SettingsUi.Expect("strTextInvalidDestinationPath", DialogResult.OK));
                m_clPanel.Ui(() => m_clPanel.Touch(SettingsUi.Home(clForm)));

                clForm = m_clPanel.OpenDataExchange("Backup");
                // Cancel on the "not empty" dialog must leave the folder untouched.
                m_clPanel.PressAndAnswer(clForm, strButton, SettingsUi.Expect("strTextDestinationPathNotEmpty", DialogResult.Cancel));
                m_clPanel.Ui(() => m_clPanel.Touch(SettingsUi.Home(clForm)));
            }
            // After both buttons have been tried twice each, OLD.TXT is still the only file.
            Assert.Equal(new[] { "OLD.TXT" }, Directory.GetFiles(strFolder).Select(Path.GetFileName));
            Assert.True(m_clPanel.strExceptions() == "", m_clPanel.strExceptions());
        }
    }

    /// <summary>Reading a configuration ends the program (the watchdog restarts it): a process of its own.</summary>
    public class DataExchangeReadTests : IClassFixture<SystemSettingsPanel>
    {
        /// <summary>
        /// The whole fixture is kept, not just its panel, because the test counts the watchdog's
        /// messages.
        /// </summary>
        readonly SystemSettingsPanel m_clFixture;

        public DataExchangeReadTests(SystemSettingsPanel clFixture)
        {
            m_clFixture = clFixture;
        }

        [Fact]
        public void ConfigurationIsReadFromAStickFolderThenTheWatchdogRestarts()
        {
            Panel clPanel = m_clFixture.clPanel;
            // The returned text is compared with the installed hashtable.xml once the read has
            // finished.
            string strHashTable = CommissioningPageTests.MakeStick(clPanel.strDirectory);

            FrmDataExchange clForm = clPanel.OpenDataExchange("Configuration");
            // Only the start of the dialog's text is checked.
            clPanel.PressAndAnswer(clForm, "m_clButtonReadConfiguration", SettingsUi.Expect(null, DialogResult.OK, s => Assert.StartsWith("strTextConfigurationRead", s)));

            // Waits up to 20000 ms for exactly one force message to reach the watchdog.
            Assert.True(DeviceStartTests.WaitFor(() => m_clFixture.clWatchdog.Count(WatchdogMessages.csdwForce) == 1, 20000));
            Assert.Equal(strHashTable, File.ReadAllText("/Application Data/Eib/EtsPlugIn/hashtable.xml"));
            Assert.True(clPanel.strExceptions() == "", clPanel.strExceptions());
        }
    }
}
