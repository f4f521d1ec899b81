using System;
using System.Threading;

using AsynchronousSupporting.Exceptions;

namespace AsynchronousSupporting
{
    /// <summary>
    /// The work that runs on the worker thread; it leaves its result in m_aclReturnData.
    /// </summary>
    public delegate void BeginInvokeDelegate(object[] aclInputData);

    /// <summary>
    /// Receives the data the work returned.
    /// </summary>
    public delegate void CompleteDelegate(object[] aclReturnData);

    /// <summary>
    /// Receives the progress of the work in percent.
    /// </summary>
    public delegate void ProgressDelegate(byte bProgress);

    /// <summary>
    /// Receives an exception that occured while the work ran.
    /// </summary>
    public delegate void AsynchronousExceptionDelegate(Exception clException);

    /// <summary>
    /// Base of classes whose methods can be called asynchronously: BeginInvoke runs the begin delegate on a
    /// worker thread and then hands its returned data to the complete delegate, or an exception to the
    /// exception delegate. One call runs at a time per instance.
    /// </summary>
    public class AsynchronousSupport
    {
        /// <summary>
        /// The data returned by the running work; handed to the complete delegate.
        /// </summary>
        protected object[] m_aclReturnData;

        /// <summary>
        /// The progress delegate of the running call (may be null).
        /// </summary>
        protected ProgressDelegate m_clProgress;

        /// <summary>
        /// The exception delegate of the running call (may be null).
        /// </summary>
        protected AsynchronousExceptionDelegate m_clAsynchronousException;

        /// <summary>
        /// Serializes the calls, since they share the fields above.
        /// </summary>
        private object m_clInvokeLock = new object();

        /// <summary>
        /// Runs clBeginInvoke with the input data on a worker thread and returns at once.
        /// </summary>
        public void BeginInvoke(BeginInvokeDelegate clBeginInvoke, ProgressDelegate clProgress, CompleteDelegate clComplete,
            AsynchronousExceptionDelegate clAsynchronousException, params object[] aclInputData)
        {
            if (clBeginInvoke == null)
            {
                throw new AsynchronousSupportException("There is not provided a valid begin invoke delegate.");
            }

            Thread clWorker = new Thread(delegate()
            {
                lock (m_clInvokeLock)
                {
                    m_aclReturnData = null;
                    m_clProgress = clProgress;
                    m_clAsynchronousException = clAsynchronousException;
                    try
                    {
                        clBeginInvoke(aclInputData);

                        if (clComplete != null)
                        {
                            clComplete(m_aclReturnData);
                        }
                    }
                    catch (Exception clException)
                    {
                        if (clAsynchronousException != null)
                        {
                            clAsynchronousException(new AsynchronousSupportException("Asynchronous call failed.", clException));
                        }
                    }
                    finally
                    {
                        m_clProgress = null;
                        m_clAsynchronousException = null;
                    }
                }
            });
            clWorker.IsBackground = true;
            clWorker.Start();
        }
    }
}
