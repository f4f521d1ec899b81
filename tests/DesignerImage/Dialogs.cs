using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace Tests.DesignerImage
{
	/// <summary>
	/// Answers the dialogs a menu command opens over the main window (message boxes, the folder and
	/// file dialogs, option dialogs) by clicking the button an answer function names, and keeps the
	/// texts of the message boxes shown.
	/// </summary>
	internal sealed class Dialogs : IDisposable
	{
		public readonly List<string> Messages = new List<string>();
		private readonly HashSet<Form> m_clAnswered = new HashSet<Form>();
		private readonly Timer m_clTimer = new Timer();

		/// <param name="fnAnswer">Gets the dialog and its message (message boxes) or title, gives the button text to click.</param>
		public Dialogs(Form clMain, Func<Form, string, string> fnAnswer, bool boDeferred = false)
		{
			m_clTimer.Interval = 100;
			m_clTimer.Tick += delegate
			{
				foreach (Form clForm in Application.OpenForms.OfType<Form>().ToList())
				{
					if (clForm == clMain || !clForm.Visible || m_clAnswered.Contains(clForm))
						continue;
					FieldInfo clText = clForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					// Message boxes draw their message; the exception dialog shows it in a text box.
					TextBox clBox = (TextBox)All(clForm).FirstOrDefault(c => c is TextBox && ((TextBox)c).ReadOnly);
					string strText = clText != null ? (string)clText.GetValue(clForm) : clBox != null ? clBox.Text : clForm.Text;
					if (clText != null || clBox != null)
						Messages.Add(strText);
					m_clAnswered.Add(clForm);
					Form clDialog = clForm;
					Action clAnswer = delegate
					{
						string strButton = fnAnswer(clDialog, strText);
						System.Windows.Forms.Button clButton = strButton == null ? null : Find(clDialog, strButton);
						if (clButton == null)
							m_clAnswered.Remove(clDialog);
						else
							clButton.PerformClick();
					};
					// A deferred answer runs after the tick, so that dialogs its clicks open are
					// answered by further ticks (Mono runs no tick while one is busy).
					if (boDeferred)
						clForm.BeginInvoke(clAnswer);
					else
						clAnswer();
					return;
				}
			};
			m_clTimer.Start();
		}

		/// <summary>Clicks a button of a dialog.</summary>
		public static void Click(Form clForm, string strButton)
		{
			Find(clForm, strButton).PerformClick();
		}

		private static System.Windows.Forms.Button Find(Control clParent, string strText)
		{
			foreach (Control clControl in clParent.Controls)
			{
				if (clControl is System.Windows.Forms.Button && string.Equals(clControl.Text.Replace("&", ""), strText, StringComparison.OrdinalIgnoreCase))
					return (System.Windows.Forms.Button)clControl;
				System.Windows.Forms.Button clFound = Find(clControl, strText);
				if (clFound != null)
					return clFound;
			}
			return null;
		}

		/// <summary>Sets the file name of an open or save file dialog.</summary>
		public static void SetFileName(Form clFileDialog, string strPath)
		{
			foreach (Control clControl in All(clFileDialog))
				if (clControl is ComboBox && clControl.Name == "fileNameComboBox" || clControl is ComboBox && clControl.Parent == clFileDialog && ((ComboBox)clControl).DropDownStyle == ComboBoxStyle.DropDown)
					clControl.Text = strPath;
		}

		internal static IEnumerable<Control> All(Control clParent)
		{
			foreach (Control clControl in clParent.Controls)
			{
				yield return clControl;
				foreach (Control clChild in All(clControl))
					yield return clChild;
			}
		}

		public void Dispose()
		{
			m_clTimer.Stop();
			m_clTimer.Dispose();
		}
	}
}
