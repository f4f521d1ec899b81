using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlarmHandling;
using BcuInterfacing;
using Configuration;
using FileHandling.Logging;
using GUI;
using Locking;
using Logic;
using TableManagement;
using Tests.Bus;
using Tests.Configuration;
using Timing;
using VisualStateInterface;

namespace Tests.Pages
{
    /// <summary>
    /// The device program behind its start checks, as GUI.Program.StartApplication joins it once they
    /// pass: the modules on a configuration image (with the sample's skin in System\) and the BCU
    /// stand-in, GUI.Build, then the start page run by Application.Run on the thread "GUI".
    /// Built once per test class: the program's classes keep their links in static members.
    /// </summary>
    public sealed class Panel : IDisposable
    {
        public readonly string strDirectory;
        public readonly string strEtsPlugIn;
        public BcuStandInFixture clBcu;
        public Process clBrowser;
        public Exception clStartException;
        readonly Thread m_clStartThread;
        readonly Thread m_clGuiThread;
        readonly ManualResetEvent m_clStarted = new ManualResetEvent(false);
        public Form clStartPage;
        public readonly List<Exception> clExceptions = new List<Exception>();
        ThreadExceptionEventHandler m_clThreadException;

        /// <param name="aabPages">the image's pages after the general page (general settings and users)</param>
        public Panel(byte[][] aabGeneral, byte[][] aabPages, params string[] astrObjectsOnBus)
        {
            strDirectory = Path.Combine(Path.GetTempPath(), "Panel" + Guid.NewGuid().ToString("N"));
            strEtsPlugIn = Path.Combine(strDirectory, "EtsPlugIn");
            CopyDirectory(Path.Combine(strRepository(), "sample", "EtsPlugIn", "System"), Path.Combine(strEtsPlugIn, "System"));
            List<byte[]> clBlocks = new List<byte[]>();
            clBlocks.Add(ConfigImage.abPage((byte)ParamDesc.PageGeneric, ConfigImage.cwNoText, 1, aabGeneral));
            clBlocks.AddRange(aabPages);
            ConfigImage.strWrite(strEtsPlugIn, 0x0202, 0, clBlocks.ToArray());
            ConfigImage.Text(strEtsPlugIn, 1, 0x0000, "en=English");
            foreach (KeyValuePair<ushort, string> clText in clTexts)
            {
                ConfigImage.Text(strEtsPlugIn, 1, clText.Key, clText.Value);
            }
            File.WriteAllText(Path.Combine(strEtsPlugIn, "tables_i.hex"), strTables());

            // the browser the program starts (stand-in stubs/MNBrowser on the default port of BrowserInterface) and its empty page
            Directory.CreateDirectory(@"\Program Files\MNBrowser");
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Panel).Assembly.Location), "MNBrowser.exe"), @"\Program Files\MNBrowser\MNBrowser.exe", true);
            Directory.CreateDirectory(@"\Application Data\Eib\BrowserInterfacing");
            File.WriteAllText(@"\Application Data\Eib\BrowserInterfacing\EmptyBrowserPage.txt", "about:blank");
            // started here before, as on the device where it is up at once (the program waits 100 ms); the
            // program's own copy then finds the port taken and ends
            clBrowser = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Path.GetDirectoryName(typeof(Panel).Assembly.Location), "MNBrowser.exe") + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            clBrowser.StandardOutput.ReadLine();

            clBcu = new BcuStandInFixture();
            foreach (string strObject in astrObjectsOnBus)
            {
                clBcu.Command("set " + strObject);
            }

            Set("clLogFile", new FileLoggerTxt(Path.Combine(strDirectory, "LogFile.txt"), LogLevel.Verbose));
            // The start window, as Main creates it, carries the start thread's messages.
            m_clStartThread = new Thread(delegate()
            {
                DebugStartWindow clStartUpWindow = new DebugStartWindow(Get<FileLoggerTxt>("clLogFile"));
                Set("clStartUpWindow", clStartUpWindow);
                Set("clStartPage", clStartUpWindow);
                m_clGuiThread.Start();
                Application.Run(clStartUpWindow);
            });
            m_clGuiThread = new Thread(StartApplication);
            m_clGuiThread.Name = "GUI";
            m_clStartThread.IsBackground = true;
            m_clGuiThread.IsBackground = true;
            m_clStartThread.Start();
            if (!m_clStarted.WaitOne(30000) || clStartException != null)
            {
                Exception clException = clStartException;
                string strLog = File.ReadAllText(Path.Combine(strDirectory, "LogFile.txt"));
                Dispose();
                throw new InvalidOperationException("The panel did not start: " + strLog, clException);
            }
            EndStartWindowLoop();
        }

        /// <summary>Program.StartApplication's part after the checks, on the BCU stand-in.</summary>
        void StartApplication()
        {
            try
            {
                Config clConfiguration = new Config(strEtsPlugIn, Path.Combine(strDirectory, "Configuration"), LogLevel.Off);
                BcuInterface clBcuInterface = new BcuInterface(clBcu.PortName, 115200, Path.Combine(strDirectory, "BcuInterfacing"), LogLevel.Off);
                Set("clConfiguration", clConfiguration);
                Set("clBcuInterface", clBcuInterface);
                clBcuInterface.Open();
                clConfiguration.Read();
                GUI.GUI.enDisplayOrientation = DisplayOrientation.Landscape;
                new GUI.GUI(strEtsPlugIn);

                TableManager clTableManager = new TableManager(Path.Combine(strEtsPlugIn, "tables_i.hex"), Path.Combine(strDirectory, "TableManagement"), LogLevel.Off);
                VisualStateInterface.StateMachine clStateMachine = new VisualStateInterface.StateMachine(clConfiguration, clBcuInterface, clTableManager, Path.Combine(strDirectory, "VisualStateInterface"), LogLevel.Off);
                clStateMachine.OnExceptionOccured += Record;
                AlarmHandler clAlarmHandler = new AlarmHandler(clConfiguration, clBcuInterface, Path.Combine(strDirectory, "AlarmHandling"), LogLevel.Off);
                clAlarmHandler.OnExceptionOccured += Record;
                LogicGateManager clLogicGateManager = new LogicGateManager(clConfiguration, clBcuInterface, clTableManager, Path.Combine(strDirectory, "Logic"), LogLevel.Off);
                TimerHandler clTimerHandler = new TimerHandler(clConfiguration, clBcuInterface, clTableManager, clStateMachine, Path.Combine(strDirectory, "TimerHandler"), LogLevel.Off);
                clTimerHandler.OnExceptionOccured += Record;
                PresenceSimulator clPresenceSimulator = new PresenceSimulator(clConfiguration, clBcuInterface, Path.Combine(strDirectory, "PresenceSimulator"), LogLevel.Off);
                clPresenceSimulator.OnExceptionOccured += Record;
                LockModuleManager clLockModuleManager = new LockModuleManager(clConfiguration, clBcuInterface, clTableManager, Path.Combine(strDirectory, "Locking"), LogLevel.Off);
                // TemperatureControl.Thermostat is internal to the program
                Type tThermostat = typeof(GUI.GUI).Assembly.GetType("TemperatureControl.Thermostat");
                object clThermostat = Activator.CreateInstance(tThermostat, clConfiguration, clBcuInterface, Path.Combine(strDirectory, "Thermostat"), LogLevel.Off);
                EventInfo clEvent = tThermostat.GetEvent("ExceptionOccured", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                clEvent.AddEventHandler(clThermostat, Delegate.CreateDelegate(clEvent.EventHandlerType, this, "Record"));
                Set("clTableManager", clTableManager);
                Set("clStateMachine", clStateMachine);
                Set("clAlarmHandler", clAlarmHandler);
                Set("clLogicGateManager", clLogicGateManager);
                Set("clTimerHandler", clTimerHandler);
                Set("clPresenceSimulator", clPresenceSimulator);
                Set("clLockModuleManager", clLockModuleManager);
                Set("clThermostat", clThermostat);
                BusinessLogic.BusinessLogic clBusinessLogic = new BusinessLogic.BusinessLogic();
                clBusinessLogic.OnBusinessLogicException += Record;
                Set("clBusinessLogic", clBusinessLogic);

                clStartPage = GUI.GUI.Build(clConfiguration);
                Set("clStartPage", clStartPage);
                clBusinessLogic.Init();
                Set("clBrowserNavigation", new BrowserNavigation());

                clStateMachine.Init();
                clTableManager.Init();
                clAlarmHandler.Init();
                clLogicGateManager.Init();
                clTimerHandler.Init();
                clPresenceSimulator.Init();
                clLockModuleManager.Init();
                tThermostat.GetMethod("Init", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(clThermostat, null);
                GUI.GUI.boInitialized = true;
                Get<DebugStartWindow>("clStartUpWindow").Hide();
                clStartPage.Shown += delegate { m_clStarted.Set(); };
                // a fault in a paint or event handler is recorded, where the runtime would show it in a dialog
                m_clThreadException = delegate(object sender, ThreadExceptionEventArgs e) { Record(new Exception(sender + "", e.Exception)); };
                Application.ThreadException += m_clThreadException;
                Application.Run(clStartPage);
            }
            catch (Exception clException)
            {
                clStartException = clException;
                m_clStarted.Set();
            }
        }

        /// <summary>The program's class GUI.Program (internal): its static members by name.</summary>
        public static readonly Type tProgram = typeof(GUI.GUI).Assembly.GetType("GUI.Program");

        public static void Set(string strName, object clValue)
        {
            tProgram.GetField(strName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, clValue);
        }

        public static T Get<T>(string strName)
        {
            return (T)tProgram.GetField(strName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        public static object Call(string strName, params object[] aclArguments)
        {
            return tProgram.GetMethod(strName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, aclArguments);
        }

        void Record(Exception clException)
        {
            lock (clExceptions)
            {
                clExceptions.Add(clException);
            }
        }

        /// <summary>The exceptions the modules and UiLater reported, with their inner ones.</summary>
        public string strExceptions()
        {
            StringBuilder clText = new StringBuilder();
            lock (clExceptions)
            {
                foreach (Exception clException in clExceptions)
                {
                    clText.Append(clException.ToString()).Append("\n");
                }
            }
            return clText.ToString();
        }

        /// <summary>Runs clAction on the thread "GUI" and waits for it.</summary>
        public void Ui(Action clAction)
        {
            clStartPage.Invoke(clAction);
        }

        /// <summary>Runs clAction on the thread "GUI" without waiting (for one that opens a modal dialog).</summary>
        public void UiLater(Action clAction)
        {
            clStartPage.BeginInvoke(new Action(delegate
            {
                try
                {
                    clAction();
                }
                catch (Exception clException)
                {
                    Record(clException);
                }
            }));
        }

        /// <summary>A touch on a control: mouse down, then up, at the point (x, y) of the control.</summary>
        public void Touch(Control clControl, int x = 5, int y = 5)
        {
            MouseEventArgs clArgs = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            Raise(clControl, "OnMouseDown", clArgs);
            Raise(clControl, "OnMouseUp", clArgs);
        }

        public static void Raise(Control clControl, string strMethod, EventArgs clArgs)
        {
            typeof(Control).GetMethod(strMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(clControl, new object[] { clArgs });
        }

        /// <summary>
        /// Touches clControl on the thread "GUI" where that opens a modal dialog of type T, and has
        /// clAction handle the dialog from within its own loop (a timer there: an Invoke from
        /// outside into a modal loop is not always answered under Mono). Waits until clAction ran.
        /// </summary>
        public void TouchIntoDialog<T>(Control clControl, Action<T> clAction, string strEvent = null) where T : Form
        {
            ManualResetEvent clDone = new ManualResetEvent(false);
            UiLater(delegate
            {
                System.Windows.Forms.Timer clTimer = new System.Windows.Forms.Timer();
                clTimer.Interval = 200;
                clTimer.Tick += delegate
                {
                    foreach (Form clForm in Application.OpenForms)
                    {
                        if (clForm is T && clForm.Visible)
                        {
                            clTimer.Stop();
                            try
                            {
                                clAction((T)clForm);
                            }
                            catch (Exception clException)
                            {
                                Record(clException);
                            }
                            clDone.Set();
                            return;
                        }
                    }
                };
                clTimer.Start();
                if (strEvent == null)
                {
                    Touch(clControl);
                }
                else
                {
                    Raise(clControl, strEvent, EventArgs.Empty);
                }
            });
            if (!clDone.WaitOne(10000))
            {
                throw new TimeoutException("no form " + typeof(T).Name + ": " + strExceptions());
            }
        }

        /// <summary>The controls of a form of type T, in depth.</summary>
        public static List<T> Find<T>(Control clParent) where T : Control
        {
            List<T> clFound = new List<T>();
            foreach (Control clControl in clParent.Controls)
            {
                if (clControl is T)
                {
                    clFound.Add((T)clControl);
                }
                clFound.AddRange(Find<T>(clControl));
            }
            return clFound;
        }

        public static object Field(object clObject, string strName)
        {
            for (Type clType = clObject.GetType(); clType != null; clType = clType.BaseType)
            {
                FieldInfo clField = clType.GetField(strName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (clField != null)
                {
                    return clField.GetValue(clObject);
                }
            }
            throw new ArgumentException(strName);
        }

        /// <summary>A page block with its parent, shortcut bar and password user.</summary>
        public static byte[] abPage(ParamDesc enParamDesc, ushort wCaption, ushort wPageID, ushort wParentPageID, bool boShortcutBar,
            ushort wPasswordUser, params byte[][] aabChildren)
        {
            byte[] abPayload = { 1, (byte)(wPageID >> 8), (byte)wPageID, (byte)(wParentPageID >> 8), (byte)wParentPageID,
                (byte)(boShortcutBar ? 1 : 0), (byte)(wPasswordUser != 0xFFFF ? 1 : 0), (byte)(wPasswordUser >> 8), (byte)wPasswordUser };
            return ConfigImage.abBlock((byte)enParamDesc, wCaption, abPayload, aabChildren);
        }

        /// <summary>A button (block size 39): function, philosophy, target page, objects.</summary>
        public static byte[] abButton(ButtonFunction enFunction, ushort wExternal, ushort wDestinationPageID = 0xFFFF,
            ButtonControlPhilosophy enPhilosophy = ButtonControlPhilosophy.OneButton, byte bValue = 0, ushort wBrowserLink = 0xFFFF)
        {
            List<byte> clPayload = new List<byte> { 1 };
            for (int i = 0; i < 16; i++)
            {
                clPayload.Add(0xFF);
            }
            clPayload.AddRange(new byte[] { 0, (byte)enPhilosophy, (byte)enFunction, bValue, 0, (byte)(wDestinationPageID >> 8), (byte)wDestinationPageID,
                (byte)(wBrowserLink >> 8), (byte)wBrowserLink, 1, 0, 0xFF, 0xFF, 0, 0,
                (byte)(wExternal >> 8), (byte)wExternal, 0xFF, 0xFF });
            return ConfigImage.abBlock((byte)ParamDesc.Button, ConfigImage.cwNoText, clPayload.ToArray());
        }

        /// <summary>
        /// General settings (block size 486) on language 1 with the start page: fonts 11/14/18, twelve
        /// elements, full brightness, no stand-by, no optional objects, no system passwords; texts none.
        /// aiSettings: pairs of payload offset and byte (e.g. 30, 0 = stand-by mode display off).
        /// </summary>
        public static byte[] abGeneralSettings(ushort wStandardPageID, params int[] aiSettings)
        {
            byte[] abBlock = Tests.Configuration.ConfigImage.abGeneralSettings(1, wStandardPageID);
            const int ciPayload = 5;
            for (int i = 8; i < 95; i++)
            {
                abBlock[ciPayload + i] = 0;
            }
            abBlock[ciPayload + 109] = 0;
            abBlock[ciPayload + 114] = 0;
            int[] aiDefaults = { 20, 0xFF, 21, 0xFF, 22, 11, 24, 14, 26, 18, 29, 100, 30, (int)StandByMode.NoStandBy, 31, 1, 32, 50, 33, 0xFF, 34, 0xFF,
                35, 5, 38, 0xFF, 39, 0xFF, 42, 0xFF, 43, 0xFF, 46, 30, 48, 50 };
            for (int i = 0; i < aiDefaults.Length; i += 2)
            {
                abBlock[ciPayload + aiDefaults[i]] = (byte)aiDefaults[i + 1];
            }
            for (int i = 0; i < aiSettings.Length; i += 2)
            {
                abBlock[ciPayload + aiSettings[i]] = (byte)aiSettings[i + 1];
            }
            return abBlock;
        }

        /// <summary>A password user (block size 9).</summary>
        public static byte[] abPasswordUser(ushort wUserID, uint dwPassword)
        {
            return ConfigImage.abBlock((byte)ParamDesc.PasswordUser, ConfigImage.cwNoText, new byte[] { (byte)(wUserID >> 8), (byte)wUserID,
                (byte)(dwPassword >> 24), (byte)(dwPassword >> 16), (byte)(dwPassword >> 8), (byte)dwPassword });
        }

        /// <summary>tables_i.hex as the state machine tests write it (one group address of two internal objects).</summary>
        static string strTables()
        {
            StringBuilder clHex = new StringBuilder();
            foreach (byte[] abRecord in new byte[][] { new byte[] { 0x08, 0x00, 0x09, 0x00 }, new byte[] { 0x08, 0x02, 0x0A, 0x00 },
                new byte[] { 0x08, 0x04, 0x0B, 0x00 }, new byte[] { 0x09, 0x00, 0x00, 0x01, 0x08, 0x01 },
                new byte[] { 0x0A, 0x00, 0x00, 0x02, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x01 },
                new byte[] { 0x0B, 0x00, 0x00, 0x02, 0x0C, 0x00, 0x0C, 0x01, 0x5C, 0x00, 0x0C, 0x02, 0x5C, 0x00 } })
            {
                int iSum = abRecord.Length - 2;
                clHex.Append(':').Append((abRecord.Length - 2).ToString("X2"));
                for (int i = 0; i < abRecord.Length; i++)
                {
                    clHex.Append(abRecord[i].ToString("X2"));
                    iSum += abRecord[i];
                    if (i == 1)
                    {
                        clHex.Append("00");
                    }
                }
                clHex.Append(((byte)-iSum).ToString("X2")).Append("\r\n");
            }
            return clHex.Append(":00000001FF\r\n").ToString();
        }

        public static string strRepository()
        {
            string strPath = Path.GetDirectoryName(typeof(Panel).Assembly.Location);
            while (!Directory.Exists(Path.Combine(strPath, "sample")))
            {
                strPath = Path.GetDirectoryName(strPath);
            }
            return strPath;
        }

        static void CopyDirectory(string strSource, string strDestination)
        {
            Directory.CreateDirectory(strDestination);
            foreach (string strFile in Directory.GetFiles(strSource))
            {
                File.Copy(strFile, Path.Combine(strDestination, Path.GetFileName(strFile)));
            }
            foreach (string strChild in Directory.GetDirectories(strSource))
            {
                CopyDirectory(strChild, Path.Combine(strDestination, Path.GetFileName(strChild)));
            }
        }

        public void Dispose()
        {
            try
            {
                ((BrowserInterfacing.BrowserInterface)Field(Get<BrowserNavigation>("clBrowserNavigation"), "m_clBrowserInterface")).Shutdown();
            }
            catch (Exception)
            {
            }
            // the program's static timers (stand-by, watchdog, minute tick...) would fire on the next panel
            foreach (FieldInfo clField in tProgram.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                if (clField.FieldType == typeof(System.Threading.Timer) && clField.GetValue(null) != null)
                {
                    ((System.Threading.Timer)clField.GetValue(null)).Dispose();
                    clField.SetValue(null, null);
                }
            }
            if (m_clThreadException != null)
            {
                Application.ThreadException -= m_clThreadException;
            }
            // both message loops end (a loop ended before, e.g. by EndStartWindowLoop, is not asked again)
            foreach (KeyValuePair<Thread, Form> clLoop in new Dictionary<Thread, Form> { { m_clGuiThread, clStartPage },
                { m_clStartThread, Get<DebugStartWindow>("clStartUpWindow") } })
            {
                try
                {
                    if (clLoop.Key.IsAlive && clLoop.Value != null && clLoop.Value.IsHandleCreated)
                    {
                        clLoop.Value.BeginInvoke(new Action(Application.ExitThread));
                    }
                }
                catch (Exception)
                {
                }
                if (clLoop.Key.ThreadState != System.Threading.ThreadState.Unstarted)
                {
                    clLoop.Key.Join(10000);
                }
            }
            // the links the next panel sets anew, or a form of its own only if they are empty
            foreach (string strName in new[] { "clStartPage", "clStartUpWindow", "clFrmStandBy", "clFrmSystemSettings", "clAlarmHandlerProxy",
                "clBrowserNavigation" })
            {
                Set(strName, null);
            }
            Set("m_hWatchDogMessageReceiver", IntPtr.Zero);
            Set("boCommissioningInProgress", false);
            // the handlers of the program's static events (business logic, pages' minute tick) of this panel
            foreach (Type tType in tProgram.Assembly.GetTypes())
            {
                foreach (FieldInfo clField in tType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(clField.FieldType) && !clField.Name.Contains("<") && !tType.Name.Contains("<") && !clField.IsInitOnly)
                    {
                        clField.SetValue(null, null);
                    }
                }
            }
            GUI.GUI.boInitialized = false;
            if (Get<BcuInterface>("clBcuInterface") != null)
            {
                Get<BcuInterface>("clBcuInterface").Dispose();
            }
            clBcu.Dispose();
            if (!clBrowser.HasExited)
            {
                clBrowser.Kill();
            }
            try
            {
                Directory.Delete(strDirectory, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>Texts of language 1 by reference, written into the image of each panel started after (none by default).</summary>
        public static readonly Dictionary<ushort, string> clTexts = new Dictionary<ushort, string>();

        /// <summary>
        /// Runs clAction on the thread "GUI" and handles the dialogs (BaseDialog) it opens, in turn, each
        /// with the next of aclAnswers, from within their own loops (see TouchIntoDialog); waits until
        /// all are handled.
        /// </summary>
        public void AnswerDialogs(Action clAction, params Action<BaseDialog>[] aclAnswers)
        {
            ManualResetEvent clDone = new ManualResetEvent(false);
            List<Form> clAnswered = new List<Form>();
            UiLater(delegate
            {
                System.Windows.Forms.Timer clTimer = new System.Windows.Forms.Timer();
                clTimer.Interval = 200;
                clTimer.Tick += delegate
                {
                    foreach (Form clForm in new List<Form>(Application.OpenForms.Cast<Form>()))
                    {
                        if (clForm is BaseDialog && clForm.Visible && !clAnswered.Contains(clForm))
                        {
                            clAnswered.Add(clForm);
                            if (clAnswered.Count == aclAnswers.Length)
                            {
                                clTimer.Stop();
                            }
                            try
                            {
                                aclAnswers[clAnswered.Count - 1]((BaseDialog)clForm);
                            }
                            catch (Exception clException)
                            {
                                Record(clException);
                            }
                            if (clAnswered.Count == aclAnswers.Length)
                            {
                                clDone.Set();
                            }
                            return;
                        }
                    }
                };
                clTimer.Start();
                clAction();
            });
            if (!clDone.WaitOne(15000))
            {
                throw new TimeoutException(clAnswered.Count + " of " + aclAnswers.Length + " dialogs: " + strExceptions());
            }
        }

        /// <summary>A touch on the dialog's button that gives enResult.</summary>
        public static void Answer(BaseDialog clDialog, DialogResult enResult)
        {
            Raise(Find<GUIControls.GUIGenericButton>(clDialog).First(b => b.enDialogResult == enResult), "OnClick", EventArgs.Empty);
        }

        /// <summary>
        /// Ends the message loop of the (hidden) start window, once the start page stands: Mono's X11 driver lets a second UI thread
        /// take the expose event that a dialog's scrolling waits for, which hangs the dialog.
        /// </summary>
        public void EndStartWindowLoop()
        {
            if (m_clStartThread.IsAlive)
            {
                Get<DebugStartWindow>("clStartUpWindow").Invoke(new Action(Application.ExitThread));
                m_clStartThread.Join(10000);
            }
        }
    }
}
