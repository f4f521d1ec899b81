/*
 * Signals an FTP timeout and records the processing phase in which it happened. The phase-only
 * constructor takes its text from the "Message_Timeout_Generic" resource. The wrapping constructor
 * keeps the inner timeout's phase, so the phase survives when the exception is rethrown with a new
 * message.
 */
using System;
using System.Text;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Summary description for FtpTimeoutException.
	/// </summary>
	/// 
	public class FtpTimeoutException : Exception
	{
		// Private fields
		private ProcessingPhase	_phase;

		/// <summary>
		/// Processing phases in which a FTP timeout can occur
		/// </summary>
		public enum ProcessingPhase
		{
			Connect,
			Transfer,
			ProcessInit,
			ProcessProgress
		};

		public FtpTimeoutException(ProcessingPhase phase)
			:
			this(ResFactory.ResourceManager.GetString("Message_Timeout_Generic"), phase)
		{
		}

		public FtpTimeoutException(string message, ProcessingPhase phase)
			:
			base(message)
		{
			_phase = phase;
		}

		public FtpTimeoutException(string message, FtpTimeoutException clInnerException)
            : base(message, clInnerException)
		{
			// The inner exception is dereferenced here, so it must not be null.
			_phase = clInnerException.Phase;
		}

		#region Class Properties

		/// <summary>
		/// Returns the base message unchanged.
		/// </summary>
		public override string Message
		{
			get
			{
				return(base.Message);
			}
		}

		public ProcessingPhase Phase
		{
			get
			{
				return(_phase);
			}
		}

		#endregion
	}
}
