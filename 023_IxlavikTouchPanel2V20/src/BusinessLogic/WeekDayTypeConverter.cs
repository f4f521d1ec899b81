/*
 * Converts a WeekDay to text by calling its ToString; other target types go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

#pragma warning disable 1591

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
  internal class WeekDayTypeConverter : TypeConverter
  {
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        return ((WeekDay)value).ToString();
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
