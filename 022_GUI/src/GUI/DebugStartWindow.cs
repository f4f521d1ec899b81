/*
 * Startup window that shows log text and a blinking indicator while other threads report progress.
 * LogText and Blink queue their work onto the window's thread with BeginInvoke and return at once,
 * while Hide uses Invoke and waits. Logged pieces are appended to the text box as they arrive;
 * when a line feed is requested, the collected line is also written to the file logger, if one was
 * given.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FileHandling;
using FileHandling.Logging;

namespace GUI
{
	public class DebugStartWindow : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox clTxtBxLog;
		private delegate void HideDelegate();
		private delegate void BlinkDelegate();
		private delegate void LogDelegate(string strLogText, bool boLineFeed, LogCategory enLogCategory);
		private FileLoggerTxt m_clLogFile;
		private bool m_boWriteToLogFile;

		/// <summary>
		/// Text gathered since the last line written to the file logger; cleared only after such a
		/// write.
		/// </summary>
		private string m_strActualLine;
		private System.Windows.Forms.ProgressBar clProgress;

		public void Hide()
		{
			// Invoke blocks the calling thread until base.Hide has run on the window's thread.
			this.Invoke(new DebugStartWindow.HideDelegate(base.Hide));
		}

		private void InvokeBlink()
		{
			// With Maximum set to 1, the bar flips between empty and full on each Blink.
			if (this.clProgress.Value == 1)
			{
				this.clProgress.Value = 0;
			}
			else
			{
				this.clProgress.Value = 1;
			}
		}

		public void Blink()
		{
			this.clProgress.BeginInvoke(new DebugStartWindow.BlinkDelegate(this.InvokeBlink));
		}

		private void InvokeLogText(string strLogText, bool boLineFeed, LogCategory enLogCategory)
		{
			this.m_strActualLine += strLogText;
			this.clTxtBxLog.Text += strLogText;
			if (boLineFeed)
			{
				this.clTxtBxLog.Text += "\r\n";

				if (this.m_boWriteToLogFile)
				{
					this.m_clLogFile.WriteLine(this.m_strActualLine, enLogCategory);
					this.m_strActualLine = "";
				}

			}
		}

		private void DebugStartWindowConstructor(FileLoggerTxt clLogFile)
		{
			try
			{
				// A null logger means text goes only to the text box.
				this.m_boWriteToLogFile = (clLogFile != null);
				if (this.m_boWriteToLogFile)
				{
					this.m_clLogFile = clLogFile;
				}
				this.InitializeComponent();
				// The window exists from here on, as on the device, so the start thread can log
				// into it before Main shows it.
				this.CreateHandle();
			}
			catch (Exception ex)
			{
				throw new GUIException("Exception in DebugStartWindowConstructor ! Check inner exception for details", ex);
			}
		}

		public DebugStartWindow(FileLoggerTxt clLogFile)
		{
			this.DebugStartWindowConstructor(clLogFile);
		}

		public DebugStartWindow()
		{
			this.DebugStartWindowConstructor(null);
		}

		public void LogText(string strLogText, bool boLineFeed)
		{
			// Defaults the category to Info; both overloads marshal through the text box's
			// BeginInvoke.
			this.clTxtBxLog.BeginInvoke(new LogDelegate(this.InvokeLogText), new object[] { strLogText, boLineFeed, LogCategory.Info });
		}

		public void LogText(string strLogText, bool boLineFeed, LogCategory enLogCategory)
		{
			this.clTxtBxLog.BeginInvoke(new LogDelegate(this.InvokeLogText), new object[] { strLogText, boLineFeed, enLogCategory });
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.clTxtBxLog = new System.Windows.Forms.TextBox();
			this.clProgress = new System.Windows.Forms.ProgressBar();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.clTxtBxLog);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(478, 408);
			// 
			// clTxtBxLog
			// 
			this.clTxtBxLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clTxtBxLog.Location = new System.Drawing.Point(0, 0);
			this.clTxtBxLog.Multiline = true;
			this.clTxtBxLog.Name = "clTxtBxLog";
			this.clTxtBxLog.Size = new System.Drawing.Size(478, 408);
			this.clTxtBxLog.TabIndex = 0;
			// 
			// clProgress
			// 
			this.clProgress.Location = new System.Drawing.Point(21, 423);
			this.clProgress.Maximum = 1;
			this.clProgress.Name = "clProgress";
			this.clProgress.Size = new System.Drawing.Size(20, 20);
			// 
			// DebugStartWindow
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(478, 455);
			this.Controls.Add(this.clProgress);
			this.Controls.Add(this.panel1);
			this.Name = "DebugStartWindow";
			this.Text = "Touch Panel II Startup Window";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
