/*
 * Holds one encoded image as raw bytes, together with its format, pixel size and an optional file
 * name. Equals and GetHashCode compare resources by value, GetAsBitmap decodes the bytes into a
 * standalone Bitmap, and the ISerializable members store the format as its Guid alongside width,
 * height, data and file name.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Ein Image-Datensatz
	/// </summary>
	[Serializable]
	public class ImageResource : ISerializable
	{
		public ImageFormat ImageFormat;
		public Size Size;
		public byte[] Data;
		public string FileName;

		public ImageResource()
		{
		}

		#region Overrides
		public override bool Equals(object obj)
		{
			ImageResource ir = obj as ImageResource;
			if (ir == null)
				return false;
			if (object.ReferenceEquals(this, ir))
				return true;
			// ImageFormat.Equals compares the format Guids, so a format rebuilt during
			// deserialization still matches the built-in instances.
			if (!object.Equals(this.ImageFormat, ir.ImageFormat))
				return false;
			if (Size != ir.Size)
				return false;
			// Files kann es auch mehrere geben
			if (Data.Length != ir.Data.Length)
				return false;
			if (!object.Equals(FileName, ir.FileName))
				return false;
			// Runs only once the lengths already match. For example, {1,2,3} and {1,2,4} return
			// false at i = 2.
			for (int i=0; i<Data.Length; i++)
			{
				if (Data[i] != ir.Data[i])
					return false;
			}
			return true;
		}
		public override int GetHashCode()
		{
			// Hashes the byte content, so equal resources with separate arrays hash alike.
			int hash = 17;
			if (Data != null)
			{
				foreach (byte b in Data)
					hash = unchecked(hash * 31 + b);
			}
			return hash;
		}
		#endregion

		public Bitmap GetAsBitmap()
		{
			if (Data == null)
			{
				return null;
			}
			MemoryStream clStream = new MemoryStream(Data);
			try
			{
				// Icons are decoded through Icon and converted with ToBitmap. Other formats are
				// copied into a new Bitmap, so the decoded Image can be disposed.
				if (ImageFormat.Equals(ImageFormat.Icon))
				{
					Icon icon = new Icon(clStream);
					Bitmap bitmap = icon.ToBitmap();
					return bitmap;
				}
				else
				{
					using (Image image = Image.FromStream(clStream))
					{
						return new Bitmap(image);
					}
				}
			}
			finally
			{
				// The stream is closed before the bitmap is used; the returned bitmap is a copy
				// that no longer depends on it.
				clStream.Close();
			}
		}

		#region ISerializable

		/// <summary>
		/// Deserialisierungskonstruktor.
		/// </summary>
		protected ImageResource(SerializationInfo clInfo, StreamingContext clContext)
		{
			// Rebuilds the format from the Guid written by GetObjectData. Size is a field, so
			// Width and Height are assigned in place.
			ImageFormat = new ImageFormat(
				(Guid) clInfo.GetValue("ImageFormat", typeof(Guid)));
			Size.Width = (int) clInfo.GetValue("Width", typeof(int));
			Size.Height = (int) clInfo.GetValue("Height", typeof(int));
			Data = (byte[]) clInfo.GetValue("Data", typeof(byte[]));
			FileName = (string) clInfo.GetValue("FileName", typeof(string));
		}

		void ISerializable.GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			clInfo.AddValue( "ImageFormat", ImageFormat.Guid);
			clInfo.AddValue("Width", Size.Width);
			clInfo.AddValue("Height", Size.Height);
			clInfo.AddValue("Data", Data);
			clInfo.AddValue("FileName", FileName);
		}
		#endregion
	}
}
