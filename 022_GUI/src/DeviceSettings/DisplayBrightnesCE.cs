/*
 * Controls display brightness and power through display-driver escapes sent with ExtEscape on the
 * screen device context. Each operation gets a DC with GetDC(0) and first asks the driver, via
 * DisplayBrightnessHelp.DrvEscape_HDC_QES, whether an escape code is supported. It sends the
 * command struct only when that query returns nonzero, then releases the DC. A static flag keeps
 * the last on/off state set by SwitchDisplayOnOff, so GetBrightness reports 0 while the display is
 * switched off and does not ask the driver. Errors in the public methods are rethrown wrapped in
 * DeviceSettingsException.
 */
using System;
using System.Runtime.InteropServices;
using UserExceptions;

namespace DeviceSettings
{
  /// <summary>
  /// Helper to accees the Brightness function of display device
  /// </summary>
  internal class DisplayBrightnessHelp
  {
    /// <summary>
    /// Returned by DrvEscape_HDC_QES when the DC is zero, which keeps that case apart from the 0
    /// that a QUERYESCSUPPORT escape returns for an unsupported code.
    /// </summary>
    public int DRVESC_EHDC = -100;
    public uint MN_ESC_DISPL_BRIGHTNESS = 200100;
    public uint QUERYESCSUPPORT = 8;
    public uint MN_ESC_DISPL_ON = 200110;
    public uint MNTESTESC_DISPL_LUM = 100999;        // Brightness Test escape code

    [DllImport("coredll.dll", EntryPoint = "GetDC")]
    public static extern uint GetDC(uint hwnd);

    [DllImport("coredll.dll", EntryPoint = "ReleaseDC")]
    public static extern int ReleaseDC(uint hdc, uint hwnd);

    [DllImport("coredll.dll", EntryPoint = "ExtEscape")]
    public static extern int ExtEscape(uint hdc, uint nEscape, uint cbInput, ref uint lpszInData, uint cbOutput, ref uint lpszOutData);

    /// <summary>
    /// Asks the driver whether it implements escape dwEscFkt: the code itself is passed as the
    /// 4-byte input of a QUERYESCSUPPORT escape, and no output is read. Returns the ExtEscape
    /// result, where nonzero means supported, or DRVESC_EHDC (-100) for a zero DC.
    /// </summary>
    public int DrvEscape_HDC_QES(uint hdc, uint dwEscFkt)
    {
      int nResult = DRVESC_EHDC;
      uint OutData = 0;

      if (hdc > 0)
      {
        nResult = ExtEscape(hdc, QUERYESCSUPPORT, 4, ref dwEscFkt, 0, ref OutData);
      }

      return(nResult);
    }
  }

  /// <summary>
  /// Class to access the Brightness function of display device
  /// </summary>
  internal static class DisplayBrightness
  {
    // Command codes to control the display
    private const uint cdwDrvEscEhdc = 0;
    private const uint QUERYESCSUPPORT = 8;
    private const uint MN_ESC_DISPL_BRIGHTNESS = 1;
    /// <summary>
    /// Command values placed in MN_BrightnessCmdInputParm.command to choose between reading and
    /// writing the brightness level.
    /// </summary>
    private const uint DISPLAY_BRIGHTNESS_CMD_GET = 0;
    private const uint DISPLAY_BRIGHTNESS_CMD_SET = 1;
    private const uint ESCAPECODEBASE = 0x186A0;
    private const uint MNTESTESC_DISPL_LUM = 100999;        // Brightness Test escape code

    /// <summary>
    /// Input block for the escapes; for the brightness escape its marshaled size of two 32-bit
    /// fields, 8 bytes, is sent as cbInput.
    /// </summary>
    public struct MN_BrightnessCmdInputParm
    {
      public uint command;
      public uint parm;
    }

    /// <summary>
    /// Last state passed to SwitchDisplayOnOff; it starts true, and while it is false GetBrightness
    /// returns 0 without touching the driver.
    /// </summary>
    private static bool m_boDisplayOn = true;
    private static DisplayBrightnessHelp bhelp = new DisplayBrightnessHelp();

    [DllImport("coredll.dll", EntryPoint = "GetDC")]
    public static extern uint GetDC(uint hwnd);

    [DllImport("coredll.dll", EntryPoint = "ReleaseDC")]
    public static extern int ReleaseDC(uint hdc, uint hwnd);

    /// <summary>
    /// This overload takes the command struct as input and carries the real brightness and on/off
    /// commands, while the helper's overload sends a bare code for the support query.
    /// </summary>
    [DllImport("coredll.dll", EntryPoint = "ExtEscape")]
    public static extern int ExtEscape(uint hdc, uint nEscape, uint cbInput, ref MN_BrightnessCmdInputParm lpszInData, uint cbOutput, ref uint lpszOutData);

    /// <summary>
    /// Get current Brightness
    /// </summary>
    /// <returns>current Brightness</returns>
    public static uint GetBrightness()
    {
      uint uibrightness = 0;

      try
      {
        if (m_boDisplayOn)
        {
          int iResult = 0;

          uint hdc = GetDC(0);

          if (hdc > 0)
          {
            // The GET escape is sent only if the driver reports support; otherwise uibrightness
            // stays 0 and that is returned.
            iResult = bhelp.DrvEscape_HDC_QES(hdc, bhelp.MN_ESC_DISPL_BRIGHTNESS);
            if (iResult != 0)
            {
              MN_BrightnessCmdInputParm stCmdInData = new MN_BrightnessCmdInputParm();
              stCmdInData.command = DISPLAY_BRIGHTNESS_CMD_GET;
              stCmdInData.parm = 0;
              // The driver writes the level into the 4-byte output uibrightness, and that buffer
              // is what the method returns, whatever iResult holds.
              iResult = ExtEscape(hdc, bhelp.MN_ESC_DISPL_BRIGHTNESS, (uint)Marshal.SizeOf(stCmdInData), ref stCmdInData, 4, ref uibrightness);
            }

            // The screen DC is released only inside the branch where GetDC returned a nonzero
            // handle.
            ReleaseDC(0, hdc);
          }
        }
        else
        {
          uibrightness = 0;
        }
      }
      catch (Exception exc)
      {
        throw new DeviceSettingsException("Unexpected Exception in DisplayBrightness.GetBrightness ", exc);
      }

      return (Convert.ToUInt32(uibrightness));
    }

    /// <summary>
    /// Set Brightness
    /// </summary>
    /// <param name="uibrightness">Brightness</param>
    /// <returns>0 >> SUCCESS</returns>
    public static int SetBrightness(uint uibrightness)
    {
      int iResult = 0;

      try
      {
        uint OutData = 0;
        int iResult2 = 0;
        
        uint hdc = GetDC(0);
        if (hdc > 0)
        {
          // A level of 0 switches the display off instead of sending a brightness command, and
          // iResult then stays 0 and is returned.
          if (uibrightness == 0)
          {
            SwitchDisplayOnOff(false);
          }
          else
          {
            // Any nonzero level first switches the display back on and sets m_boDisplayOn, so a
            // later GetBrightness queries the driver again. SwitchDisplayOnOff gets and releases
            // its own DC while this one is still held.
            SwitchDisplayOnOff(true);
            iResult2 = bhelp.DrvEscape_HDC_QES(hdc, bhelp.MNTESTESC_DISPL_LUM);
            iResult = bhelp.DrvEscape_HDC_QES(hdc, bhelp.MN_ESC_DISPL_BRIGHTNESS);
            if (iResult != 0)
            {
              MN_BrightnessCmdInputParm stCmdInData = new MN_BrightnessCmdInputParm();
              stCmdInData.command = DISPLAY_BRIGHTNESS_CMD_SET;
              stCmdInData.parm = uibrightness;

              // Sends SET with the level in parm and no output buffer; the ExtEscape result
              // becomes the return value. If the support query gave 0, that 0 is returned and
              // nothing is sent.
              iResult = ExtEscape(hdc, bhelp.MN_ESC_DISPL_BRIGHTNESS, (uint)Marshal.SizeOf(stCmdInData), ref stCmdInData, 0, ref OutData);
            }
          }

          // Free DC (just when DC allocated)
          ReleaseDC(0, hdc);
        }

        // Also returns 0 when GetDC failed, the same value as for a brightness of 0.
        return(iResult);
      }
      catch (Exception exc)
      {
        throw new DeviceSettingsException("Unexpected Exception in DisplayBrightness.SetBrightness ", exc);
      }
    }

    /// <summary>
    /// Switch Display on /off
    /// </summary>
    /// <param name="boOn">true >> power on</param>
    /// <returns>0 >> SUCCESS</returns>
    private static int SwitchDisplayOnOff(bool boOn)
    {
      uint OutData = 0;
      int iResult = 0;
      uint hdc = GetDC(0);
      // The flag is set before the DC check, so it follows the request even when no DC was
      // obtained or the escape is unsupported.
      m_boDisplayOn = boOn;

      if (hdc > 0)
      {
        iResult = bhelp.DrvEscape_HDC_QES(hdc, bhelp.MN_ESC_DISPL_ON);
        if (iResult != 0)
        {
          MN_BrightnessCmdInputParm stCmdInData = new MN_BrightnessCmdInputParm();
          stCmdInData.command = DISPLAY_BRIGHTNESS_CMD_GET;
          stCmdInData.parm = 0;
          uint ui = Convert.ToUInt32(boOn);

          // The on/off state travels in the cbInput argument, 1 for on and 0 for off through
          // Convert.ToUInt32(boOn), while the struct carries the GET command with parm 0.
          iResult = ExtEscape(hdc, bhelp.MN_ESC_DISPL_ON, ui, ref stCmdInData, 0, ref OutData);
        }

        ReleaseDC(0, hdc);
      }

      return(iResult);
    }
  }
}
