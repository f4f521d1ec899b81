/*
 * Wraps the native sndPlaySound, waveOutGetVolume and waveOutSetVolume calls behind one static
 * lock, so playback and volume changes from different threads run one at a time. Starting any
 * sound first stops the current one, and the buzzer loops until it is stopped. Volume is converted
 * between the device's 16-bit channel level and a 0 to 100 setting rounded to steps of ten. Every
 * failure, including a native error code, is rethrown wrapped in a SoundPlayerException that names
 * the operation.
 */
using System;
using SoundPlaying.Exceptions;
using System.Security.Permissions;
using System.IO;

namespace SoundPlaying
{
    /// <summary>
    /// Class providing a thread safe interface to Windows audio services.
    /// </summary>
    public static class SoundPlayer
    {
        #region Fields

        /// <summary>
        /// One lock for all methods. Monitor locks are reentrant, so Play and the buzzer methods
        /// can call Stop while they hold it.
        /// </summary>
        private static Object m_clAccessLock;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SoundPlayer" /> class.
        /// </summary>
        static SoundPlayer()
        {
            m_clAccessLock = new Object();
        }
        #endregion Constructor

        #region Methods

        #region Static Methods

        /// <summary>
        /// Plays a sound.
        /// </summary>
        /// <param name="strSoundFile">The sound file.</param>
        public static void Play(String strSoundFile)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    if (strSoundFile == null)
                    {
                        throw new SoundPlayerException("Sound file must not be a null reference.");
                    }

                    if (File.Exists(strSoundFile) == false)
                    {
                        throw new SoundPlayerException("Sound file does not exist: " + strSoundFile);
                    }

                    // Stops any current sound, including a looping buzzer, before the new one
                    // starts.
                    Stop();

                    // With SND_ASYNC the call returns once playback begins, and SND_FILENAME makes
                    // the first argument a file path. A false return becomes an exception.
                    if (NativeSound.sndPlaySound(strSoundFile, NativeSound.SndPlaySoundFlags.SND_ASYNC | NativeSound.SndPlaySoundFlags.SND_FILENAME) == false)
                    {
                        throw new SoundPlayerException("Playing sound natively failed.");
                    }
                }
            }
            catch (Exception clException)
            {
                String strException = "Playing sound failed.";
                throw new SoundPlayerException(strException, clException);
            }
        }

        /// <summary>
        /// Stops playing sounds.
        /// </summary>
        public static void Stop()
        {
            try
            {
                lock (m_clAccessLock)
                {
                    // A null sound name makes sndPlaySound stop whatever is playing.
                    if (NativeSound.sndPlaySound(null, NativeSound.SndPlaySoundFlags.SND_ASYNC) == false)
                    {
                        throw new SoundPlayerException("Playing sound natively failed.");
                    }
                }
            }
            catch (Exception clException)
            {
                String strException = "Stopping sound failed.";
                throw new SoundPlayerException(strException, clException);
            }
        }

        /// <summary>
        /// Starts the alarm buzzer.
        /// </summary>
        /// <param name="strFileBuzzer">Sound file containing the buzzer signal.</param>
        public static void AlarmBuzzerStart(String strFileBuzzer)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    // There is no explicit null check here. File.Exists returns false for null, so
                    // a null path ends in the "does not exist" error.
                    if (File.Exists(strFileBuzzer) == false)
                    {
                        throw new SoundPlayerException("Sound file does not exist: " + strFileBuzzer);
                    }

                    Stop();

                    // SND_LOOP repeats the file until Stop or AlarmBuzzerStop is called; it is
                    // used together with SND_ASYNC.
                    if (NativeSound.sndPlaySound(strFileBuzzer, NativeSound.SndPlaySoundFlags.SND_ASYNC | NativeSound.SndPlaySoundFlags.SND_LOOP | NativeSound.SndPlaySoundFlags.SND_FILENAME) == false)
                    {
                        throw new SoundPlayerException("Playing sound natively failed.");
                    }
                }
            }
            catch (Exception clException)
            {
                String strException = "Starting alarm buzzer failed.";
                throw new SoundPlayerException(strException, clException);
            }
        }

        /// <summary>
        /// Stops the alarm buzzer.
        /// </summary>
        public static void AlarmBuzzerStop()
        {
            try
            {
                lock (m_clAccessLock)
                {
                    // Same effect as Stop: the null-name call there ends the looping buzzer.
                    Stop();
                }
            }
            catch (Exception clException)
            {
                String strException = "Stopping alarm buzzer failed.";
                throw new SoundPlayerException(strException, clException);
            }
        }

        /// <summary>
        /// Gets a volume setting.
        /// </summary>
        /// <returns>The volume setting.</returns>
        public static Configuration.Volume VolumeGet()
        {
            try
            {
                lock (m_clAccessLock)
                {
                    UInt32 dwVolumeSetting = 0;

                    // Queries device 0. On success the low word holds the left-channel level, from
                    // 0 to 0xFFFF.
                    UInt32 dwReturnValue = NativeSound.waveOutGetVolume(0, ref dwVolumeSetting);
					if (dwReturnValue != 0)
					{
						String strErrorMessage;
						// Codes in the first group are reported by their enum name; NoDriver,
						// AlreadyAllocated and any other nonzero code give the generic text.
						switch (dwReturnValue)
						{
							case (UInt32)NativeSound.VolumeErrorCodes.BadDeviceID :
							case (UInt32)NativeSound.VolumeErrorCodes.InvalidParameter :
							case (UInt32)NativeSound.VolumeErrorCodes.General :
							case (UInt32)NativeSound.VolumeErrorCodes.NotEnabled :
							case (UInt32)NativeSound.VolumeErrorCodes.NotSupported :
								strErrorMessage = ((NativeSound.VolumeErrorCodes)dwReturnValue).ToString();
								break;
							case (UInt32)NativeSound.VolumeErrorCodes.NoDriver :
							case (UInt32)NativeSound.VolumeErrorCodes.AlreadyAllocated :
							default :
								strErrorMessage = "Unknown error code.";
								break;
						}

						String strException = "Native volume access failed: " + strErrorMessage;
						throw new SoundPlayerException(strException);
					}

					// Only the low word is used, so the right-channel level is ignored.
					UInt16 dwVolumeSettingInteger = (UInt16)(dwVolumeSetting & 0xFFFF);
					// Scales to 0 to 100 with integer division, then rounds to the nearest ten
					// with halves going up. For example, 45000 gives 4500000/65535 = 68, whose
					// last digit 8 rounds it up to 70, while 0x8000 gives 50, which stays 50.
					Configuration.Volume enVolume = (Configuration.Volume)((Byte)(((UInt32)100) * dwVolumeSettingInteger / ((UInt32)0xFFFF)));
					
					if ((((Byte)enVolume) % 10) >= 5)
					{
						enVolume = (Configuration.Volume)(((((Byte)enVolume) / 10) + 1) * 10);
					}
					else
					{
						enVolume = (Configuration.Volume)((((Byte)enVolume) / 10) * 10);
					}

					return enVolume;
				}
            }
            catch (Exception clException)
            {
                String strException = "Getting volume failed.";
                throw new SoundPlayerException(strException, clException);
            }
        }

        /// <summary>
        /// Sets a volume setting.
        /// </summary>
        /// <param name="enVolume">The volume setting.</param>
        public static void VolumeSet(Configuration.Volume enVolume)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    // Inverse scaling with truncation: 50 gives 65535*50/100 = 32767 (0x7FFF),
                    // packed as 0x7FFF7FFF so both channels get the same level. Read back, 32767
                    // yields 49, which VolumeGet rounds to 50 again.
                    UInt16 dwVolumeSettingInteger = (UInt16)(((UInt32)0xFFFF) * ((Byte)enVolume) / ((UInt32)100));
                    UInt16 dwVolumeSetting16BitsValue = dwVolumeSettingInteger;
                    UInt32 dwVolumeSetting32BitsValue = (((UInt32)(dwVolumeSetting16BitsValue)) << 16) |
                                                        ((UInt32)(dwVolumeSetting16BitsValue));

                    UInt32 dwReturnValue = NativeSound.waveOutSetVolume(0, dwVolumeSetting32BitsValue);
					if (dwReturnValue != 0)
					{
						String strErrorMessage;
						// Same error mapping as in VolumeGet.
						switch (dwReturnValue)
						{
							case (UInt32)NativeSound.VolumeErrorCodes.BadDeviceID :
							case (UInt32)NativeSound.VolumeErrorCodes.InvalidParameter :
							case (UInt32)NativeSound.VolumeErrorCodes.General :
							case (UInt32)NativeSound.VolumeErrorCodes.NotEnabled :
							case (UInt32)NativeSound.VolumeErrorCodes.NotSupported :
								strErrorMessage = ((NativeSound.VolumeErrorCodes)dwReturnValue).ToString();
								break;
							case (UInt32)NativeSound.VolumeErrorCodes.NoDriver :
							case (UInt32)NativeSound.VolumeErrorCodes.AlreadyAllocated :
							default :
								strErrorMessage = "Unknown error code.";
								break;
						}

						String strException = "Native volume access failed: " + strErrorMessage;
						throw new SoundPlayerException(strException);
					}
				}
            }
            catch (Exception clException)
            {
                String strException = "Setting volume failed.";
                throw new SoundPlayerException(strException, clException);
            }
        }

        #endregion Static Methods

        #endregion Methods
    }
}
