using System;
using System.Text;
using System.ComponentModel;
using System.Resources;
using System.Globalization;
using System.Collections;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// An extension of the (standard) EnumConverter for dropdown editors (see PropertyGrid)
    /// It allows to use different names (in a resource file) for the enum names, allowing
    /// localizable enum display and entry
    /// </summary>
    public class LocalizedEnumConverter : EnumConverter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="clType">Enum type for which to convert from and to strings</param>
        /// <param name="clResourceManager">Resource manager to use for retrieving resources</param>
        /// <param name="strResourceBaseName">Full name of the enum (base name for resource search)</param>
        public LocalizedEnumConverter(System.Type clType, ResourceManager clResourceManager, string strResourceBaseName)
            : base(clType)
        {
            m_clResourceManager = clResourceManager;
            m_strResourceBaseName = strResourceBaseName;
        }

        /// <summary>
        /// Converts the given object to the type of this converter.
        /// </summary>
        /// <param name="clContext"></param>
        public override object ConvertFrom(ITypeDescriptorContext clContext, CultureInfo clCulture, object value)
        {
            if (value is string)
            {
                object valueStored = StringToValue(clContext, clCulture, (string)value);
                if (null != valueStored) return valueStored;
            }

            return base.ConvertFrom(clContext, clCulture, value);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information
        /// </summary>
        /// <param name="clContext">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="clCulture">A CultureInfo object. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="clDestinationType">The Type to convert the value parameter to</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext clContext, CultureInfo clCulture, object value, Type clDestinationType)
        {
            if (value != null && clDestinationType == typeof(string))
            {
                return this.ValueToString(clContext, clCulture, value);
            }
            else
                return base.ConvertTo(clContext, clCulture, value, clDestinationType);
        }

        /// <summary>
        /// Return the collection of legal values for this converter. The resulting collection may vary,
        /// depending on whether or not a context was specified in the constructor.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that specifies the context this type converter is working in.</param>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // First: Get all standard .Net names
            StandardValuesCollection clResult = base.GetStandardValues(context);

            // Special handling: Filter some values out
            if (null != context
                && context.Instance is Element)
            {
                // An Element instance can restrict which enum values the dropdown offers.
                clResult = ((Element)context.Instance).FilterEnumValues(this.EnumType, clResult);
            }

            return clResult;
        }
        #region Internal helper functions
        /// <summary>
        /// Converts from a value to a string
        /// </summary>
        /// <param name="clContext">Context for conversion</param>
        /// <param name="clCulture">Culture for conversion</param>
        /// <param name="value">Value object to convert from</param>
        /// <returns></returns>
        private string ValueToString(ITypeDescriptorContext clContext, CultureInfo clCulture, object value)
        {
            Type type = value.GetType();
            string resText = null;

            // Only in an Element context are scene values 0x30..0x37 shown as the panel's own
            // scene names. Without a context they use the resource text.
            if (clContext != null && clContext.Instance is Element &&
                type == typeof(ButtonFunction) && (byte)(ButtonFunction)value >= 0x30 && (byte) (ButtonFunction) value <= 0x37)
            {
                // Special handling: ButtonFunction 30..37 (Scenes 0..7) are mapped to the current scene names
                int nScene = ((byte)(ButtonFunction)value - 0x30);
                resText = LocalizedEnumConverter.GetSceneName(((Element)clContext.Instance).Root, nScene);
            }

            if (resText == null)
            {
                // The resource key is base name, underscore and enum member name. Example: base
                // "X" and member "On" give "X_On".
                string resKey = string.Format("{0}_{1}", m_strResourceBaseName, value.ToString());
                try
                {
                    resText = m_clResourceManager.GetString(resKey);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(String.Format("W#LocalizedEnumConverter.ValueToString({0}) failed: {1}", resKey, e.Message));
                }
            }

            if (resText == null)
            {
                // The last fallback is the enum member name, so a value always has some text.
                resText = value.ToString();
            }

            return resText;
        }

        /// <summary>
        /// Get scene name from root + scene number
        /// </summary>
        /// <param name="clRoot">Device root object</param>
        /// <param name="nScene">Scene number to get (0..7)</param>
        public static string GetSceneName(Root clRoot, int nScene)
        {
            if (null != clRoot
                && null != clRoot.NonVisualFunctionsPage)
            {
                SceneModule clModule = (SceneModule) clRoot.NonVisualFunctionsPage.Children[typeof (SceneModule)];
                if (null != clModule)
                {
                    foreach (Element clElement in clModule.Children)
                    {
                        if (clElement is Scene)
                        {
                            // nScene counts only Scene children, in child order. Example: nScene 2
                            // selects the third Scene. Null is returned if there are fewer scenes.
                            if (nScene-- == 0)
                            {
                                return clRoot.Device.TextResourceManager.GetText(((Scene)clElement).Caption);
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Converts from a string to a value
        /// </summary>
        /// <param name="clContext">Context of conversion</param>
        /// <param name="clCulture">Culture of conversion</param>
        /// <param name="strText">String to convert from</param>
        /// <returns></returns>
        private object StringToValue(ITypeDescriptorContext clContext, CultureInfo clCulture, string strText)
        {
            // We search for the correct enum value by going through the list of
            // enum values and grabbing each one's string representation (via
            // ValueToString) and comparing that to the value we were given.
            if (null == m_clStringToValue)
            {
                // The reverse map is built once, from the first call's context and culture, and
                // cached for the converter's lifetime. Later changes to scene names or language
                // are not reflected.
                m_clStringToValue = new Hashtable();
                // Called without a context, so no Element filtering or scene-name mapping is
                // applied while building the map.
                foreach (object value in GetStandardValues())
                {
                    string strText2 = ValueToString(clContext, clCulture, value);
                    // If two values have the same display text, the first one is kept.
                    if (!m_clStringToValue.ContainsKey(strText2))
                        m_clStringToValue.Add(strText2, value);
                }
            }
            if (m_clStringToValue.ContainsKey(strText))
            {
                return m_clStringToValue[strText];
            }

            return null;
        }
        #endregion
        #region Internal state
        /// <summary>
        /// Resource manager to use for retrieving translations for enum values
        /// </summary>
        private ResourceManager m_clResourceManager;

        /// <summary>
        /// Enum name base (used in resource key)
        /// </summary>
        private string m_strResourceBaseName;

        /// <summary>
        /// Hash from string to value for reverse conversion
        /// </summary>
        private Hashtable m_clStringToValue = null;
        #endregion
    }
}
