using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.ResourceFactory;
using EIBA.Interop.EtecDOM;
using EIBA.Interop.EtecFwk;

using EIBA.Interop.EtecHawk;
using SHDocVw;

namespace Ixlavik.TouchPanel2V20.EtsPlugin
{
    [Guid(Guids.HawkPlugInGuid), ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class HawkPlugInAdapter : IDeviceCreateImageCorrected
    {

	/// <summary>
	/// Initializes a new instance of the <see cref="HawkPlugInAdapter"/> class.
	/// </summary>

	public HawkPlugInAdapter()
	{
	}

	/// <summary>
	/// This method has been implemented to support the
	/// interface <see cref="IDeviceCreateImageCorrected"/>.
	/// </summary>

	public void CreateImage(
	    EIBA.Interop.EtecHawk.IDeviceData pDeviceData,
	    EIBA.Interop.EtecHawk.IDeviceDescriptor pTarget,
	    EIBA.Interop.EtecHawk.DEVICE_ACCESS_TYPE
		eDeviceAccess,
	    EIBA.Interop.EtecHawk.IHawkUICallback
		pCallback,
	    uint dwOptions,
	    out EIBA.Interop.EtecHawk.IMAGE_SEGMENTS
		pImage,
	    out System.Runtime.InteropServices.UCOMIStream
		ppProcedureStream)
	{
	    // Out parameters are assigned first so the method can exit by throwing; no image is ever
	    // produced.
	    ppProcedureStream = null;
	    pImage.cSegments = 0;
	    pImage.pSegments = IntPtr.Zero;

	    // The culture is set before reading the message so that it comes out in the tool's
	    // language.
	    CultureInfo clCultureInfo = Util.GetUICulture();
	    if (clCultureInfo != null) {
		try {
		    System.Threading.Thread.CurrentThread.CurrentUICulture =
			clCultureInfo;
		} catch(Exception) {
		}
	    }
	    string message;

	    try {
		message = ResFactory.ResourceManager.GetString(
		    "Message_NoEtsDownload");
	    } catch(Exception) {
		// If the resource lookup fails, this English text is used so the user still gets a reason.
		message = "This device cannot be programmed via bus.\n" +
		    "To program this device, please enter the parameter" +
		    " dialog and write the configuration to to a memory medium.";
	    }
	    // Throwing is the only outcome, which refuses every download over the bus.
	    throw new NotImplementedException(message);
	}
    }
}
