#region Imports

using System;
using System.Runtime.InteropServices;
using EIBA.Interop.EtecDOM;

using Trace = System.Diagnostics.Trace;

#endregion

namespace Ixlavik.TouchPanel2V20.EtsPlugin
{
  #region Documentation

  /// -------------------------------------------------------------
  /// <summary>
  /// Adapter class for the ETS3+ data plug in interface.
  /// </summary>
  /// -------------------------------------------------------------

  #endregion

  [Guid("30321EE8-7C7E-46A5-A804-2FB64D22F7CE")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  public class DataPlugInAdapter : IDataPluginDeviceEvent, IDataPluginDeviceTransferParameters
  {
    public DataPlugInAdapter()
    {
    }

    #region ETS .NET Sample calls

    // Device added to the design.
    // Example: 
    //  Device is added to a group => clDevice.Parent is IGroup
    //  Device is pasted to a group => clDevice.Parent is IGroup
    //  Device is pasted to a line => clDevice.Parent is ILine
    //  Device is pasted to a device => clDevice.Parent is IDevice
    // If clCreatedFrom!=null, this object is the source of clDevice.
    public void OnAddDevice(IDomBaseObject clDevice,
      IDomBaseObject clCreatedFrom)
    {
      // Each entry point attaches its own listener for the call, so Trace output only reaches the
      // host log while the call runs.
      var listener = new EtsLogTraceListener();
      Trace.Listeners.Add(listener);
      try
      {
        // A new device without a source gets nothing copied; data is copied only from one device
        // to another.
        if (clCreatedFrom != null &&
            clCreatedFrom is IDevice &&
            clDevice is IDevice)
        {
          CopyParameters((IDevice)clCreatedFrom, (IDevice)clDevice);
        }
      }
      catch (Exception e)
      {
        // The error is logged through the listener with the "E#" prefix and then rethrown, so the
        // host still sees the failure.
        Trace.WriteLine("E#Exception in DataPlugInAdapter.TransferParameters\n" + e);
        throw;
      }
      finally
      {
        // The listener is removed before it is disposed, so no later Trace call reaches a released
        // log source.
        Trace.Listeners.Remove(listener);
        listener.Dispose();

        // Forces COM wrappers that were not released explicitly to be collected and finalized
        // before control returns to the host.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
      }
    }

    // Device deleted from the design.
    public void OnDeleteDevice(IDomBaseObject clDevice)
    {
    }


    // Called when parameters should be copied from the source device (clSource)
    // to one or more target devices.
    //
    // Sample inputs:  clSource.Type=deviceproduct, clTargets=[deviceproduct].  "copy/paste parameters"
    // Sample inputs:  clSource=device, clTargets=[device].  RMB "Copy parameters from ..."
    public void TransferParameters(IDomBaseObject clSource,
      IDomBaseCollection clTargetDevices,
      IDomOperationProgress clProgress)
    {
      var listener = new EtsLogTraceListener();
      Trace.Listeners.Add(listener);
      try
      {
        // Returns without any action when the source is not a device or there are no targets.
        if (clSource is IDevice && clTargetDevices.Count > 0)
        {
          foreach (object o in clTargetDevices)
          {
            if (o is IDevice)
            {
              CopyParameters((IDevice)clSource, (IDevice)o);
            }

            // Each enumerated target is released right after use, including items that are not
            // devices.
            if (Marshal.IsComObject(o)) Marshal.ReleaseComObject(o);
          }
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine("E#Exception in DataPlugInAdapter.TransferParameters\n" + e);
        throw;
      }
      finally
      {
        Trace.Listeners.Remove(listener);
        listener.Dispose();

        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
      }
    }

    public void CanTransferParameters()
    {
    }

    private void CopyParameters(IDevice clSource, IDevice clTarget)
    {
      // Only the "IxlavikTouchPanel2" extension data block is copied; the value is passed on
      // unchanged, whatever its content.
      object oValue = ((IDeviceExtData)clSource).ReadExtData("IxlavikTouchPanel2");
      ((IDeviceExtData)clTarget).WriteExtData("IxlavikTouchPanel2", oValue);
    }

    #endregion
  }
}
