/*
 * A resource reference that identifies a user by number, where zero is the administrator and
 * regular users start at one. Custom serialization stores only the number under "Ref". During
 * deserialization the number can be remapped through a DeserializationContext. The type converter
 * shows a user reference as the referred user's caption when the reference is edited on an
 * element.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Class UserRef. Inherits from ResourceRef
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(UserRefTypeConverter))]
	[Editor(typeof(UserRefEditor), typeof(System.Drawing.Design.UITypeEditor))]
	public class UserRef : ResourceRef, ISerializable
	{
		public const ushort AdministratorUserID = 0;
		public const ushort FirstUserID = 1;			// smallest User ID for a regular user
	
		public UserRef()
		{
		}
		public UserRef(ushort wRef)
			: base(wRef)
		{
		}
		
		// *******************************************************************************
		// Special serialization

		protected UserRef(SerializationInfo clInfo, StreamingContext clContext)
		{
			// The stored number is read first and may then be replaced, because the user numbers
			// in the saved data may not match those in the target.
			ushort wUserRef = clInfo.GetUInt16("Ref");

			// A translation happens only when the streaming context carries a
			// DeserializationContext. Otherwise the saved number is kept unchanged.
			if (clContext.Context is DeserializationContext)
			{
				wUserRef = ((DeserializationContext)clContext.Context).TranslateUserRef(wUserRef);
			}

			m_wRef = wUserRef;
		}
		void ISerializable.GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			clInfo.AddValue("Ref", m_wRef);
		}
	}

	/// <summary>
	/// UserRef type converter
	/// </summary>
	public class UserRefTypeConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// The caption lookup needs a string target and an element being edited, since the
			// element's Root resolves the user and the device supplies the text.
			if (value is UserRef && destinationType == typeof(string) && context != null && context.Instance is Element)
			{
				Root clRoot = ((Element)context.Instance).Root;
				if (clRoot != null && clRoot.Device != null)
				{
					User clUser = clRoot.GetUser((UserRef)value);
					if (clUser != null)
					{
						// The caption text is fetched for language 0.
						string strString = clRoot.Device.TextResourceManager.GetText(clUser.Caption, (ushort)0);
						if (strString != null)
						{
							// return caption of the referred User element
							return strString;
						}
					}
				}
			}
			// If any step fails, for example there is no root, no device, no user or no text, the
			// default conversion is used.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
