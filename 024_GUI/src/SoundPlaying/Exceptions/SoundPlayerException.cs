/*
 * Defines an exception for sound player failures, derived from UserException, whose constructors
 * hand the message and inner exception to the base class unchanged.
 */
using System;

using UserExceptions;

namespace SoundPlaying.Exceptions
{
    ///////////////////////////////////////
    //
    //
    //      Classe Sound Player Exceptions
    //
    //
    ///////////////////////////////////////

    public class SoundPlayerException : UserException
    {
        #region Constructors
        public SoundPlayerException(): base()
        {

        }

        public SoundPlayerException(String strMessage) : base(strMessage)
        {

        }

        /// <summary>
        /// Use this overload when wrapping a lower-level exception so that its cause stays attached
        /// as the inner exception.
        /// </summary>
        public SoundPlayerException(String strMessage, Exception clInnerException) : base(strMessage, clInnerException)
        {

        }
        #endregion
    }
}
