/*
 * A page image is referenced by its 16-bit ID and serialized under the key "Ref". The Editor and
 * TypeConverter attributes let a property grid edit it. On deserialization the ID is mapped
 * through TranslatePageImgRef when the streaming context carries a DeserializationContext.
 * Otherwise it is kept as stored.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>Reference auf ein Seitenbild</summary>
	[global::System.Serializable()]
	[global::System.ComponentModel.EditorAttribute(typeof(Ixlavik.TouchPanel2V20.UIControls.PageImgRefEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
	[global::System.ComponentModel.TypeConverterAttribute(typeof(ResourceRefTypeConverter))]
	public class PageImgRef : ResourceRef, global::System.Runtime.Serialization.ISerializable
	{

		/// <summary>c'tor</summary>
		public PageImgRef() { }

		/// <summary>c'tor</summary>
		/// <param name="wRef">Referenz-ID</param>
		public PageImgRef(ushort wRef)
			: base(wRef) { }

		/// <summary>c'tor für Serialisierung</summary>
		protected PageImgRef(global::System.Runtime.Serialization.SerializationInfo clInfo, global::System.Runtime.Serialization.StreamingContext clContext)
		{
			// The key must match the one GetObjectData writes.
			ushort wRef = clInfo.GetUInt16("Ref");
			// Any other context, or none, keeps the stored ID unchanged.
			if (clContext.Context is DeserializationContext)
				wRef = ((DeserializationContext)clContext.Context).TranslatePageImgRef(wRef);
			// This constructor chains to the parameterless base constructor, so the ID is set here
			// in the inherited field.
			m_wRef = wRef;
		}

		void global::System.Runtime.Serialization.ISerializable.GetObjectData(global::System.Runtime.Serialization.SerializationInfo clInfo, global::System.Runtime.Serialization.StreamingContext clContext)
		{
			// Only the ID is written, so the serialization constructor reads back just this one
			// value.
			clInfo.AddValue("Ref", m_wRef);
		}
	}
}
