/*
 * Shows a DiaShowControl on a form run by its own STA thread with Application.Run. The test thread
 * waits on events set from that thread and watches the control's log file for "resizing" lines to
 * learn which picture was shown. Pictures are small solid bitmaps written to a temporary DiaShow
 * folder, next to a Base folder that holds the error images and the log. Calls into the control go
 * through Form.Invoke, and the form is closed from the finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Configuration;
using DiaShow;
using FileHandling.Logging;
using Xunit;

namespace Tests.Functions
{
  /// <summary>
  /// The slide show control on a form (under Xvfb): it shows the pictures of its folder in turn and asks to
  /// terminate when touched.
  /// </summary>
  public class DiaShowControlTests : IDisposable
  {
    private readonly string m_strDirectory = Path.Combine(Path.GetTempPath(), "diashow-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
      Directory.Delete(m_strDirectory, true);
    }

    /// <summary>
    /// Writes a 16 x 8 bitmap filled with one colour in the given format.
    /// </summary>
    private static void Picture(string strFile, Color clColor, ImageFormat clFormat)
    {
      using (Bitmap clBitmap = new Bitmap(16, 8))
      {
        using (Graphics clGraphics = Graphics.FromImage(clBitmap))
        {
          clGraphics.Clear(clColor);
        }
        clBitmap.Save(strFile, clFormat);
      }
    }

    [Fact]
    public void ShowsThePicturesInTurnAndAsksToTerminateOnTouch()
    {
      string strImages = Path.Combine(m_strDirectory, "DiaShow");
      string strBase = Path.Combine(m_strDirectory, "Base");
      Directory.CreateDirectory(strImages);
      // The control shows the error images from Base/ErrorImages in place of pictures it cannot
      // load.
      Directory.CreateDirectory(Path.Combine(strBase, "ErrorImages"));
      Picture(Path.Combine(strBase, "ErrorImages", "OutOfMemory.jpg"), Color.Gray, ImageFormat.Jpeg);
      Picture(Path.Combine(strBase, "ErrorImages", "InvalidFormat.jpg"), Color.Gray, ImageFormat.Jpeg);
      // b.png is written before a.png, yet a.png is shown first, so the order comes from the
      // names, not from creation.
      Picture(Path.Combine(strImages, "b.png"), Color.Blue, ImageFormat.Png);
      Picture(Path.Combine(strImages, "a.png"), Color.Red, ImageFormat.Png);
      // Text under a .jpg name cannot be decoded, so the stock InvalidFormat.jpg stands in for it.
      File.WriteAllText(Path.Combine(strImages, "c.jpg"), "no picture");
      string strLog = Path.Combine(strBase, "LogFile.txt");

      Form clForm = null;
      DiaShowControl clDiaShow = null;
      Exception clFailure = null;
      ManualResetEvent clTerminateRequested = new ManualResetEvent(false);
      ManualResetEvent clShown = new ManualResetEvent(false);
      Thread clUiThread = new Thread(delegate()
      {
        try
        {
          clForm = new Form();
          clForm.Size = new Size(200, 100);
          clDiaShow = new DiaShowControl(strImages, StandByMode.SlideShow, 0, strBase, LogLevel.Verbose);
          clDiaShow.Dock = DockStyle.Fill;
          clDiaShow.OnTerminateRequest += delegate() { clTerminateRequested.Set(); };
          clDiaShow.OnExceptionOccured += delegate(Exception clException) { clFailure = clException; };
          clForm.Controls.Add(clDiaShow);
          // Init runs only once the form is shown, and clShown tells the test thread the control
          // is live.
          clForm.Shown += delegate(object sender, EventArgs e) { clDiaShow.Init(); clShown.Set(); };
          Application.Run(clForm);
        }
        catch (Exception clException)
        {
          // A failure on the UI thread also sets clShown, so the wait below does not run out
          // before the failure is seen.
          clFailure = clException;
          clShown.Set();
        }
      });
      // Windows Forms needs a single-threaded apartment for the thread that runs the message loop.
      clUiThread.SetApartmentState(ApartmentState.STA);
      clUiThread.Start();
      try
      {
        Assert.True(clShown.WaitOne(20000));
        // The change delay is raised to its minimum of one second: a, b, the stock picture for c, a again.
        DateTime stEnd = DateTime.Now.AddSeconds(20);
        // Polls every 100 ms for up to 20 s until four pictures have been logged.
        while (DateTime.Now < stEnd && Count(strLog, "resizing") < 4)
        {
          Thread.Sleep(100);
        }
        Assert.Null(clFailure);
        string[] astrShown = Array.FindAll(File.ReadAllLines(strLog), s => s.Contains("resizing"));
        Assert.True(astrShown.Length >= 4);
        Assert.EndsWith("a.png", astrShown[0]);
        Assert.EndsWith("b.png", astrShown[1]);
        Assert.EndsWith("InvalidFormat.jpg", astrShown[2]);
        Assert.EndsWith("a.png", astrShown[3]);

        // A touch on the picture asks to terminate.
        Control clPictureBox = clDiaShow.Controls[0];
        // OnClick is protected, so it is called through reflection, on the UI thread through
        // Invoke.
        MethodInfo clOnClick = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
        clForm.Invoke(new MethodInvoker(delegate() { clOnClick.Invoke(clPictureBox, new object[] { EventArgs.Empty }); }));
        Assert.True(clTerminateRequested.WaitOne(5000));
      }
      finally
      {
        if (clForm != null)
        {
          // Disposal and Close run on the UI thread, which ends Application.Run so Join can
          // return.
          clForm.Invoke(new MethodInvoker(delegate() { clDiaShow.Dispose(); clForm.Close(); }));
        }
        clUiThread.Join(10000);
      }
    }

    private static int Count(string strLog, string strText)
    {
      if (!File.Exists(strLog))
      {
        return 0;
      }
      // FileShare.ReadWrite lets the log be read while its writer still has it open.
      using (FileStream clStream = new FileStream(strLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      using (StreamReader clReader = new StreamReader(clStream))
      {
        string strContent = clReader.ReadToEnd();
        // Splitting on the text gives one more part than it has matches: "x resizing y resizing"
        // splits into three parts, so the count is 2.
        return strContent.Split(new string[] { strText }, StringSplitOptions.None).Length - 1;
      }
    }
  }
}
