/*
 * Holds a serializable reference to a slideshow image as a ushort id, writing it under the key
 * "Ref" and, when read back with a DeserializationContext, remapping it through that context
 * before storing it.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>Reference auf eine SlideshowImg-Instanz</summary>
	[global::System.Serializable()]
	[global::System.ComponentModel.EditorAttribute(typeof(Ixlavik.TouchPanel2V20.UIControls.SlideshowImgRefEditor), typeof(global::System.Drawing.Design.UITypeEditor))]
	[global::System.ComponentModel.TypeConverterAttribute(typeof(ResourceRefTypeConverter))]
	public class SlideshowImgRef : ResourceRef, global::System.Runtime.Serialization.ISerializable
	{
		/// <summary>c'tor</summary>
		public SlideshowImgRef() { }

		/// <summary>c'tor</summary>
		/// <param name="wRef">Referenz-ID</param>
		public SlideshowImgRef(ushort wRef)
			: base(wRef) { }

		/// <summary>c'tor für Serialisierung</summary>
		/// <param name="clInfo">Serialisierungsinformation</param>
		/// <param name="clContext">Serialisierungskontext</param>
		protected SlideshowImgRef(global::System.Runtime.Serialization.SerializationInfo clInfo, global::System.Runtime.Serialization.StreamingContext clContext)
		{
			// This is the same key that GetObjectData writes, so both sides must change together.
			ushort wRef = clInfo.GetUInt16("Ref");

			// Without a DeserializationContext the stored id is kept unchanged; with one, the
			// translated id replaces it.
			if (clContext.Context is DeserializationContext)
				wRef = ((DeserializationContext)clContext.Context).TranslateSlideshowImgRef(wRef);

			// finale Zuweisung
			m_wRef = wRef;
		}

		/// <summary>
		/// Only the id is written, and the protected constructor reads it back.
		/// </summary>
		void global::System.Runtime.Serialization.ISerializable.GetObjectData(global::System.Runtime.Serialization.SerializationInfo clInfo, global::System.Runtime.Serialization.StreamingContext clContext)
		{
			clInfo.AddValue("Ref", m_wRef);
		}
	}
}
