using System;
using System.ComponentModel;
using System.Globalization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>One undoable change (see UndoManager).</summary>
	public interface IUndoUnit
	{
		/// <summary>Undoes (or redoes) the change; the reverse unit is added to the undo manager.</summary>
		void Do(UndoManager clUndoManager);
		/// <summary>Text shown in the undo/redo lists</summary>
		string Description { get; }
		/// <summary>Text for tracing</summary>
		string InternalDescription { get; }
	}

	/// <summary>Receives the progress of a long operation.</summary>
	public interface IProgressNotify
	{
		void SetProgress(int sdwCurrent, int sdwTotal);
		void SetText(string strText);
		bool HasUserCancelled { get; }
	}

	/// <summary>Receives the errors and warnings of Device.Check.</summary>
	public interface ICheckResult
	{
		void ReportError(CheckSeverity enSeverity, object clWhere, string strError);
	}

	/// <summary>A store of resources (texts, images) addressed by ResourceRef.</summary>
	public interface IResourceManager
	{
		void SetResource(ResourceRef clResourceRef, object clResource);
	}

	/// <summary>Where a device's data is loaded from and saved to (ETS: EtsPersistence).</summary>
	public interface IDevicePersistence
	{
		Device LoadDeviceData();
		void SaveDeviceData(Device clDevice);
		void LoadExternalMainGroups(Device clDevice);
		void LoadExternalMiddleGroups(ExternalMainGroup clMainGroup);
		void LoadExternalGroupAddresses(ExternalMiddleGroup clMiddleGroup);
		/// <summary>Number of characters lost converting texts to the host's code page</summary>
		uint TextConversionLosses { get; set; }
	}

	/// <summary>Thrown when the user cancels an operation.</summary>
	public class OperationAbortedException : ApplicationException
	{
		public OperationAbortedException()
		{
		}
	}

	/// <summary>Delay of a logic gate's output in tenths of a second.</summary>
	[Serializable]
	[TypeConverter(typeof(OutputDelayTypeConverter))]
	public struct OutputDelay : IComparable
	{
		public ushort Value;

		public OutputDelay(ushort wValue)
		{
			Value = wValue;
		}

		public static implicit operator OutputDelay(ushort wValue)
		{
			return new OutputDelay(wValue);
		}

		public int CompareTo(object obj)
		{
			return Value.CompareTo(((OutputDelay)obj).Value);
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}

	/// <summary>Shows and parses an OutputDelay as its number.</summary>
	public class OutputDelayTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return new OutputDelay(ushort.Parse(((string)value).Trim(), culture));
			return base.ConvertFrom(context, culture, value);
		}
	}

	/// <summary>Shows and parses a NumberFormat as its pattern, e.g. "000.00".</summary>
	public class NumberFormatTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return NumberFormat.Parse((string)value);
			return base.ConvertFrom(context, culture, value);
		}
	}
}
