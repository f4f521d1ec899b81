/*
 * Declares native bindings to coredll.dll for playing sounds and for reading or setting the
 * wave-output volume, together with the constants and enums passed to or returned from those
 * calls. Flag enums are combined bitwise and passed to PlaySound or sndPlaySound; the waveOut
 * volume calls return a code matching VolumeErrorCodes.
 */
using System;
using System.Runtime.InteropServices;

namespace SoundPlaying
{
    internal static class NativeSound
    {
        /// <summary>
        /// SetLastError lets a caller read the failure reason through Marshal.GetLastWin32Error
        /// after a false return; hModule is only meaningful together with SND_RESOURCE.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool PlaySound(string strSoundResource, System.IntPtr hModule, PlaySoundFlags enFlags);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool sndPlaySound(string strSoundResource, SndPlaySoundFlags enFlags);

        /// <summary>
        /// In the waveOut API the low word of dwVolume is the left channel and the high word the
        /// right, so 0xFFFFFFFF sets both channels to cwVolumeMaximum.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern UInt32 waveOutSetVolume(UInt32 hOutputDevice, UInt32 dwVolume);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern UInt32 waveOutGetVolume(UInt32 hOutputDevice, ref UInt32 dwVolume);

        /// <summary>
        /// Passed as hOutputDevice to select the default output device.
        /// </summary>
        public const UInt32 cdwDefaultAudioOutputDeviceID = 0;

        public const UInt16 cwVolumeMaximum = System.UInt16.MaxValue;
        public const UInt16 cwVolumeMinimum = System.UInt16.MinValue;

        public enum PlaySoundFlags : uint
        {
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_MEMORY = 0x0004,
            SND_LOOP = 0x0008,
            SND_NODEFAULT = 0x0002,
            SND_NOSTOP = 0x0010,
            SND_NOWAIT = 0x00002000,
            SND_ALIAS = 0x00010000,
            SND_FILENAME = 0x00020000,
            /// <summary>
            /// This value contains the SND_MEMORY bit 0x0004, so a test for SND_MEMORY is also true
            /// when SND_RESOURCE is set.
            /// </summary>
            SND_RESOURCE = 0x00040004
        }

        /// <summary>
        /// Differs from PlaySoundFlags by having no SND_NOWAIT and no SND_RESOURCE.
        /// </summary>
        public enum SndPlaySoundFlags : uint
        {
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_MEMORY = 0x0004,
            SND_LOOP = 0x0008,
            SND_NODEFAULT = 0x0002,
            SND_NOSTOP = 0x0010,
            SND_ALIAS = 0x00010000,
            SND_FILENAME = 0x00020000,
        }

        public enum VolumeErrorCodes : uint
        {
            MMSYSERR_NOERROR = 0,
            MMSYSERR_BADDEVICEID = 2,
            MMSYSERR_INVALHANDLE = 5,
            MMSYSERR_NODRIVER = 6,
            MMSYSERR_NOMEM = 7,
            MMSYSERR_NOTSUPPORTED = 8
        }
    }
}
