using System;
using System.Windows.Forms;
using System.Threading;
using FileHandling.Logging;
using Configuration;

namespace GUI{
	#region Delegates
	/// <summary>
	/// Delegate for hooking up into the timer's Elapsed event.
	/// </summary>
	public delegate void TimerTick();
	/// <summary>
	/// Describes the delegate method for writing a log message in case of an exception
	/// </summary>
	/// <param name="clException">The exception to display</param>
	/// <returns>A string containing the message parsed to the log file</returns>
	public delegate string LogExceptionDelegate(Exception clException);
	/// <summary>
	/// Describes the delegate method for writing a log message and viewing an exception
	/// </summary>
	/// <param name="clException">The exception to display</param>
	public delegate void ViewAndLogExceptionDelegate(Exception clException);
	#endregion

	#region Enumerations
	/// <summary>
	/// Describes the orientation of the display
	/// </summary>
	public enum DisplayOrientation{
		/// <summary>
		/// The display is located in landscape mode
		/// </summary>
		Landscape = 0,
		/// <summary>
		/// The display is located in portrait mode
		/// </summary>
		Portrait = 1
	}

	/// <summary>
	/// Describes the string and font style located in the middle of the page title bar
	/// </summary>
	public enum FontSizeAndStyle{
		/// <summary>
		/// Small font height and style
		/// </summary>
		Small = 0,
		/// <summary>
		/// Medium font height and style
		/// </summary>
		Medium = 1,
		/// <summary>
		/// Large font height and style
		/// </summary>
		Large = 2
	}

	/// <summary>
	/// Describes the different types of system buttons located on the page title bar
	/// </summary>
	public enum SystemButtonType{
		/// <summary>
		/// Navigates to the start page.
		/// </summary>
		Home			= 0,
		/// <summary>
		/// Navigates to next upper page.
		/// </summary>
		Up				= 1,
		/// <summary>
		/// Navigates to the home of the current navigation.
		/// </summary>
		NavigationHome	= 2,
		/// <summary>
		/// Navigates to the formerly visited page
		/// </summary>
		Backward		= 3,
		/// <summary>
		/// The page will navigate forward. Forward is only possible if you navigate backward before.
		/// </summary>
		Forward			= 4,
		/// <summary>
		/// Navigates to the settings page.
		/// </summary>
		SystemSettings	= 5
	}

	/// <summary>
	/// Byte-backed; the value is used as a column index from 0 to 2.
	/// </summary>
	public enum DisplayColumn:byte{
		Left	= 0,
		Middle	= 1,
		Right	= 2
	}

	public enum ShortcutLocation{
		ShortcutBar		= 0,
		NavigationPage	= 1
	}

	/// <summary>
	/// Byte-backed so it can be stored compactly; values 0 to 2 are left to right.
	/// </summary>
	public enum ShortcutPosition:byte{
		Left	= 0,
		Middle	= 1,
		Right	= 2
	}
	#endregion

	/// <summary>
	/// Delegate for set the value of the Lock variable
	/// </summary>
	/// <param name="boLock">
	/// True if the server communication should be locked, false if it should be unlocked
	/// </param>
	delegate void SetLockInvokation(Boolean boLock);

	/// <summary>
	/// Delegate for setting the scene state
	/// </summary>
	/// <param name="enSceneInformation">
	/// The scene information to set
	/// </param>
	delegate void SetSceneStateInvokation(VisualStateInterface.SceneInformation enSceneInformation);

	/// <summary>
	/// Delegate for calling the method LongButtonPush and all further methods in the application call
	/// from a blocking KNX event
	/// </summary>
	delegate void LongButtonPushInvokation();

}
