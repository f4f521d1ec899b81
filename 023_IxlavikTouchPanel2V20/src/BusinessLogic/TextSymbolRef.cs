using System;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	[TypeConverter(typeof(ResourceRefTypeConverter))]
	[Editor(typeof(SymbolRefEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[Serializable]
	public class SymbolRef : ResourceRef, ISerializable
	{
		public SymbolRef() : base()
		{
		}

		public SymbolRef(ushort wRef) : base(wRef)
		{
		}

        /// <summary>
        /// Only the index is stored under "Ref", so the same layout serves both reference kinds.
        /// </summary>
        protected SymbolRef(SerializationInfo clInfo, StreamingContext clContext) 
		{
			// Reference muss ausgelesen und ev. übersetzt werden
			// ==================================================
            ushort wRef = clInfo.GetUInt16("Ref");
			if (clContext.Context is DeserializationContext)
			{
				// Symbols are remapped through their own table, separate from texts, so the two
				// reference kinds must never be swapped.
				wRef = ((DeserializationContext) clContext.Context).TranslateSymbolRef(wRef);
			}

			m_wRef = wRef;
		}

		void ISerializable.GetObjectData(SerializationInfo clInfo, StreamingContext clContext) 
		{
			// Information muss dem Serializer zur Verfügung gestellt werden
			// =============================================================
            clInfo.AddValue("Ref", m_wRef);
		}
	}

	[TypeConverter(typeof(TextRefTypeConverter))]
	[Editor(typeof(TextRefEditor), typeof(System.Drawing.Design.UITypeEditor))]
	[Serializable]
	public class TextRef : ResourceRef, ISerializable
	{
		public TextRef() : base()
		{			
		}

        public TextRef(ushort wRef) : base(wRef)
		{			
		}

        protected TextRef(SerializationInfo clInfo, StreamingContext clContext) 
		{
			// Reference muss ausgelesen und ev. übersetzt werden
			// ==================================================
            ushort wRef = clInfo.GetUInt16("Ref");
			if (clContext.Context is DeserializationContext)
			{
				// A DeserializationContext remaps the stored index into the target device's text
				// table, e.g. when texts are merged from another project; any other context keeps
				// the stored value unchanged.
				wRef = ((DeserializationContext) clContext.Context).TranslateTextRef(wRef);
			}

			m_wRef = wRef;
		}

		void ISerializable.GetObjectData(SerializationInfo clInfo, StreamingContext clContext) 
		{
			// Information muss dem Serializer zur Verfügung gestellt werden
			// =============================================================
            clInfo.AddValue("Ref", m_wRef);
		}
	}

	public class TextRefTypeConverter : TypeConverter 
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
		{ 
			if (sourceType == typeof(string)) 
			{
				if (context == null || !(context.Instance is Element))
					return false;

				Element clElement = (Element) context.Instance;
				
				// Kann nur für Elemente verwendet werden, die einem Root hängen... 
				Root clRoot = clElement.Root;
				if (clRoot == null || clRoot.Device == null)
					return false;

				// und nur für die erste UI-Language
				TextResourceManager clResources = clRoot.Device.TextResourceManager;
				// Typing is refused unless the primary language is active, so the grid shows the
				// property as read-only text instead of failing on edit.
				if (clResources.CurrentUILanguage != 0)
					return false;

				return true;
			}
			
			// beim Default holen
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
		{ 
			if (value is string && context != null && context.Instance is Element) 
			{
				Element clElement = (Element) context.Instance;
				
				// Kann nur für Elemente verwendet werden, die einem Root hängen... 
				Root clRoot = clElement.Root;
				if (clRoot != null && clRoot.Device != null)
				{
					TextResourceManager clResources = clRoot.Device.TextResourceManager;

					// und nur für die erste UI-Language
					if (clResources.CurrentUILanguage != 0)
					{
						// ConvertFrom repeats the CanConvertFrom check and throws, since a caller
						// may convert without asking first.
						string strMessage = ResourceFactory.ResFactory.ResourceManager.GetString("Message_ChangeTextUILanguageIsNotPrimary");
						throw(new NotSupportedException(strMessage));
					}
					
					// Text kopieren oder neuen Text einfügen
					// ======================================
					bool	fCreated   = false;
					// The string is either matched to an existing text or stored as a new one;
					// fCreated reports which case happened.
					TextRef clTextRef = clResources.SmartGetNewTextRef(clElement, context.PropertyDescriptor, (string) value, false, out fCreated);
					// Only a newly created text gets its other languages cleared, so editing never
					// wipes translations of a text that other properties share.
					if (fCreated == true)
					{
						// Schauen, ob Language-Strings austauschen...
						// ===========================================
						for (ushort wIndex = 1; wIndex < clResources.LanguageCount; wIndex++)
						{						
							// Text leeren...
							clResources.SetText(clTextRef, wIndex, null);
						}
					}

					return clTextRef;
				}
			}
			
			// beim Default holen
			return base.ConvertFrom(context, culture, value);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
		{
			if (value is TextRef && destinationType == typeof(string) && context != null && context.Instance is Element)
			{
				// Wenn schon leer, gleich retournieren...
				if (((TextRef) value).IsEmpty)
					return "";

				Element clElement = (Element) context.Instance;
				
				// Kann nur für Elemente verwendet werden, die einem Root hängen... 
				Root clRoot = clElement.Root;
				if (clRoot != null && clRoot.Device != null)
				{
					TextResourceManager clResources = clRoot.Device.TextResourceManager;

					// Text suchen...
					// ==============
					string strText = clResources.GetText((TextRef) value);
					if (strText != null)
					{
						// Hidden texts carry this marker prefix; it is stripped for display, so
						// "$Invisible$Door" shows as "Door".
						if (strText.StartsWith("$Invisible$"))
							return strText.Substring("$Invisible$".Length);

						return strText;
					}
					// A text missing in the current UI language shows as empty, never as null.
					return ""; // UI-Language nicht gefunden
				}
			}

			// beim Default holen
			return base.ConvertTo(context, culture, value, destinationType);
		}		
	}	
}
