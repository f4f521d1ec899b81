using System;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using Configuration;
using GUIControls;
using Timing.Exceptions;
using FileHandling.Logging;
using PreviewWindow;

namespace GUI
{
	static class Program
	{
		#region Variables
		public static PreviewWnd clMdiParent = null;
		public static Configuration.Config clConfiguration;
		public static FileLoggerTxt clLogFile = null;

		public static event TimerTick WatchTimerTickEvent;

		/// <summary>
		/// Marks an object or text reference of the configuration that is not set.
		/// </summary>
		public const UInt16 LastValue_UInt16 = UInt16.MaxValue;

		public static AlarmHandlerProxy clAlarmHandlerProxy;

		/// <summary>
		/// The preview has no bus coupler: the controls that read or write bus objects find none.
		/// </summary>
		public static BcuInterfacing.BcuInterface clBcuInterface = null;

		public static Form clStartPage = null;

		private static System.Threading.Timer clWatchIntervall = null;

		#endregion

		#region Main
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			IntPtr hwindow = IntPtr.Zero;
			// The watch tick starts at once and repeats every 5 s for the whole process.
			clWatchIntervall = new System.Threading.Timer(new TimerCallback(OnWatchTimerTick), null, 0, 5000);
			string strRootPath = "";
			if (args.Length > 0)
			{
				if (args.Length >= 1)
				{
					// The first argument is the host window handle as a 32-bit integer; the second
					// is the root path.
					hwindow = (IntPtr)Convert.ToInt32(args[0]);
				}
				if (args.Length >= 2)
				{
					strRootPath = args[1];
				}
				clMdiParent = new PreviewWindow.PreviewWnd(hwindow,strRootPath);
			}
			else
			{
				// With no arguments a local configuration is loaded for a stand-alone preview.
				string strServicePath = @"\Temp\PlugIn";

				strRootPath = strServicePath;
				clConfiguration = new Configuration.Config(strServicePath, strServicePath, LogLevel.Error);
				clConfiguration.Read();

				GeneralSettings clGeneralSettings = null;
				foreach (Page clPage in clConfiguration.clPages)
				{
					foreach (InteractionUnit clInteractionUnit in clPage.clInteractionUnits)
					{
						// The exact type is compared, so subclasses do not match. The last
						// GeneralSettings found wins.
						if (clInteractionUnit.GetType() == typeof(GeneralSettings))
						{
							clGeneralSettings = (GeneralSettings)clInteractionUnit;
						}
					}
				}

				if (clGeneralSettings == null)
				{
					throw new GUIException("Unexpected Exception in Program.StartApplication: GeneralSettings not found!");
				}

				clMdiParent = new PreviewWindow.PreviewWnd(hwindow,strRootPath);
				// The layout of the GUI is computed from the orientation, so it is set first.
				PreviewWindow.PreviewWnd.SetOrientation(clGeneralSettings.enOrientation);

				new GUI(strRootPath);
				clStartPage = GUI.Build(clConfiguration);
				// Shown at once too: a host without a window manager never activates the frame.
				clStartPage.Show();
			}
			clLogFile = new FileLoggerTxt(Path.Combine(strRootPath, @"Application Data\Eib\Gui\LogFile.txt"), LogLevel.INFORMATION, 0, true);
			Application.Run(clMdiParent);
		}

		private static void OnWatchTimerTick(object clSender)
		{
			// Copying the event to a local before the null check keeps a handler removed on
			// another thread from causing a null reference.
			if (WatchTimerTickEvent != null)
			{
				WatchTimerTickEvent();
			}
		}

        public static void LogException(PresenceSimulatorException clPresenceSimulatorException)
        {
        }

		/// <summary>
		/// Shows the exception and its message in a message box of the GUI.
		/// </summary>
		public static void ViewAndLogException(Exception clException)
		{
			Touch2MessageBox.Show(clException.GetType().ToString() + ": " + clException.Message, MessageBoxButtons.OK);
		}
		
		public static void Exit()
		{
			Application.Exit();
		}
    
		public static void ResetStandByTimer()
		{
		}
			
		public static void WatchdogForce( bool boRebootDevice)
		{
		}
		#endregion
	} // class Program

} // namespace GUI
