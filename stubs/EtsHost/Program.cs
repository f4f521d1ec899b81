// Plays ETS's part for the designer plug-in: builds a stand-in device in a project with one main
// and middle group, hands it to the plug-in and opens the plug-in's parameter dialog.
// Start: xvfb-run -a mono stubs/EtsHost/bin/Debug/EtsHost.exe   (MONO_IOMAP=all)
using System;
using EIBA.Interop.EtecDOM;
using Ixlavik.TouchPanel2V20.EtsPlugin;

namespace EtsHost
{
	public static class Program
	{
		/// <summary>A touch panel device as ETS would hand it to the plug-in.</summary>
		public static DeviceClass CreateDevice()
		{
			DeviceClass clDevice = new DeviceClass(new ApplicationProgram(30, 0x0A02, 0x20), 0x1101, "Touch Panel 2");
			IMainGroup clMain = clDevice.Project.MainGroups.Add(1, "Building");
			IMiddleGroup clMiddle = clMain.MiddleGroups.Add(0, "Lights");
			clMiddle.GroupAddresses.Add(1, "Hall");
			return clDevice;
		}

		/// <summary>
		/// What a Windows machine with ETS has and the plug-in relies on: the user's
		/// Software\Microsoft registry key.
		/// </summary>
		public static void PrepareHost()
		{
			Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft").Close();
		}

		[STAThread]
		public static void Main(string[] astrArgs)
		{
			PrepareHost();
			DeviceClass clDevice = CreateDevice();
			UiPlugInAdapter clAdapter = new UiPlugInAdapter();
			clAdapter.SetObjects(1, new object[] { clDevice });
			clAdapter.ShowModal(IntPtr.Zero);
			object objData = clDevice.ReadExtData("IxlavikTouchPanel2");
			Console.WriteLine("Extension data: {0} bytes", objData is byte[] ? ((byte[])objData).Length : 0);
		}
	}
}
