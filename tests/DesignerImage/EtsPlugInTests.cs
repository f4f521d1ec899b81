/*
 * Saves a designed device into a source device object, then has the data plug-in adapter copy that
 * design to a newly added device and to two transfer targets, and checks that the image plug-in
 * adapter refuses to create a bus image with the localized message. FunctionPages loads the design
 * from a device object and counts its function pages, with the current directory switched around
 * the load.
 */
using System;
using System.Linq;
using EIBA.Interop.EtecDOM;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using Ixlavik.TouchPanel2V20.EtsPlugin;
using Tests.Designer;
using Xunit;

namespace Tests.DesignerImage
{
	/// <summary>The ETS data plug-in copies the designer's data between devices; the bus download is refused.</summary>
	public class EtsPlugInTests
	{
		static int FunctionPages(DeviceClass clDevice)
		{
			// The designer finds its files relative to the root folder (see DesignerSession).
			string strOldDirectory = Environment.CurrentDirectory;
			Environment.CurrentDirectory = "/";
			// The finally block puts the old current directory back even when the load throws, so
			// later tests start from the usual directory.
			try
			{
				return DesignerSession.All(new EtsPersistence(clDevice).LoadDeviceData().Root).OfType<FunctionPage>().Count();
			}
			finally
			{
				Environment.CurrentDirectory = strOldDirectory;
			}
		}

		[Fact]
		public void AddedDeviceAndTransferTargetsGetTheSourceDesign()
		{
			DeviceClass clSource;
			using (DesignerSession s = new DesignerSession())
			{
				ImageTests.Design(s);
				new EtsPersistence(s.EtsDevice).SaveDeviceData(s.Device);
				clSource = s.EtsDevice;
			}
			DeviceClass clAdded = EtsHost.Program.CreateDevice();
			DeviceClass clTarget1 = EtsHost.Program.CreateDevice(), clTarget2 = EtsHost.Program.CreateDevice();
			DataPlugInAdapter clAdapter = new DataPlugInAdapter();

			// With a null source the added device gets no design, so zero pages are counted; only
			// the call with the source copies the page.
			clAdapter.OnAddDevice(clAdded, null);
			Assert.Equal(0, FunctionPages(clAdded));
			clAdapter.OnAddDevice(clAdded, clSource);
			Assert.Equal(1, FunctionPages(clAdded));

			DomCollection<object> clTargets = new DomCollection<object>();
			clTargets.AddItem(clTarget1);
			clTargets.AddItem(clTarget2);
			clAdapter.TransferParameters(clSource, clTargets, null);
			Assert.Equal(1, FunctionPages(clTarget1));
			// The second target is compared by its raw extension data, so it must match the source
			// byte for byte.
			Assert.Equal((byte[])clSource.ReadExtData("IxlavikTouchPanel2"), (byte[])clTarget2.ReadExtData("IxlavikTouchPanel2"));
		}

		[Fact]
		public void BusDownloadIsRefused()
		{
			EIBA.Interop.EtecHawk.IMAGE_SEGMENTS stImage;
			System.Runtime.InteropServices.UCOMIStream clStream;
			NotImplementedException e = Assert.Throws<NotImplementedException>(() =>
				new HawkPlugInAdapter().CreateImage(null, null, default(EIBA.Interop.EtecHawk.DEVICE_ACCESS_TYPE), null, 0, out stImage, out clStream));
			Assert.Equal(Ixlavik.TouchPanel2V20.ResourceFactory.ResFactory.ResourceManager.GetString("Message_NoEtsDownload"), e.Message);
		}
	}
}
