using System;
using UserExceptions;

namespace Timing.Exceptions
{
    /// <summary>
    /// Zusammenfassung für TimerHandlerException.
    /// </summary>
    public class TimerHandlerException : UserException
    {
        #region Konstruktor
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public TimerHandlerException() { }
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        /// <param name="strMessage">Exceptionstring</param>
        public TimerHandlerException(string strMessage) : base(strMessage) { }
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        /// <param name="strMessage">Exceptionstring</param>
        /// <param name="clInnerException">innere Exception</param>
        public TimerHandlerException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }
        #endregion
    }
}
