using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using EIBA.Interop.EtecDOM;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.EtsPlugin;
using Ixlavik.TouchPanel2V20.MainUI;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Tests.Designer
{
	/// <summary>
	/// The designer opened on a stand-in ETS device, as ETS opens it, with its main window shown
	/// (not modal) so that a test can work its menus.
	/// </summary>
	public sealed class DesignerSession : IDisposable
	{
		public readonly DeviceClass EtsDevice;
		public readonly Device Device;
		public readonly MainWindow Window;
		private readonly string m_strOldDirectory;
		private readonly Timer m_clErrorWatch;
		/// <summary>The exceptions the designer reported</summary>
		public readonly System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();
		/// <summary>The message boxes shown, answered with MessageBoxAnswer (None: left open)</summary>
		public readonly System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();
		public DialogResult MessageBoxAnswer = DialogResult.OK;

		public DesignerSession()
		{
			// The designer finds its files through the assembly's "file:///" code base without
			// the leading '/', i.e. relative to the root folder.
			m_strOldDirectory = Environment.CurrentDirectory;
			Environment.CurrentDirectory = "/";
			EtsHost.Program.PrepareHost();
			EtsDevice = EtsHost.Program.CreateDevice();
			Device = new EtsPersistence(EtsDevice).LoadDeviceData();
			Device.TextResourceManager.SetLanguageCode(0, "en");
			Window = new MainWindow(Device);
			// An exception in a command shows the designer's exception dialog; it is noted and closed.
			m_clErrorWatch = new Timer();
			m_clErrorWatch.Interval = 100;
			m_clErrorWatch.Tick += delegate
			{
				foreach (Form clForm in Application.OpenForms)
					if (clForm.GetType().Name == "MessageBoxForm" && clForm.Visible && MessageBoxAnswer != DialogResult.None)
					{
						FieldInfo clText = clForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
						Messages.Add(clText != null ? (string)clText.GetValue(clForm) : clForm.Text);
						clForm.DialogResult = MessageBoxAnswer;
						return;
					}
					else if (clForm is GenericExceptionDialog && clForm.Visible)
					{
						Errors.Add(((TextBox)clForm.Controls[clForm.Controls.Count - 1]).Text);
						clForm.DialogResult = DialogResult.Ignore;
						return;
					}
			};
			m_clErrorWatch.Start();
			Window.Show();
			Application.DoEvents();
		}

		public T Field<T>(string strName)
		{
			return (T)typeof(MainWindow).GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Window);
		}

		/// <summary>Whether a menu item is enabled as the menu shows it when it opens.</summary>
		public bool IsEnabled(string strMenuItem)
		{
			MenuItem clItem = Field<MenuItem>(strMenuItem);
			Field<UICommandManager>("m_clUICommandManager").UpdateMenuUIState(clItem.Parent.MenuItems, false);
			return clItem.Enabled;
		}

		/// <summary>Adds an element of a type below a parent through the tree's add command.</summary>
		public T Add<T>(Element clParent) where T : Element
		{
			new ElementTreeControl.AddNewCommand(Tree, clParent, typeof(T)).Execute(Window);
			return System.Linq.Enumerable.Last(System.Linq.Enumerable.OfType<T>(clParent.Children));
		}

		public ElementTreeControl Tree { get { return Field<ElementTreeControl>("m_clElementTree"); } }

		/// <summary>Selects an element in the tree and clicks a menu item of the main window.</summary>
		public void Click(string strMenuItem, Element clSelect = null)
		{
			if (clSelect != null)
			{
				Window.ActiveControl = Tree;
				Tree.SelectedElement = clSelect;
			}
			Field<MenuItem>(strMenuItem).PerformClick();
			Application.DoEvents();
		}

		/// <summary>Acts on the next dialog of type T once it is open (modal dialogs block the caller).</summary>
		public static Timer WhenOpen<T>(Action<T> clAction, Func<T, bool> fnMatch = null) where T : Form
		{
			Timer clTimer = new Timer();
			clTimer.Interval = 100;
			clTimer.Tick += delegate
			{
				foreach (Form clForm in Application.OpenForms)
				{
					if (clForm is T && clForm.Visible && (fnMatch == null || fnMatch((T)clForm)))
					{
						clTimer.Stop();
						clTimer.Dispose();
						clAction((T)clForm);
						return;
					}
				}
			};
			clTimer.Start();
			return clTimer;
		}

		/// <summary>All elements below (and with) an element, parents first.</summary>
		public static System.Collections.Generic.List<Element> All(Element clElement)
		{
			System.Collections.Generic.List<Element> aclAll = new System.Collections.Generic.List<Element>();
			aclAll.Add(clElement);
			for (int i = 0; i < aclAll.Count; i++)
				if (aclAll[i].Children != null)
					foreach (Element clChild in aclAll[i].Children)
						aclAll.Add(clChild);
			return aclAll;
		}

		public void Dispose()
		{
			m_clErrorWatch.Dispose();
			typeof(MainWindow).GetField("m_boEmergencyExit", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Window, true);
			Window.Close();
			Window.Dispose();
			Application.DoEvents();
			Environment.CurrentDirectory = m_strOldDirectory;
		}
	}
}
