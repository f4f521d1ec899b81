using System;
using UserExceptions;

namespace Timing.Exceptions
{
    /// <summary>
    /// Zusammenfassung für PresenceSimulatorException.
    /// </summary>
    public class PresenceSimulatorException : UserException
    {
        #region Konstruktor
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public PresenceSimulatorException() { }
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        /// <param name="strMessage">Exceptionstring</param>
        public PresenceSimulatorException(string strMessage) : base(strMessage) { }
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        /// <param name="strMessage">Exceptionstring</param>
        /// <param name="clInnerException">innere Exception</param>
        public PresenceSimulatorException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }
        #endregion
    }

    /// <summary>
    /// Zusammenfassung für PresenceSimulatorDataTypeException.
    /// </summary>
    public class PresenceSimulatorDataTypeException : PresenceSimulatorException
    {
        #region Konstruktor
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public PresenceSimulatorDataTypeException() { }
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        /// <param name="strMessage">Exceptionstring</param>
        public PresenceSimulatorDataTypeException(string strMessage) : base(strMessage) { }
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        /// <param name="strMessage">Exceptionstring</param>
        /// <param name="clInnerException">innere Exception</param>
        public PresenceSimulatorDataTypeException(string strMessage, Exception clInnerException) : base(strMessage, clInnerException) { }
        #endregion
    }

}
