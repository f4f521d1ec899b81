using System;

namespace GUI
{
	/// <summary>
	/// Exception type of the GUI.
	/// </summary>
	public class GUIException : UserExceptions.UserException
	{
		public GUIException(string strMessage)
			: base(strMessage)
		{
		}

		public GUIException(string strMessage, Exception clInnerException)
			: base(strMessage, clInnerException)
		{
		}
	}
}
