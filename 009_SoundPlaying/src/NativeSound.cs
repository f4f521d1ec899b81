using System;
using System.Runtime.InteropServices;

namespace SoundPlaying
{
    /// <summary>
    /// Platform Invoke declarations for the coredll sound and wave-out functions.
    /// </summary>
    internal static class NativeSound
    {
        /// <summary>
        /// Flag values for sndPlaySound; they are bit masks and are combined with the bitwise OR.
        /// </summary>
        public enum SndPlaySoundFlags : UInt32
        {
            SND_SYNC     = 0x00000000, // MSDN is not 100% up to date.
            SND_ASYNC    = 0x00000001,
            SND_NODEFAULT= 0x00000002,
            SND_MEMORY   = 0x00000004,
            SND_LOOP     = 0x00000008,
            SND_NOSTOP   = 0x00000010,
            SND_ALIAS    = 0x00010000,
            SND_FILENAME = 0x00020000
        }

        public enum PlaySoundFlags : UInt32
        {
            SND_SYNC     = 0x00000000, // MSDN is not 100% up to date.
            SND_ASYNC    = 0x00000001,
            SND_NODEFAULT= 0x00000002,
            SND_MEMORY   = 0x00000004,
            SND_LOOP     = 0x00000008,
            SND_NOSTOP   = 0x00000010,
            SND_NOWAIT   = 0x00002000,
            SND_ALIAS    = 0x00010000,
            SND_FILENAME = 0x00020000,
            /// <summary>
            /// This value also includes the SND_ASYNC bit.
            /// </summary>
            SND_RESOURCE = 0x00040004
        }
        /// <summary>
        /// Return codes of waveOutGetVolume and waveOutSetVolume; every value but MMSYSERR_NOERROR
        /// is treated as a failure.
        /// </summary>
        public enum VolumeErrorCodes : UInt32
        {
            /// <summary>
            /// No error.
            /// </summary> 
            MMSYSERR_NOERROR = 0,

            /// <summary>
            /// Invalid device ID.
            /// </summary> 
            MMSYSERR_BADDEVICEID = MMSYSERR_NOERROR + 2,

            /// <summary>
            /// This handle has been closed.
            /// </summary> 
            MMSYSERR_INVALHANDLE = MMSYSERR_NOERROR + 5,

            /// <summary>
            /// No device driver present or driver not installed.
            /// </summary> 
            MMSYSERR_NODRIVER = MMSYSERR_NOERROR + 6,

            /// <summary>
            /// Not enough memory.
            /// </summary> 
            MMSYSERR_NOMEM = MMSYSERR_NOERROR + 7,

            /// <summary>
            /// Service is not supported on this device.
            /// </summary> 
            MMSYSERR_NOTSUPPORTED = MMSYSERR_NOERROR + 8
        }

        /// <summary>
        /// Device ID 0 is passed in place of an opened wave-out handle to address the default
        /// output device.
        /// </summary>
        public const UInt32 cdwDefaultAudioOutputDeviceID = 0;

        // Specified by MMSYSTEM.CPP in the Mobil Agent Toolkit.
        public const UInt16 cwVolumeMaximum = 0xffff;
        // Specified by MMSYSTEM.CPP in the Mobil Agent Toolkit.
        public const UInt16 cwVolumeMinimum = 0;

        /// <summary>
        /// Declared but not called by SoundPlayer.
        /// </summary>
        [DllImport("CoreDll.dll", SetLastError = true)]
        public static extern Boolean PlaySound(String strSoundResource,
                                               IntPtr hModule,
                                               PlaySoundFlags enFlags);

        /// <summary>
        /// Returns false when the sound cannot be played, and SoundPlayer turns that into an
        /// exception.
        /// </summary>
        [DllImport("CoreDll.dll", SetLastError = true)]
        public static extern Boolean sndPlaySound(String strSoundResource,
                                                  SndPlaySoundFlags enFlags);

        [DllImport("CoreDll.dll", SetLastError = true)]
        public static extern UInt32 waveOutSetVolume(UInt32 hOutputDevice, UInt32 dwVolume);

        /// <summary>
        /// On success the low word holds the left channel and the high word the right channel.
        /// </summary>
        [DllImport("CoreDll.dll", SetLastError = true)]
        public static extern UInt32 waveOutGetVolume(UInt32 hOutputDevice, ref UInt32 dwVolume);
    }
}
