// Stand-in for ETS's download interop (EIBA.Interop.EtecHawk), as far as the designer plug-in names it.
using System;

namespace EIBA.Interop.EtecHawk
{
	public interface IDeviceData { }
	public interface IDeviceDescriptor { }
	public interface IHawkUICallback { }
	public enum DEVICE_ACCESS_TYPE { DEVICE_ACCESS_TYPE_DOWNLOAD }

	public struct IMAGE_SEGMENTS
	{
		public uint cSegments;
		public IntPtr pSegments;
	}

	public interface IDeviceCreateImageCorrected
	{
		void CreateImage(IDeviceData pDeviceData, IDeviceDescriptor pTarget, DEVICE_ACCESS_TYPE eDeviceAccess,
			IHawkUICallback pCallback, uint dwOptions, out IMAGE_SEGMENTS pImage,
			out System.Runtime.InteropServices.UCOMIStream ppProcedureStream);
	}
}
