/*
 * Checks the static SoundPlayer against the native coredll library, whose exported
 * stub_sound_state reports the last file, flags and volume it was asked for. The test sets and
 * reads back the volume, plays and stops a file, starts and stops the alarm buzzer with looping
 * flags, and expects a failure for a file that does not exist.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Configuration;
using SoundPlaying;
using SoundPlaying.Exceptions;
using Xunit;

namespace Tests.Functions
{
  /// <summary>
  /// SoundPlayer against the coredll stand-in (stubs/native/coredll/sound.c), which records what it was asked to play.
  /// </summary>
  public class SoundPlayerTests : IDisposable
  {
    [DllImport("coredll")]
    private static extern void stub_sound_state(StringBuilder clBuffer, int sdwLength, out uint dwFlags, out uint dwVolume, out uint dwPlays);

    /// <summary>
    /// Fills a 1024-character buffer with the file now playing, an empty string after a stop, and
    /// drops the play count.
    /// </summary>
    internal static string strPlaying(out uint dwFlags, out uint dwVolume)
    {
      StringBuilder clBuffer = new StringBuilder(1024);
      uint dwPlays;
      stub_sound_state(clBuffer, clBuffer.Capacity, out dwFlags, out dwVolume, out dwPlays);
      return clBuffer.ToString();
    }

    private readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "sound-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
      Directory.Delete(m_strDirectory, true);
    }

    [Fact]
    public void PlaysStopsAndKeepsTheVolume()
    {
      Directory.CreateDirectory(m_strDirectory);
      string strFile = Path.Combine(m_strDirectory, "default.wav");
      // A 44-byte zero file gives Play an existing path to work with.
      File.WriteAllBytes(strFile, new byte[44]);
      uint dwFlags, dwVolume;

      SoundPlayer.VolumeSet(Volume.Percentage070);
      Assert.Equal(Volume.Percentage070, SoundPlayer.VolumeGet());
      strPlaying(out dwFlags, out dwVolume);
      // The volume is read back right after setting it, before anything is played.
      Assert.Equal(0xB332B332u, dwVolume);

      SoundPlayer.Play(strFile);
      Assert.Equal(strFile, strPlaying(out dwFlags, out dwVolume));
      Assert.Equal(0x00020001u, dwFlags);

      SoundPlayer.Stop();
      Assert.Equal("", strPlaying(out dwFlags, out dwVolume));

      SoundPlayer.AlarmBuzzerStart(strFile);
      Assert.Equal(strFile, strPlaying(out dwFlags, out dwVolume));
      // The buzzer differs from a plain play only in its flags.
      Assert.Equal(0x00020009u, dwFlags);
      SoundPlayer.AlarmBuzzerStop();
      Assert.Equal("", strPlaying(out dwFlags, out dwVolume));

      // A path with no file behind it makes Play throw SoundPlayerException.
      Assert.Throws<SoundPlayerException>(() => SoundPlayer.Play(Path.Combine(m_strDirectory, "missing.wav")));
    }
  }
}
