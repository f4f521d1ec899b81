using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region ResourceRefTypeConverter
	/// <summary>
	/// ResourceRefTypeConverter.
	/// </summary>
	public class ResourceRefTypeConverter : System.ComponentModel.TypeConverter
	{
		#region ConvertTo
		/// <summary>
		/// Converts the given value object to the specified destination type.
		/// </summary>
		/// <param name="context">
		/// An <see cref="ITypeDescriptorContext"/> that provides a format context.
		/// </param>
		/// <param name="culture">
		/// A CultureInfo. If null is passed, the current culture is assumed.
		/// </param>
		/// <param name="value">
		/// The <see cref="Object"/> to convert.
		/// </param>
		/// <param name="destinationType">
		/// The <see cref="Type"/> to convert the value to.
		/// </param>
		/// <returns>
		/// An <see cref="Object"/> that represents the converted value.
		/// </returns>
		public override object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			object value,
			Type destinationType)
		{
			// Only string output for a property shown on an Element is rewritten; any other value,
			// target type or context falls back to the base converter.
			if ((value == null || value is ResourceRef) && destinationType == typeof(string) && context != null && context.Instance is Element)
			{
				string result = "";
				// A null value and an empty reference both show the same localized text instead of
				// a file name.
				if (value == null || ((ResourceRef) value).IsEmpty)
				{
					result = ResFactory.ResourceManager.GetString("ResourceRef_Empty");
				}
				else if (value is PageImgRef || value is SlideshowImgRef || value is SymbolRef)
				{
					string extension;
					if (value is SymbolRef)
					{
						extension = "ico";
					}
					else
					{
						extension = "jpg";
					}
					// The id is written as four upper-case hex digits, so id 26 shows as
					// "X001A.jpg", or "X001A.ico" for a SymbolRef.
					result = String.Format("X{0:X4}.{1}", ((ResourceRef) value).ToUInt16(), extension);
				}
				// Any other non-empty ResourceRef type yields an empty string.
				return result;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		#endregion
	}
	#endregion
}
