/*
 * Runs one file-system copy on a new thread and reports timed progress while it runs. The public
 * Copy stores its arguments in fields and starts a thread that executes the private Copy. A static
 * lock lets only one copy run at a time across all instances. A one-shot timer, re-armed on each
 * tick, raises ProgressIndication in 10-point steps until StopProgressTimer flags it stopped. All
 * events are raised on the worker or timer thread, not the caller's.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using DiskManagement;
using Configuration;

using GUIControls;

namespace GUI
{
	/// <summary>
	/// Copies files or directories on a worker thread and reports progress.
	/// </summary>
	internal class FileManagerProxy
	{
		#region Delegates
		public delegate void ExceptionOccuredDelegate(Exception clException);
		public delegate void ProgressIndicationDelegate(byte bProgress);
		public delegate void OperationCompletedDelegate();
		#endregion

		#region Constants
		private const byte		m_cbProgressStartValue		= 1;
		private const byte		m_cbProgressEndValue		= 100;
		private const int		m_csdwJobTime				= 10000;						// [ms]
		private const int		m_csdwNrOfProgressSteps		= 10;							// No Unit
		private const int		m_csdwProgressStepSize		= 10;							// [%]
		/// <summary>
		/// 10000 / 10 = 1000 ms between progress ticks.
		/// </summary>
		private const int		m_csdwProgressInterval		= m_csdwJobTime / m_csdwNrOfProgressSteps;	// [ms]
		#endregion

		#region Events
		public event ExceptionOccuredDelegate ExceptionOccured;
		public event ProgressIndicationDelegate ProgressIndication;
		public event OperationCompletedDelegate OperationCompleted;
		#endregion

		#region Global Variables
		private static object	m_clFileManagerAccessLock	= new object();
		Timer					m_clProgressIndicationTimer;
		Thread					m_clCopy;
		FileSystemInfo			m_clSourceItem;
		DirectoryInfo			m_clDestinationDirectory;
		bool					m_boOverwriteExisting;
		bool					m_boIgnoreWriteOnly;
		Byte					m_bProgress;
		private object			m_clProgressLock			= new object();
		bool					m_boProgressTimerStopped;
		#endregion
		
		public FileManagerProxy()
		{
		}

		public void Copy(System.IO.FileSystemInfo clSourceItem, System.IO.DirectoryInfo clDestinationDirectory, bool boOverwrite, bool boIgnoreReadOnly)
		{
			m_clSourceItem			= clSourceItem;
			m_clDestinationDirectory= clDestinationDirectory;
			m_boOverwriteExisting	= boOverwrite;
			m_boIgnoreWriteOnly		= boIgnoreReadOnly;

			m_clCopy = new Thread(new ThreadStart(Copy));
			m_clCopy.Start();
		}


		private void Copy()
		{
			lock(m_clFileManagerAccessLock)
			{
				try
				{
					m_bProgress = m_cbProgressStartValue;
					if(ProgressIndication != null)
						ProgressIndication(m_bProgress);
	
					// The timer is created under the progress lock, so the first tick cannot use
					// m_clProgressIndicationTimer before it is assigned. A period of -1 disables
					// repeating, and each tick re-arms the timer itself.
					lock(m_clProgressLock)
					{
						m_boProgressTimerStopped = false;
						m_clProgressIndicationTimer = new Timer(new TimerCallback(ProgressTimerTick), null, m_csdwProgressInterval, -1);
					}
					FileManager.Copy(m_clSourceItem, m_clDestinationDirectory, m_boOverwriteExisting, m_boIgnoreWriteOnly);
					StopProgressTimer();
					m_bProgress = m_cbProgressEndValue;

					if(ProgressIndication != null)
						ProgressIndication(m_bProgress);
				}
				catch(Exception clException)
				{
					ExceptionOccured(new GUIException("Copying Data failed!", clException));
				}
				finally
				{
					// Covers the exception path, where the stop inside the try block was skipped.
					StopProgressTimer();
					if(OperationCompleted != null)
						OperationCompleted();
				}
			}
		}

		private void StopProgressTimer()
		{
			lock(m_clProgressLock)
			{
				m_boProgressTimerStopped = true;
				if(m_clProgressIndicationTimer != null)
					m_clProgressIndicationTimer.Dispose();
			}
		}

		private void ProgressTimerTick(object clDummy)
		{
			lock(m_clProgressLock)
			{
				// A tick already waiting on the lock when the copy finishes returns here, so it
				// neither reports stale progress nor re-arms a disposed timer.
				if(m_boProgressTimerStopped)
					return;

				// Starting from 1, steps go 11, 21 ... 91. Then 91 + 10 = 101 is not below 100, so
				// progress is clamped to 100 and stays there on later ticks.
				if(m_bProgress + m_csdwProgressStepSize < m_cbProgressEndValue)
					m_bProgress += m_csdwProgressStepSize;
				else
					m_bProgress = m_cbProgressEndValue;

				if(ProgressIndication != null)
					ProgressIndication(m_bProgress);

				m_clProgressIndicationTimer.Change(m_csdwProgressInterval, -1);
			}
		}
	}
}
