using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.ResourceFactory;
using Ixlavik.TouchPanel2V20.MainUI;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;


using System.Windows.Forms;

namespace Ixlavik.TouchPanel2V20.EtsPlugin
{
    /// <summary>
    /// This plugin provides the TP2 parameter dialog to run in ETS.
    /// </summary>

    [Guid(Guids.UiPlugInGuid), ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class UiPlugInAdapter : IDeviceParameterDialogCorrected
    {
	private IDevice m_clEtsDevice = null;

	/// <summary>
	/// Initializes a new instance of the <see cref="UiPlugInAdapter"/> class.
	/// </summary>
	public UiPlugInAdapter()
	{
	    // workaround to get working resources in ETS for all cultures
	    AppDomain.CurrentDomain.AssemblyResolve +=
		new ResolveEventHandler(OnResolveEventHandler);
	}

	private Assembly OnResolveEventHandler(object sender,
					       ResolveEventArgs args)
	{
	    // Every failed assembly lookup resolves to this assembly, whatever name was requested.
	    return Assembly.GetExecutingAssembly();
	}

	/// <summary>
	/// Passes objects to the instance for later reference during a
	/// call to the <see cref="ShowModal"/> method. This method is
	/// implemented because the <see cref="IDeviceParameterDialogCorrected"/>
	/// inherits from the interface <see cref="IDeviceParameterDialog"/>.
	/// </summary>
	/// <param name="cObjects">Specifies the number of objects in the
	/// <paramref name="ppUnk"/> array.</param>
	/// <param name="ppUnk">Holds an array of IUnknown interface
	/// pointers to objects being passed to the implementing method.</param>

	public void SetObjects(
	    uint cObjects,
	    object[] ppUnk)
	{
	    try
	    {
		// Exactly one object is accepted; zero or several objects throw before anything is stored.
		if (cObjects != 1)
		    throw new ArgumentException(
			ResFactory.ResourceManager.GetString(
			"Message_OnlyOneDeviceIsSupported"),
			ResFactory.ResourceManager.GetString(
			"Message_UIPlugInAdapterSetObjects"));

		if (!(ppUnk[0] is IDevice))
		    throw new ArgumentException(
			ResFactory.ResourceManager.GetString(
			"Message_MustBeADevice"),
			ResFactory.ResourceManager.GetString(
			"Message_UIPlugInAdapterSetObjects"));

		// The device is kept only until ShowModal ends, which releases it and sets it back to
		// null.
		m_clEtsDevice = (EIBA.Interop.EtecDOM.IDevice)ppUnk[0];
	    }
	    catch (Exception)
	    {
		throw;
	    }
	}

	/// <summary>
	/// Shows the dialog.
	/// </summary>
	/// <param name="hWndOwner">Specifies the window handle of the owner window
	/// of the dialog.</param>

	[SecurityPermission(
	    SecurityAction.LinkDemand,
	    Flags = SecurityPermissionFlag.UnmanagedCode)]

	public void ShowModal(
	    IntPtr hWndOwner)
	{
	    EtsLogTraceListener log = new EtsLogTraceListener();
	    // The listener is attached only for this call and removed in the finally block.
	    System.Diagnostics.Trace.Listeners.Add(log);
	    try
	    {
		// SetObjects must have been called first; a second ShowModal without it fails here.
		if (m_clEtsDevice == null)
		    throw new InvalidOperationException();

		// override UI Culture with setting from ETS
		CultureInfo clCultureInfo = Util.GetUICulture();
		if (clCultureInfo != null) {
		    try {
			System.Threading.Thread.CurrentThread.CurrentUICulture =
			    clCultureInfo;
			Trace.WriteLine(String.Format("I#Setting CurrentThread.CurrentUICulture = {0}", clCultureInfo));
		    } catch(Exception e) {
			Trace.WriteLine(String.Format("W#Problem setting CurrentThread.CurrentUICulture = {0}: {1}", clCultureInfo, e));
		    }
		}

		IDevicePersistence clPersistence =
		    new EtsPersistence(m_clEtsDevice);

		Device clDevice =
		    clPersistence.LoadDeviceData();
		IWin32Window window = null;
		// With a zero handle the dialog has no owner and keeps its taskbar button.
		if (hWndOwner != IntPtr.Zero)
		{
		    window = new WindowWrapper(
			hWndOwner);
		}
		// The main window opens only if the language prompt returns true.
		if (MainWindow.PromptPrimaryLanguage(clDevice, window))
		{
		    using (MainWindow clMainWindow =
			    new MainWindow(
				clDevice))
		    {
			if (window != null)
			    clMainWindow.ShowInTaskbar = false;

			clMainWindow.ShowDialog(window);
		    }
		}
	    }
	    catch (Exception e)
	    {
		Trace.WriteLine("E#Exception in UiPlugInAdapter.ShowModal\n" +
				e.ToString());
		throw;
	    }
	    finally
	    {
		Trace.Listeners.Remove(log);
		log.Dispose();

		// The COM device is released even on failure, so ETS does not keep the reference after the
		// dialog.
		if (m_clEtsDevice != null)
		{
		    if (Marshal.IsComObject(m_clEtsDevice))
			Marshal.ReleaseComObject(m_clEtsDevice);
		    m_clEtsDevice = null;
		}
		// Collect twice around the finalizers so that RCWs freed by finalizers are released before
		// control returns to ETS.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		AppDomain.CurrentDomain.AssemblyResolve -=
		    new ResolveEventHandler(OnResolveEventHandler);
	    }
	}

	private int GetEtsGroupAddressLevels()
	{
	    // 3 is returned only if Format returns normally; an exception still escapes after the
	    // parser is released.
	    int levels = 3;
	    IFormatterParser parser = new FormatterParserClass();

	    try
	    {
		string formatedString =
		    parser.Format(1, "eteC.GroupAddress", 0);
		// The number of '/'-separated parts in a formatted address is the level count, for example
		// "0/0/1" gives 3.
		levels = formatedString.Split('/').Length;
	    }
	    finally
	    {
		if (Marshal.IsComObject(parser))
		    Marshal.ReleaseComObject(parser);
	    }
	    return levels;
	}

	private class WindowWrapper :
	    IWin32Window
	{
	    private IntPtr m_hWnd;

	    public WindowWrapper(IntPtr hWnd)
	    {
		m_hWnd = hWnd;
	    }
	    public IntPtr Handle
	    {
		get { return m_hWnd; }
	    }
	}
    }
}
