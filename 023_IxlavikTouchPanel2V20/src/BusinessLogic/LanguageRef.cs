using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Globalization;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Reference to a language which can be serialized.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof(LanguageRefTypeConverter) )]
	[System.ComponentModel.Editor( typeof( Ixlavik.TouchPanel2V20.UIControls.LanguageRefEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
	public class LanguageRef : ResourceRef, ISerializable 
	{
		/// <summary>
		/// Create a new reference.
		/// </summary>
		public LanguageRef()
		{}

		/// <summary>
		/// Create a new reference with specified internal value.
		/// </summary>
		/// <param name="wRef">The internal value.</param>
		public LanguageRef( UInt16 wRef )
			: base( wRef )
		{}

		/// <summary>
		/// Constructor to be used by serialization.
		/// </summary>
		/// <param name="clInfo"></param>
		/// <param name="clContext"></param>
		protected LanguageRef( SerializationInfo clInfo, StreamingContext clContext )
		{
			// Language refs are remapped through the text ref map when loaded with a
			// DeserializationContext; without one, the stored value is kept.
			UInt16 wRef = clInfo.GetUInt16( "Ref" );
			if ( clContext.Context is DeserializationContext ) wRef = ((DeserializationContext)clContext.Context).TranslateTextRef( wRef );
			m_wRef = wRef;
		}
		
		#region ISerializable Members

		void ISerializable.GetObjectData( SerializationInfo clInfo, StreamingContext clContext )
		{
			// "Ref" must match the key read in the deserialization constructor.
			clInfo.AddValue( "Ref", m_wRef );
		}

		#endregion
	}

	public class LanguageRefTypeConverter : TypeConverter
	{
		/// <summary>
		/// The language name is shown only when the edited object is an Element under a Root that
		/// has a Device. In every other case the base conversion is used.
		/// </summary>
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			// We only handle conversions *from* a LanguageRef *to* a string.
			if ( value is LanguageRef && destinationType == typeof( string ) && context != null && context.Instance is Element )
			{
				Root clRoot = ((Element)context.Instance).Root;
				if ( clRoot != null && clRoot.Device != null )
				{
					string strLanguageName = clRoot.Device.TextResourceManager.GetLanguageName( ((LanguageRef)value).ToUInt16() );
					return strLanguageName;
				}
			}
			// Always call base to avoid throwing an exception.
			return base.ConvertTo( context, culture, value, destinationType );
		}
	}
}
