using System;
using System.Text;
using System.ComponentModel;
using System.Resources;
using System.Globalization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// A localized boolean converter
    /// </summary>
    public class LocalizedBooleanConverter : BooleanConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="clResourceManager">Resource manager to use for retrieving resources</param>
        public LocalizedBooleanConverter(ResourceManager clResourceManager)
        {
            m_clResourceManager = clResourceManager;
        }

        /// <summary>
        /// Converts the given object to the type of this converter - by default: converts from Boolean to UI Strings and vv.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext clContext, CultureInfo clCulture, object value)
        {
            // Strings are first compared against the localized texts. If there is no match, the
            // base converter handles them, for example invariant "True" or "False".
            if (value is string)
            {
                object valueStored = this.StringToValue(clCulture, (string)value);
                if (null != valueStored) return valueStored;
            }

            return base.ConvertFrom(clContext, clCulture, value);
        }

        /// <summary>
        /// Converts to the given object to another type - by default: converts from booleans to UI Strings and vv.
        /// </summary>
        /// <param name="clContext"></param>
        /// <param name="clCulture"></param>
        /// <param name="value"></param>
        /// <param name="clDestinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext clContext, CultureInfo clCulture, object value, Type clDestinationType)
        {
            // The cast assumes value is a bool whenever a string is requested.
            if (value != null && clDestinationType == typeof(string))
            {
                return this.ValueToString(clCulture, (bool)value);
            }
            else
                return base.ConvertTo(clContext, clCulture, value, clDestinationType);
        }

        #region Internal helper functions
        /// <summary>
        /// Converts from a value to a string
        /// </summary>
        /// <param name="clCulture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ValueToString(CultureInfo clCulture, bool value)
        {
            Type type = value.GetType();
            string resKey = value ? "Boolean_True" : "Boolean_False";
            string resText = null;

            try
            {
                // A resource lookup failure is only traced. The fallback below then keeps the
                // editor working.
                resText = m_clResourceManager.GetString(resKey);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("W#LocalizedBooleanConverter.ValueToString({0}) failed: {1}", resKey, e.Message));
            }

            if (resText == null)
            {
                // If there is no translation, the invariant "True" or "False" is used, which the
                // base ConvertFrom also accepts.
                resText = value.ToString();
            }

            return resText;
        }

        /// <summary>
        /// Converts from a string to a value
        /// </summary>
        /// <param name="clCulture"></param>
        /// <param name="strText"></param>
        /// <returns></returns>
        private object StringToValue(CultureInfo clCulture, string strText)
        {
            // The texts are looked up on every call and matched exactly, including case.
            string strFalse = ValueToString(clCulture, false);
            if (strText == strFalse)
            {
                return false;
            }

            string strTrue = ValueToString(clCulture, true);
            if (strText == strTrue)
            {
                return true;
            }

            return null;
        }
        #endregion
        #region Internal state
        /// <summary>
        /// Resource manager to use for retrieving translations for boolean values
        /// </summary>
        private ResourceManager m_clResourceManager;
        #endregion
    }
}
