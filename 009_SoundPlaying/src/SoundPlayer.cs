/*
 * Wraps the Windows CE multimedia calls in CoreDll.dll behind static methods that play a wave file
 * once, loop an alarm buzzer, stop playback, and read or set the output volume on a 0 to 100
 * scale. Every public method takes the same static lock, so calls from different threads run one
 * at a time. Play and AlarmBuzzerStart call Stop while already holding that lock, which works
 * because C# locks are re-entrant. Each method catches any exception and rethrows it wrapped in a
 * SoundPlayerException with its own message, so the specific reason ends up in InnerException.
 */
using System;
using System.IO;
using SoundPlaying.Exceptions;
using Configuration;

namespace SoundPlaying
{
    public static class SoundPlayer
    {
        /// <summary>
        /// Guard object shared by all six public methods; the static constructor creates it before
        /// any of them can run.
        /// </summary>
        private static Object m_clAccessLock;

        static SoundPlayer()
        {
            SoundPlayer.m_clAccessLock = new Object();
        }

        /// <summary>
        /// Returns as soon as playback has started, because SND_ASYNC keeps sndPlaySound from
        /// waiting for the sound to finish.
        /// </summary>
        public static void Play(String strSoundFile)
        {
            try
            {
                lock (SoundPlayer.m_clAccessLock)
                {
                    // Checked on its own because File.Exists returns false for null, which would
                    // otherwise surface as a missing file with an empty name.
                    if (strSoundFile == null)
                    {
                        throw new SoundPlayerException("Sound file must not be a null reference.");
                    }

                    if (File.Exists(strSoundFile) == false)
                    {
                        throw new SoundPlayerException("Sound file does not exist: " + strSoundFile);
                    }

                    // We need to do this for making possible, that multiple
                    // successive buzzers are played graceful and any other not
                    // stoppable sound will be stopped before we play the buzzer.
                    SoundPlayer.Stop();

                    // SND_FILENAME makes the string a file path. A false return is turned into an
                    // exception, which the catch below wraps a second time.
                    if (NativeSound.sndPlaySound(strSoundFile,
                                               NativeSound.SndPlaySoundFlags.SND_FILENAME |
                                               NativeSound.SndPlaySoundFlags.SND_ASYNC) == false)
                    {
                        throw new SoundPlayerException("Playing sound natively failed.");
                    }
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Playing sound failed.";
                // Also catches the SoundPlayerExceptions thrown above, so a caller of Play sees
                // this message and finds the specific reason in InnerException.
                throw new SoundPlayerException(strMessage, clException);
            }
        }

        public static void Stop()
        {
            try
            {
                lock (SoundPlayer.m_clAccessLock)
                {
                    // Passing null as the sound stops whatever sndPlaySound is playing, including
                    // a looping buzzer; Play and AlarmBuzzerStart rely on this before they start a
                    // new sound.
                    if (NativeSound.sndPlaySound(null, NativeSound.SndPlaySoundFlags.SND_ASYNC) == false)
                    {
                        throw new SoundPlayerException("Playing sound natively failed.");
                    }
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Stopping sound failed.";
                throw new SoundPlayerException(strMessage, clException);
            }
        }

        public static void AlarmBuzzerStart(String strFileBuzzer)
        {
            try
            {
                lock (SoundPlayer.m_clAccessLock)
                {
                    // There is no separate null check here. File.Exists(null) returns false, so a
                    // null path is reported as a file that does not exist.
                    if (File.Exists(strFileBuzzer) == false)
                    {
                        throw new SoundPlayerException("Sound file does not exist: " + strFileBuzzer);
                    }

                    // We need to do this for making possible, that multiple
                    // successive buzzers are played graceful and any other not
                    // stoppable sound will be stopped before we play the buzzer.
                    SoundPlayer.Stop();

                    // SND_LOOP repeats the file until Stop is called. Together with SND_ASYNC,
                    // this call returns while the buzzer keeps sounding.
                    if (NativeSound.sndPlaySound(strFileBuzzer,
                                               NativeSound.SndPlaySoundFlags.SND_FILENAME |
                                               NativeSound.SndPlaySoundFlags.SND_ASYNC |
                                               NativeSound.SndPlaySoundFlags.SND_LOOP) == false)
                    {
                        throw new SoundPlayerException("Playing sound natively failed.");
                    }
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Starting alarm buzzer failed.";
                throw new SoundPlayerException(strMessage, clException);
            }
        }

        public static void AlarmBuzzerStop()
        {
            try
            {
                lock (SoundPlayer.m_clAccessLock)
                {
                    // Does the same as Stop, but a failure gets one more wrapping layer carrying a
                    // buzzer-specific message.
                    SoundPlayer.Stop();
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Stopping alarm buzzer failed.";
                throw new SoundPlayerException(strMessage, clException);
            }
        }

        public static Volume VolumeGet()
        {
            try
            {
                lock (SoundPlayer.m_clAccessLock)
                {
                    UInt32 dwStereoVolume = 0;
                    // Reads the packed stereo volume of the default output device (ID 0). The
                    // return value is an MMSYSERR code rather than a Boolean.
                    UInt32 dwReturn = NativeSound.waveOutGetVolume(NativeSound.cdwDefaultAudioOutputDeviceID,
                                                                   ref dwStereoVolume);

                    if (dwReturn != (UInt32)NativeSound.VolumeErrorCodes.MMSYSERR_NOERROR)
                    {
                        String strErrorText;

                        // Known codes are reported by their enum name, for example
                        // MMSYSERR_NODRIVER; any other non-zero code gets a generic text.
                        switch ((NativeSound.VolumeErrorCodes)dwReturn)
                        {
                            case NativeSound.VolumeErrorCodes.MMSYSERR_BADDEVICEID:
                            case NativeSound.VolumeErrorCodes.MMSYSERR_INVALHANDLE:
                            case NativeSound.VolumeErrorCodes.MMSYSERR_NODRIVER:
                            case NativeSound.VolumeErrorCodes.MMSYSERR_NOMEM:
                            case NativeSound.VolumeErrorCodes.MMSYSERR_NOTSUPPORTED:
                                strErrorText = ((NativeSound.VolumeErrorCodes)dwReturn).ToString();
                                break;

                            default:
                                strErrorText = "Unknown error code.";
                                break;
                        }

                        throw new SoundPlayerException("Native volume access failed: " + strErrorText);
                    }

                    // Only the lower word of the DWORD is necessary, because
                    // this is for the left speaker of the audio output device.
                    UInt16 wOneSpeakerVolume = (UInt16)(dwStereoVolume & 0x0000FFFF);

                    // Map from native range to application range.
                    Volume enVolume = (Volume)((Byte)((100 * wOneSpeakerVolume) / NativeSound.cwVolumeMaximum));

                    // Round to a flat 10er.
                    if (((Byte)enVolume % 10) >= 5)
                    {
                        // Reached when the units digit is 5 to 9, so the value rounds up. For
                        // example, native 0x4CCC (19660) gives 100*19660/65535 = 29 in integer
                        // division, which becomes 30.
                        enVolume = (Volume)((((Byte)enVolume / 10) + 1) * 10);
                    }
                    else
                    {
                        // Units digits 0 to 4 round down. For example, native 0x2000 (8192) gives
                        // 819200/65535 = 12, which becomes 10.
                        enVolume = (Volume)(((Byte)enVolume / 10) * 10);
                    }

                    // The result lies from 0 to 100 in steps of ten. The low word is at most 65535
                    // (which maps to exactly 100), and 100*65535 still fits in an int.
                    return enVolume;
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Getting volume failed.";
                throw new SoundPlayerException(strMessage, clException);
            }
        }

        /// <summary>
        /// Writes the same level to both channels, so any earlier difference between left and right
        /// is replaced.
        /// </summary>
        public static void VolumeSet(Volume enVolume)
        {
            try
            {
                lock (SoundPlayer.m_clAccessLock)
                {
                    // Map from application range to native range.
                    UInt16 wOneSpeakerVolume = (UInt16)(NativeSound.cwVolumeMaximum * (Byte)enVolume / 100);

                    // Example: a Volume of 50 gives 65535*50/100 = 32767 (0x7FFF), which is packed
                    // below as 0x7FFF7FFF. VolumeGet reads that back as 49 and rounds it to 50.
                    UInt16 wLeftSpeakerVolume = wOneSpeakerVolume;

                    // The higher word of the DWORD is for the right speaker
                    // of the audio output device.
                    UInt16 wRightSpeakerVolume = wOneSpeakerVolume;

                    // Both high and low order word must be combined.
                    UInt32 dwStereoVolume = ((UInt32)wRightSpeakerVolume) << 16 |
                                             (UInt32)wLeftSpeakerVolume;

                    // According to MSDN this is allowed for Windows CE.
                    UInt32 dwReturn = NativeSound.waveOutSetVolume(NativeSound.cdwDefaultAudioOutputDeviceID,
                                                                   dwStereoVolume);

                    // waveOutSetVolume reports failure through its MMSYSERR return value, which is
                    // mapped to text the same way as in VolumeGet.
                    if (dwReturn != (UInt32)NativeSound.VolumeErrorCodes.MMSYSERR_NOERROR)
                    {
                        String strErrorText;

                        switch ((NativeSound.VolumeErrorCodes)dwReturn)
                        {
                            case NativeSound.VolumeErrorCodes.MMSYSERR_BADDEVICEID:
                            case NativeSound.VolumeErrorCodes.MMSYSERR_INVALHANDLE:
                            case NativeSound.VolumeErrorCodes.MMSYSERR_NODRIVER:
                            case NativeSound.VolumeErrorCodes.MMSYSERR_NOMEM:
                            case NativeSound.VolumeErrorCodes.MMSYSERR_NOTSUPPORTED:
                                strErrorText = ((NativeSound.VolumeErrorCodes)dwReturn).ToString();
                                break;

                            default:
                                strErrorText = "Unknown error code.";
                                break;
                        }

                        throw new SoundPlayerException("Native volume access failed: " + strErrorText);
                    }
                }
            }
            catch (Exception clException)
            {
                String strMessage = "Setting volume failed.";
                throw new SoundPlayerException(strMessage, clException);
            }
        }
    }
}
