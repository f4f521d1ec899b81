/*
 * Type converter that shows one fixed text for any value: converting to string returns the text
 * given to the constructor, whatever the value, and every other target type is handed to the base
 * TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    // Klasse zur Umwandlung von Zeichenketten
    public class ConstantTextTypeConverter : TypeConverter
    {
        private string m_strText;

        public ConstantTextTypeConverter(string strText)
        {
            m_strText = strText;
        }

        // zur Umwandlung in den entsprechenden Datentyp
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destinationType)
        {
            if(destinationType == typeof(System.String))
            {
                return m_strText;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
