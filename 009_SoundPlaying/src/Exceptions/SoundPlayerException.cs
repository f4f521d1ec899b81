/*
 * Defines the exception type the sound-playing code throws; its three constructors only pass their
 * arguments to the UserException base and add no state or behaviour.
 */
using System;
using UserExceptions;

namespace SoundPlaying.Exceptions
{
    public class SoundPlayerException : UserException
    {
        public SoundPlayerException() :
            base()
        {
            // Dummy.
        }

        public SoundPlayerException(String strMessage) :
            base(strMessage)
        {
            // Dummy.
        }

        public SoundPlayerException(String strMessage, Exception clInnerException) :
            base(strMessage, clInnerException)
        {
            // Dummy.
        }
    }
}
