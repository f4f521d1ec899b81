/*
 * A page is referenced by its 16-bit ID and serialized under the key "Ref", like a page image
 * reference. Page IDs are translated by their own method, TranslatePageRef. The main navigation
 * page (ID 1) and the page of non-visual functions (ID 2) are shared static instances. Equal IDs
 * from other instances name the same pages.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>Reference auf eine Seite</summary>
	[global::System.Serializable()]
	[global::System.ComponentModel.EditorAttribute(typeof(Ixlavik.TouchPanel2V20.UIControls.PageRefEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
	[global::System.ComponentModel.TypeConverterAttribute(typeof(ResourceRefTypeConverter))]
	public class PageRef : ResourceRef, global::System.Runtime.Serialization.ISerializable
	{

		/// <summary>Die Hauptnavigationsseite</summary>
		public static readonly PageRef MainNavigationPage = new PageRef(1);
		/// <summary>Die Seite der nicht sichtbaren Funktionen</summary>
		public static readonly PageRef NonVisualFunctionsPage = new PageRef(2);

		/// <summary>c'tor</summary>
		public PageRef() { }

		/// <summary>c'tor</summary>
		/// <param name="wRef">Referenz-ID</param>
		public PageRef(ushort wRef)
			: base(wRef) { }

		/// <summary>c'tor für Serialisierung</summary>
		protected PageRef(global::System.Runtime.Serialization.SerializationInfo clInfo, global::System.Runtime.Serialization.StreamingContext clContext)
		{
			// Written by GetObjectData under the same key.
			ushort wRef = clInfo.GetUInt16("Ref");
			// Pages use TranslatePageRef, not the image translation. A page ID and an image ID
			// with the same number can map to different values.
			if (clContext.Context is DeserializationContext)
				wRef = ((DeserializationContext)clContext.Context).TranslatePageRef(wRef);
			// The parameterless base constructor has already run. The translated ID goes straight
			// into the inherited field.
			m_wRef = wRef;
		}

		void global::System.Runtime.Serialization.ISerializable.GetObjectData(global::System.Runtime.Serialization.SerializationInfo clInfo, global::System.Runtime.Serialization.StreamingContext clContext)
		{
			// Written untranslated; translation only happens when reading.
			clInfo.AddValue("Ref", m_wRef);
		}
	}
}
