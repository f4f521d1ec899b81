using System;
using System.Runtime.CompilerServices;

using AsynchronousSupporting;
using Configuration;
using Timing;

namespace GUI
{
  /// <summary>
  /// Exception type of the GUI.
  /// </summary>
  public class GUIException : UserExceptions.UserException
  {
    /// <summary>
    /// Creates a new instance of the GUIException class. 
    /// </summary>
    public GUIException()
    {
    }

    /// <summary>
    /// Creates a new instance of the GUIException class with given exception message.
    /// </summary>
    /// <param name="message">Message of this exception instance.</param>
    public GUIException(string message)
      : base(message)
    {
    }

    /// <summary>
    /// Creates a new instance of the GUIException class with given message and inner exception.
    /// </summary>
    /// <param name="message">Message of this exception.</param>
    /// <param name="innerException">Inner exception.</param>
    public GUIException(string message,Exception innerException)
      :base(message,innerException)
    {
    }
  }

  #region *** PresenceSimulationProxy ***

  /// <summary>
  /// Class for interfacing a user interface to the PresenceSimulation
  /// </summary>
  internal class PresenceSimulationProxy
  {
    // event implements the delegate
    private PresenceSimulator.RuntimeModeIndicationEventHandler m_eventRuntimeModeIndication;
    /// <summary>
    /// Indicates the actual running mode started by the sampling, recording and playing thread.
    /// </summary>
    public event PresenceSimulator.RuntimeModeIndicationEventHandler RuntimeModeIndication
    {
      // The add and remove accessors are synchronized so that subscription changes from different
      // threads do not lose a handler while the delegate field is combined.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        m_eventRuntimeModeIndication += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        m_eventRuntimeModeIndication -= value;
      }
    }

    // event implements the delegate
    private CompleteDelegate m_eventStatisticsCompletedDelegate;
    public event CompleteDelegate StatisticsCompleted
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        m_eventStatisticsCompletedDelegate += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        m_eventStatisticsCompletedDelegate -= value;
      }
    }

    // event implements the delegate
    private AsynchronousExceptionDelegate m_eventAsynchronousException;
    public event AsynchronousExceptionDelegate AsynchronousExceptionOccured
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        m_eventAsynchronousException += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        m_eventAsynchronousException -= value;
      }
    }

    #region GetStatisticsDone
    /// <summary>
    /// Delegate to handle results of asyncronous function call, signal the end of GetStatistics method.
    /// </summary>
    private delegate void GetStatisticsCompletedDelegate();
    /// <summary>
    /// Runs when the asynchronous statistics call completes; the object array is cast to
    /// Statistic[], so the worker must return that exact array type or the cast throws and is
    /// routed to AsynchronousException.
    /// </summary>
    private void GetStatisticsDone(object[] aclStatistics)
    {
      try
      {
        // The field is read for the null check and read again for the call, so an unsubscribe on
        // another thread between the two reads could leave it null.
        if (m_eventStatisticsCompletedDelegate != null)
        {
          m_eventStatisticsCompletedDelegate((PresenceSimulator.Statistic[])aclStatistics);
        }
      }
      catch (Exception exc)
      {
        AsynchronousException(exc);
      }
    }
    #endregion

    #region AsynchronousException
    /// <summary>
    /// Handles asynchronous user exceptions.
    /// </summary>
    /// <param name="clException">Exception which has occurred.</param>
    private void AsynchronousException(Exception clException)
    {
      // With no subscriber registered, the exception is dropped without any report.
      if (m_eventAsynchronousException != null)
      {
        m_eventAsynchronousException(clException);
      }
    }
    #endregion

    // member variables
    PresenceSimulator m_clPresenceSimulator;

    #region PresenceSimulationProxy

    /// <summary>
    /// Requires Program.clPresenceSimulator to be created before any proxy; otherwise the handler
    /// assignment below throws.
    /// </summary>
    public PresenceSimulationProxy()
    {
      m_clPresenceSimulator = Program.clPresenceSimulator;

      // assign event of PresenceSimulator
      m_clPresenceSimulator.OnRuntimeModeIndication += new PresenceSimulator.RuntimeModeIndicationEventHandler(m_clPresenceSimulator_OnRuntimeModeIndication);
    }
    #endregion

    /// <summary>
    /// Gets actual statistics.
    /// </summary>
    public void aclGetStatistics()
    {
      // The statistics are fetched on the simulator's asynchronous path and reported through
      // StatisticsCompleted; no progress callback is supplied.
      BeginInvokeDelegate beginInvoke = new BeginInvokeDelegate(m_clPresenceSimulator.aclGetStatistics);
      CompleteDelegate complete = new CompleteDelegate(GetStatisticsDone);
      ProgressDelegate progress = null;
      AsynchronousExceptionDelegate exception = new AsynchronousExceptionDelegate(AsynchronousException);

      // Returns at once; results and errors arrive later through StatisticsCompleted and
      // AsynchronousExceptionOccured, possibly on another thread.
      m_clPresenceSimulator.BeginInvoke(beginInvoke, progress, complete, exception);
    }

    /// <summary>
    /// Returns actual set recording mode.
    /// </summary>
    /// <returns>Recording mode to store and to play.</returns>
    public RecordingMode enGetRecordingMode()
    {
      return m_clPresenceSimulator.enGetRecordingMode();
    }

    /// <summary>
    /// Clears PresenceSimulator recording files.
    /// </summary>
    public void RecordingFilesClear()
    {
      m_clPresenceSimulator.RecordingFilesClear();
    }

    /// <summary>
    /// Changes the actual running mode to the mode given.
    /// <para>Observers might be notified asynchronously via OnRuntimeModeIndication event</para>
    /// </summary>
    /// <param name="enMode">Mode to run.</param>
    public void RuntimeModeChange(PresenceSimulator.Mode enMode)
    {
      m_clPresenceSimulator.RuntimeModeChange(enMode);
    }

    /// <summary>
    /// Sets the recording mode.
    /// </summary>
    /// <param name="enRecordingMode">Recording mode to set.</param>
    public void SetRecordingMode(RecordingMode enRecordingMode)
    {
      m_clPresenceSimulator.SetRecordingMode(enRecordingMode);
    }

    /// <summary>
    /// Asynchronously reports the running modes set by the sampling respectively playing thread.
    /// </summary>
    /// <param name="enMode">Running mode set.</param>
    private void m_clPresenceSimulator_OnRuntimeModeIndication(PresenceSimulator.Mode enMode)
    {
      // call observer
      if (m_eventRuntimeModeIndication != null)
      {
        // Raised on the simulator's sampling, recording or playing thread, not the UI thread, so
        // subscribers that touch controls must marshal the call themselves.
        m_eventRuntimeModeIndication(enMode);
      }
    }
  }
  #endregion
}
