using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using CabLib;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Verwalter von Images.
	/// </summary>
	[Serializable]
	public abstract class ImageResourceManager : IResourceManager, ISerializable
	{
		#region Instance variables
		/// <summary>
		/// Referenz auf das Device.
		/// </summary>
		[NonSerialized]
		private Device m_clDevice;
		/// <summary>
		/// Bilder (kleine HIF-Bilder).
		/// </summary>
		private ArrayList m_aclImages;
		/// <summary>
		/// Cached total from GetTotalDataSize, valid only while the flag below is set and the
		/// cluster size matches.
		/// </summary>
		[NonSerialized]
		private uint m_dwCachedTotalDataSize;
		/// <summary>
		/// Size of one cluster
		/// </summary>
		[NonSerialized]
		private uint m_dwCachedTotalDataClusterSize;
		[NonSerialized]
		private bool m_boCachedTotalDataSizeValid = false;
		#endregion

		/// <summary>
		/// The type of the corresponding ImageRef
		/// </summary>
		protected abstract Type TypeResourceRef {get;}

		#region Eigenschaften
		/// <summary>
		/// Größe des Bildes.
		/// </summary>
		public abstract Size Size {get;}
		/// <summary>
		/// Liefert die Dateierweiterung. Das Format wie für GetFileExtensionFromImageFormat
		/// </summary>
		public abstract string FileExtension {get;}
		/// <summary>
		/// Bildformat des Bildes.
		/// </summary>
		public abstract ImageFormat ImageFormat {get;}
		#endregion

		/// <summary>
		/// Ruft eine Instanz von ImageManager ab.
		/// </summary>
		/// <param name="clDevice">Device für den der ImageManager erstellt 
		/// werden soll.</param>
		protected ImageResourceManager(Device clDevice)
		{
			m_clDevice = clDevice;
			m_aclImages = new ArrayList();
		}

		#region IResourceManager Member
		public void SetResource(ResourceRef clResourceRef, object clResource)
		{
			if(clResource == null)
			{
				// A null resource clears the slot, but only if that index exists; out-of-range
				// indices are ignored.
				if(clResourceRef.ToUInt16() < m_aclImages.Count)
				{
					DeleteResource(clResourceRef);
				}
			}
			else
			{
				ImageResource imageRes;
				if(clResource is ImageResource)
				{
					imageRes = (ImageResource)clResource;
				}
				else if(clResource is byte[])
				{
					imageRes = ConvertImageBitsToResource((byte[])clResource);
				}
				else
				{
					// Unsupported resource types are ignored without error.
					return;
				}
				// We need to set dummy entry so that SetImage works
				while(clResourceRef.ToUInt16() >= m_aclImages.Count)
				{
					m_aclImages.Add(null); 
				}
				SetImage(clResourceRef, imageRes);
				m_boCachedTotalDataSizeValid = false;
			}
		}

		public object GetResource(ResourceRef clImageRef)
		{
			if (clImageRef == null || clImageRef.IsEmpty)
			{
				return null;
			}
			if (clImageRef.ToUInt16() >= m_aclImages.Count)
			{
				return null;
			}
			return (ImageResource) m_aclImages[clImageRef.ToUInt16()];
		}

		public ResourceRef[] GetResources()
		{
			int nCount = 0;
			for (ushort w = 0; m_aclImages != null && w < m_aclImages.Count; w++)
			{
				if (m_aclImages[w] != null)
				{
					nCount++;
				}
			}
			ResourceRef[] aclResult = new ResourceRef[nCount];
			if (m_aclImages != null)
			{
				int n = 0;
				for (ushort w = 0; w < m_aclImages.Count; w++)
				{
					if (m_aclImages[w] != null)
					{
						aclResult[n++] = CreateResourceRef(w);
					}
				}
			}
			return aclResult;
		}

		public void DeleteResource(ResourceRef clImageRef)
		{
			ushort w = clImageRef.ToUInt16();
			if (w >= m_aclImages.Count)
			{
				throw new ArgumentException();
			}
			if (m_aclImages[w] != null)
			{
				// The removed image goes into an undo unit so undo can restore it at the same
				// index.
				if (m_clDevice != null && m_clDevice.UndoManager.Enabled)
				{
					m_clDevice.UndoManager.Add(
						new ChangeResourceUndoUnit(this, clImageRef, m_aclImages[w]));
				}
				m_aclImages[w] = null;
			}
			// Invalidated even when the slot was already empty.
			m_boCachedTotalDataSizeValid = false;
		}

		public void DeleteAllResources()
		{
			if (m_aclImages == null || m_aclImages.Count == 0)
			{
				return;
			}
			if (m_clDevice != null && m_clDevice.UndoManager.Enabled)
			{
				// All single deletions are grouped under one parent unit so one undo restores
				// every image.
				ParentUndoUnit clParentUndoUnit = new ParentUndoUnit(false);
				m_clDevice.UndoManager.Open(clParentUndoUnit);
				for (ushort w = 0; w < m_aclImages.Count; w++)
				{
					if (m_aclImages[w] != null)
					{
						m_clDevice.UndoManager.Add(
							new ChangeResourceUndoUnit(this, CreateResourceRef(w), m_aclImages[w]));
					}
				}
				m_clDevice.UndoManager.Close(clParentUndoUnit, true);
			}
			m_aclImages.Clear();
			m_boCachedTotalDataSizeValid = false;
		}

		public virtual void LoadStandardResources()
		{
		}
		#endregion

		/// <summary>
		/// Fügt ein Bild an der nächsten freien Stelle hinzu.
		/// </summary>
		/// <param name="res">Hinzuzufügendes Bild</param>
		/// <returns>ImageRef der Bildstelle die mit dem angegebenen Bild
		/// belegt wurde.</returns>
		/// <exception cref="OutOfMemoryException">Falls Liste voll</exception>
		public ResourceRef AddResource(ImageResource res)
		{
			ResourceRef clResourceRef = null;
			// The loop does not stop at the first gap, so the last free slot is the one used.
			for (ushort w = 0; w < m_aclImages.Count; w++)
			{
				if (m_aclImages[w] == null)
				{
					clResourceRef = CreateResourceRef(w);
				}
			}
			if (clResourceRef == null)
			{
				ushort wNewIndex = (ushort) m_aclImages.Count;
				// Index 65535 is never handed out; the list holds at most 65535 entries.
				if (wNewIndex == UInt16.MaxValue)
				{
					throw new OutOfMemoryException();
				}
				m_aclImages.Add(null);
				clResourceRef = CreateResourceRef(wNewIndex);
			}
			SetImage(clResourceRef, res);
			m_boCachedTotalDataSizeValid = false;
			return clResourceRef;
		}

		/// <summary>
		/// Fügt ein Bild an der nächsten freien Stelle hinzu.
		/// </summary>
		/// <param name="abImage">Image-Bits</param>
		/// <returns>ImageRef der Bildstelle die mit dem angegebenen Bild
		/// belegt wurde.</returns>
		/// <exception cref="OutOfMemoryException">Falls Liste voll</exception>
		public ResourceRef AddResource(byte[] abImage)
		{
			return AddResource(ConvertImageBitsToResource(abImage));
		}

		/// <summary>
		/// Setzt ein Bild an einer angegebenen Stelle.
		/// </summary>
		/// <remarks>
		/// Kann null für das Bild übergeben werden, um einen Eintrag zu löschen.
		/// </remarks>
		/// <param name="clImageRef">ImageRef Index</param>
		/// <param name="res">Bild, null -> löschen an clImageRef</param>
		public void SetImage(ResourceRef clImageRef, ImageResource res)
		{
			if (clImageRef == null || clImageRef.IsEmpty)
			{
				throw new ArgumentException();
			}
			ushort w = clImageRef.ToUInt16();
			if (w >= m_aclImages.Count)
			{
				throw new ArgumentException();
			}
			// Nothing happens and no undo entry is added when the image is unchanged.
			if (!AreImagesEqual((ImageResource) m_aclImages[w], res))
			{
				if (m_clDevice != null && m_clDevice.UndoManager.Enabled)
				{
					m_clDevice.UndoManager.Add(
						new ChangeResourceUndoUnit(
						this, clImageRef, m_aclImages[w]));
				}
				m_aclImages[w] = res;
				m_boCachedTotalDataSizeValid = false;
			}
		}

		/// <summary>
		/// Ruft ein Image an der angegebenen Stelle ab.
		/// </summary>
		/// <returns>Bild an der angegebenen Stelle, bzw. null falls Liste dort undefiniert.</returns>
		/// <param name="clImageRef">HIF Index</param>
		public ImageResource GetImage(ResourceRef clImageRef)
		{
			return (ImageResource) GetResource(clImageRef);
		}

		/// <summary>
		/// Ruft ein Bitmap des Bildes ab, falls vorhanden.
		/// </summary>
		/// <param name="clImageRef">ImageRef Index</param>
		/// <returns>Bitmap des Bildes, oder auf null falls nicht vorhanden</returns>
		public Bitmap GetImageAsBitmap(ResourceRef clImageRef)
		{
			if(clImageRef == null || clImageRef.IsEmpty)
			{
				return null;
			}
			ImageResource clImage = GetImage(clImageRef);
			if(clImage == null)
			{
				return null;
			}
			return clImage.GetAsBitmap();
		}

		/// <summary>
		/// Konvertiert Daten in ein Bild (ImageResource).
		/// </summary>
		/// <returns>Ein Bild, welches die kompletten Rohdaten enthält</returns>
		/// <param name="abImage">Die Bildrohdaten</param>
		public ImageResource ConvertImageBitsToResource(byte[] abImage)
		{
			ImageResource clResult = new ImageResource();
			// Format and size come from the manager, not from the data; the bytes are not checked
			// or decoded.
			clResult.ImageFormat = ImageFormat;
			clResult.Size = Size;
			clResult.Data = abImage;
			return clResult;
		}

		/// <summary>
		/// Konvertiert ein Bild vom Typ System.Drawing.Image in ein Rohdatenformat,
		/// und gibt dies in EIBA LCD-HIF Bildformat zurück.
		/// </summary>
		/// <param name="clImage">Image, welches konvertiert werden soll</param>
		/// <returns>Rohdaten des konvertierten Images.</returns>
		public byte[] ConvertImageToBuffer(Image clImage)
		{
			MemoryStream clMemStream = new MemoryStream();
			try
			{
				// Encodes in the manager's format, so the buffer fits ConvertImageBitsToResource.
				clImage.Save(clMemStream, ImageFormat);
				return clMemStream.ToArray();
			}
			finally
			{
				clMemStream.Close();
			}
		}

		/// <summary>
		/// Sucht eine Bildressource in der Bildliste.
		/// </summary>
		/// <param name="res">Image, nach dem gesucht wird.</param>
		/// <returns>ImageRef zum gesuchten Image, oder null falls Bild nicht in
		/// Liste,</returns>
		public ResourceRef FindImageResource(ImageResource res)
		{
			for (ushort w = 0; w < m_aclImages.Count; w++)
			{
				if (m_aclImages[w] != null)
				{
					ImageResource clImg = (ImageResource) m_aclImages[w];
					if (AreImagesEqual(clImg, res))
					{
						return CreateResourceRef(w);
					}
				}
			}
			return null;
		}

		private static bool AreImagesEqual(ImageResource image1, ImageResource image2)
		{
			if (image1 == null && image2 == null)
				return true;
			if (image1 == null || image2 == null)
				return false;
			return image1.Equals(image2);
		}

		/// <summary>
		/// Gibt den Index einer Bildressource aus der Bilddatenbank zurück, 
		/// falls sie bereits hinterlegt ist. Ist das gewünschte Bild noch 
		/// nicht enthalten, wird es, sofern noch Speicher vorhanden ist, 
		/// zur Bilddatenbank hinzugefügt.
		/// </summary>
		/// <param name="res">Gesuchtes Bild</param>
		/// <returns>Referenz auf das gefundene bzw. neu angelegte Bild.</returns>
		public ResourceRef FindOrAddImageResource(ImageResource res)
		{
			ResourceRef clImageRef = FindImageResource(res);
			if (clImageRef == null)
			{
				clImageRef = AddResource(res);
			}
			return clImageRef;
		}

		/// <summary>
		/// Macht die Bildliste kompakt, indem Lücken entfernt werden.
		/// Die Einträge werden bei Änderungen automatisch verschoben.
		/// </summary>
		public void Compact()
		{
			// Suche nach einem Eintrag...
			for (ushort wIndex = 0; wIndex < m_aclImages.Count; wIndex++)
			{
				// Gap found; it may only be filled if no element still points to this index.
				if (m_aclImages[wIndex] == null)
				{
					ResourceRef clImageRef = CreateResourceRef(wIndex);
					// Prüfen, ob Image verwendet wird:
					ResourceUsage[] aclResourceUsages = 
						m_clDevice.Root.GetResourceUsage(clImageRef, true);
					if (aclResourceUsages == null || aclResourceUsages.Length == 0)
					{
						// Dieser Eintrag wird nicht referenziert
						for (ushort wIndex2 = (ushort) (wIndex + 1); 
							wIndex2 < m_aclImages.Count; wIndex2++)
						{
							ResourceRef clImageRef2 = CreateResourceRef(wIndex2);
							ResourceUsage[] aclResourceUsages2 =
								m_clDevice.Root.GetResourceUsage(clImageRef2, true);
							// The nearest later slot that holds an image or is still referenced
							// moves down into the gap.
							if (m_aclImages[wIndex2] != null 
								|| (aclResourceUsages2 != null 
								&& aclResourceUsages2.Length != 0))
							{
								// Diesen Eintrag an diese Stelle kopieren...
								m_aclImages[wIndex] = m_aclImages[wIndex2];
								m_aclImages[wIndex2] = null;
								// ...und Referenzen anpassen:
								if (aclResourceUsages2 == null)
								{
									break;
								}
								foreach (ResourceUsage clResourceUsage in aclResourceUsages2)
								{
									// Each user's property is set through reflection to the new
									// index, so property names in ResourceUsage must match real
									// properties.
									clResourceUsage.Element.GetType()
										.GetProperty(clResourceUsage.Property)
										.SetValue(clResourceUsage.Element, clImageRef, null);
								}
								// Only one entry fills each gap; later gaps are handled as the
								// outer loop goes on.
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Ermittelt die Gesamtgröße der Bilderdaten für die Verwendung in LCD-HIF
		/// Dateien.
		/// </summary>
		public uint GetTotalDataSize(uint dwClusterSize)
		{
			// Recomputed when the cache is invalid or the cluster size differs from the cached
			// one.
			if (!m_boCachedTotalDataSizeValid || dwClusterSize != m_dwCachedTotalDataClusterSize)
			{
				uint dwResult = 0;
				for (ushort w = 0; w < m_aclImages.Count; w++)
				{
					if (m_aclImages[w] != null)
					{
						ImageResource clHifImage = (ImageResource) m_aclImages[w];
						uint dwLength = (uint) clHifImage.Data.Length;
						if (dwClusterSize != 0)
						{
							// Rounds each image up to whole clusters: 1000 bytes with cluster size
							// 512 give (1000+511)/512*512 = 1024. Cluster size 0 uses the raw
							// length.
							dwLength = (dwLength + dwClusterSize - 1) / dwClusterSize * dwClusterSize;
						}
						dwResult += dwLength;
					}
				}
				m_dwCachedTotalDataSize = dwResult;
				m_dwCachedTotalDataClusterSize = dwClusterSize;
				m_boCachedTotalDataSizeValid = true;
			}
			return m_dwCachedTotalDataSize;
		}

		/// <summary>
		/// Exportiert den Inhalt des Image-Managers als Cab-Datei.
		/// </summary>
		/// <param name="strPath">Pfad zur Cab-Datei</param>
		public void ExportAsCab(string strPath)
		{
			ExportAsCab(strPath, GetResources());
		}

		/// <summary>
		/// Exportiert eine reduzierte Menge der Bilder als Cab-Datei.
		/// </summary>
		/// <param name="strPath">Pfad zur Cab-Datei</param>
		/// <param name="aclImageRefs">Menge mit den zu exportierenden
		/// ImageRefs</param>
		public void ExportAsCab(string strPath, ResourceRef[] aclImageRefs)
		{
			string strTempDirPath = CreateTempDirectory();
			try
			{
				foreach (ResourceRef clImageRef in aclImageRefs)
				{
					ImageResource image = GetImage(clImageRef);
					// GetImage returns null for an empty slot, so every passed ref must point to
					// an image.
					if (image.Data != null)
					{
						// File name is X plus the index as four hex digits, e.g. index 26 gives
						// X001A, which the import parses back.
						string strImagePath = Path.Combine(strTempDirPath,
							string.Format("X{0:X04}.{1}", clImageRef.ToUInt16(),
							GetFileExtensionFromImageFormat(image.ImageFormat)));
						using (FileStream clStream = new FileStream(
								   strImagePath, FileMode.Create, FileAccess.ReadWrite))
						{
							clStream.Write(image.Data, 0, image.Data.Length);
						}
					}
				}
				Compress cabCompress = new Compress();
				cabCompress.CompressFolder(strTempDirPath, strPath, "*.*", (int) 0);
			}
			finally
			{
				// The temporary directory is deleted even when compressing fails.
				DeleteTempDir(strTempDirPath);
			}
		}

		/// <summary>
		/// Importiert alle Bilder einer Cab-Datei. Die Dateien im Cab-File
		/// müssen die Endung HIF haben, und können im Format XXXX.HIF
		/// benannt sein. In diesem Fall werden sie an den im Dateinamen angegebenen
		/// Bildreferenzen im Imagemanager eingesetzt.
		/// </summary>
		/// <param name="strPath">Cab-File</param>
		public void ImportFromCab(string strPath)
		{
			ImportFromCab(strPath, null);
		}

		/// <summary>
		/// Importiert angegebene Bilder einer Cab-Datei. Die Dateien im Cab-File
		/// müssen die Endung HIF haben, und können im Format XXXX.HIF
		/// benannt sein. In diesem Fall werden sie an den im Dateinamen angegebenen
		/// Bildreferenzen im Imagemanager eingesetzt.
		/// </summary>
		/// <param name="strPath">Cab-File</param>
		/// <param name="astrImages">Liste der Images, die importiert werden sollen</param>
		public void ImportFromCab(string strPath, string[] astrImages)
		{
			string strTempDirPath = CreateTempDirectory();
			try
			{
				Extract cabExtract = new Extract();
				cabExtract.ExtractFile(strPath, strTempDirPath);
				// Jetzt auf die Verzeichnisebene wechseln, da dort die
				// Bilddir sich nun befindet.
				ImportFromDirectory(strTempDirPath, astrImages);
			}
			finally
			{
				DeleteTempDir(strTempDirPath);
			}
		}

		/// <summary>
		/// The image list passed in is ignored; all images in the stream are imported.
		/// </summary>
		public void ImportFromCab(Stream clStream, string[] astrImages)
		{
			string strTempDirPath = CreateTempDirectory();
			try
			{
				Extract cabExtract = new Extract();
				cabExtract.ExtractStream(clStream, strTempDirPath);
				// Jetzt auf die Verzeichnisebene wechseln, da dort die
				// Bilddir sich nun befindet.
				ImportFromDirectory(strTempDirPath, null);
			}
			finally
			{
				DeleteTempDir(strTempDirPath);
			}
		}

		/// <summary>
		/// XXXX.HIF Images aus einem Verzeichnis importieren.
		/// </summary>
		/// <param name="strDirectory">Verzeichnisname</param>
		/// <param name="astrImages">Liste der Images, die importiert werden sollen</param>
		private void ImportFromDirectory(string strDirectory, string[] astrImages)
		{
			ParentUndoUnit clParentUndoUnit = null;
			// Only files matching the X????.ext pattern the export writes are picked up.
			string[] astrFiles = Directory.GetFiles(strDirectory, "X????."+FileExtension);

			// One parent undo unit groups the whole import.
			if (astrFiles.Length > 0 && m_clDevice != null && m_clDevice.UndoManager.Enabled)
			{
				clParentUndoUnit = new ParentUndoUnit(false);
				m_clDevice.UndoManager.Open(clParentUndoUnit);
			}
			try
			{
				foreach (string strFile in astrFiles)
				{
					// Directory.GetFiles returns full paths, so only the file name is compared
					// with the filter list.
					if (astrImages == null || Array.IndexOf(astrImages, Path.GetFileName(strFile)) >= 0)
					{
						string strPath = Path.Combine(strDirectory, strFile);
						byte[] abImageBits = null;
						using (FileStream clFileStream = new FileStream(strPath, FileMode.Open, FileAccess.Read))
						{
							abImageBits = new byte[clFileStream.Length];
							clFileStream.Read(abImageBits, 0, (int) clFileStream.Length);
						}
						string strFileBase = Path.GetFileNameWithoutExtension(strFile);
						ResourceRef clResourceRef = null;
						// Characters 1 to 4 after the X are read as a hex index; a name that does
						// not parse gets the next free slot instead.
						string strRef = strFileBase.Substring(1, 4);
						try
						{
							UInt16 wIndex = Convert.ToUInt16(strRef, 0x10);
							clResourceRef = CreateResourceRef(wIndex);
						}
						catch (Exception)
						{
						}
						if (clResourceRef != null)
						{
							SetResource(clResourceRef, ConvertImageBitsToResource(abImageBits));
						}
						else
						{
							AddResource(ConvertImageBitsToResource(abImageBits));
						}
					}
				}
			}
			catch (Exception clException)
			{
				System.Diagnostics.Trace.WriteLine(clException.Message);
			}
			finally
			{
				// The undo unit is always closed, even after an error.
				if (clParentUndoUnit != null)
				{
					m_clDevice.UndoManager.Close(clParentUndoUnit, true);
				}
			}
		}

		private void DeleteTempDir(string strTempDirPath)
		{
			// One retry after a full garbage collection, for files still held by undisposed
			// handles; a second failure is ignored.
			for (int i=0; i<2; i++)
			{
				try
				{
					Directory.Delete(strTempDirPath, true);
				}
				catch (Exception)
				{
					// Warte etwas und probiere es dann nochmal:
					GC.Collect();
					GC.WaitForPendingFinalizers();
					GC.Collect();
					continue;
				}
				break;
			}
		}

		/// <summary>
		/// Erstellt Binärdateien mit Bildern.
		/// </summary>
		/// <param name="strDirectory">Verzeichnis, in welches Dateien erstellt werden sollen</param>
		/// <param name="boReferencedOnly">true -> Nur Bilder, die auch von anderen Objekten verwendet werden</param>
		public void CreateImageFiles(string strDirectory, bool boReferencedOnly)
		{
			CreateImageFiles(strDirectory, boReferencedOnly, null);
		}

		/// <summary>
		/// Erstellt Binärdateien mit Bildern.
		/// </summary>
		/// <param name="strDirectory">Verzeichnis, in welches Dateien erstellt werden sollen</param>
		/// <param name="boReferencedOnly">true -> Nur Bilder, die auch von anderen Objekten verwendet werden</param>
		/// <param name="clProgress">Fortschrittsanzeige</param>
		public void CreateImageFiles(string strDirectory, bool boReferencedOnly, IProgressNotify clProgress)
		{
			ResourceRef[] aclResourceRef = GetResources();
			for (int i=0; i<aclResourceRef.Length; i++)
			{
				ResourceRef clResourceRef = aclResourceRef[i];
				bool boReference = true;
				if (boReferencedOnly && m_clDevice != null)
				{
					ResourceUsage[] aclResourceUsage = m_clDevice.Root.
						GetResourceUsage(clResourceRef, true);
					// War das Bild referenziert?
					if (aclResourceUsage == null || aclResourceUsage.Length == 0)
					{
						// Nein -> kein File erstellen
						boReference = false;
					}
				}
				if (boReference)
				{
					ImageResource clImage = GetImage(clResourceRef);
					if (clImage != null)
					{
						string strFileName = clImage.FileName != null ? Path.GetFileName(clImage.FileName) : null;
						// Stored names that are empty or just "." or ".." fall back to the X-index
						// name.
						if (string.IsNullOrEmpty(strFileName) || strFileName == "." || strFileName == "..")
						{
							strFileName = string.Format("X{0:X04}.{1}", clResourceRef.ToUInt16(),
								GetFileExtensionFromImageFormat(clImage.ImageFormat));
						}
						string strPath = Path.Combine(strDirectory, strFileName);
						using (FileStream clStream = new FileStream(strPath, FileMode.Create, FileAccess.ReadWrite))
						{
							clStream.Write(clImage.Data, 0, clImage.Data.Length);
						}
					}
				}
				if (clProgress != null)
				{
					// Progress counts every ref, including skipped ones, so it always ends at
					// total/total.
					clProgress.SetProgress(i + 1, aclResourceRef.Length);
				}
			}
		}

		/// <summary>
		/// Ermöglicht den Import von Graphiken die mittels CreateImageFiles()
		/// exportiert und jetzt manuell bearbeitet / ersetzt worden sind.
		/// </summary>
		/// <param name="strDirectory">Verzeichnis, in welchem die Bilder erstellt werden sollen</param>
		/// <param name="boAlsoForeignFiles">false -> Laden von Graphiken, die bereits in der Liste sind und im Namen XXXX.HIF enthalten. true -> Alle unterstützten Bilddateien laden.</param>
		public void LoadImageFiles(string strDirectory, bool boAlsoForeignFiles)
		{
			Hashtable clReadFiles = new Hashtable();
			string strFilePattern = "X????."+FileExtension;
			string[] astrFiles = Directory.GetFiles(strDirectory, strFilePattern);
			foreach (string strFile in astrFiles)
			{
				// Text after the X is read as a hex index; files whose names do not parse are
				// skipped through FormatException.
				string strNumber = Path.GetFileNameWithoutExtension(strFile).Substring(1);
				try
				{
					UInt16 wIndex = Convert.ToUInt16(strNumber, 0x10);
					byte[] abImageBits = null;
					using (FileStream clFileStream = new FileStream(strFile, FileMode.Open, FileAccess.Read))
					{
						abImageBits = new byte[clFileStream.Length];
						clFileStream.Read(abImageBits, 0, (int) clFileStream.Length);
					}
					// The list is padded to the index and the slot set directly, with no undo
					// entry.
					while (m_aclImages.Count <= wIndex)
					{
						m_aclImages.Add(null);
					}
					m_aclImages[wIndex] = ConvertImageBitsToResource(abImageBits);
					// Remembers the file so the foreign-format pass below does not import it
					// twice.
					clReadFiles.Add(strFile, null);
					m_boCachedTotalDataSizeValid = false;
				}
				catch (FormatException)
				{
				}
			}

			// Falls gewünscht: Jetzt alle unterstützten Grafikformate laden,
			// die noch nicht importiert wurden:
			if (boAlsoForeignFiles)
			{
				ImageFormat[] aimgfmt = {ImageFormat.Jpeg, ImageFormat.Bmp,
											ImageFormat.Gif, ImageFormat.Png};
				foreach (ImageFormat imgfmt in aimgfmt)
				{
					strFilePattern = "*."+GetFileExtensionFromImageFormat(imgfmt);
					astrFiles = Directory.GetFiles(strDirectory, strFilePattern);
					foreach (string strFile in astrFiles)
					{
						if (!clReadFiles.ContainsKey(strFile))
						{
							byte[] abImageBits = null;
							using (FileStream clFileStream = new FileStream(strFile, FileMode.Open, FileAccess.Read))
							{
								abImageBits = new byte[clFileStream.Length];
								clFileStream.Read(abImageBits, 0, (int) clFileStream.Length);
							}
							ImageResource image = new ImageResource();
							image.ImageFormat = imgfmt;
							image.Data = abImageBits;
							image.FileName = Path.GetFileName(strFile);
							// The size comes from decoding the file, so a file that is not a real
							// image throws here.
							image.Size = image.GetAsBitmap().Size;
							AddResource(image);
						}
					}
				}
			}
		}

		#region Serialisierung
		/// <summary>
		/// Konstruktor des Serialisierung.
		/// </summary>
		protected ImageResourceManager(SerializationInfo clInfo, StreamingContext clContext)
		{
			m_aclImages = new ArrayList();
			DeserializationContext clDeserializationContext =
				clContext.Context as DeserializationContext;
			// Stored images are listed densely; each ResourceRef entry gives the original slot
			// index.
			ushort wCount = clInfo.GetUInt16("Count");
			for (ushort w = 0; w < wCount; w++)
			{
				ResourceRef clIndex = CreateResourceRef(
					clInfo.GetUInt16(String.Format("ResourceRef{0}", w)));
				ImageResource imageResource = null;
				// Version below 2 stored only raw bytes; format and size are taken from the
				// manager.
				if (clDeserializationContext != null 
					&& clDeserializationContext.SerializeVersion < 2)
				{
					// Old file format: Only images, without extra info
					imageResource = new ImageResource();
					imageResource.ImageFormat = ImageFormat;
					imageResource.Size = Size;
					imageResource.Data = (byte[]) clInfo.GetValue(
						String.Format("Data{0}", w), typeof(byte[]));
				}
				else
				{
					imageResource = (ImageResource) clInfo.GetValue(
						String.Format("Image{0}", w), typeof(ImageResource));
				}
				// SetResource pads the list, so the original gaps come back as empty slots.
				SetResource(clIndex, imageResource);
			}
		}

		void ISerializable.GetObjectData(SerializationInfo clInfo, StreamingContext clContext)
		{
			ushort wCount = 0;
			for (ushort w = 0; m_aclImages != null && w < m_aclImages.Count; w++)
			{
				ImageResource imageResource = (ImageResource) m_aclImages[w];
				if (imageResource != null)
				{
					// Empty slots are skipped; the slot index is stored so gaps survive a round
					// trip.
					clInfo.AddValue(String.Format("ResourceRef{0}", wCount), w);
					clInfo.AddValue(String.Format("Image{0}", wCount), imageResource);
					wCount++;
				}
			}
			clInfo.AddValue("Count", wCount);
		}
		#endregion

		#region Consistency check
		public void Check(ICheckResult clResult, Device.CheckOptions enOptions)
		{
			// No checks necessary
		}
		#endregion

		#region Other internal stuff
		internal void UpdateAfterDeserialize(Device clDevice)
		{
			m_clDevice = clDevice;
		}
		#endregion

		#region Hilfsmethoden
		/// <summary>
		/// Liefert die Dateierweiterung zu einem ImageFormat.
		/// </summary>
		/// <param name="fmt">ImageFormat</param>
		/// <returns>Dateierweiterung</returns>
		public static string GetFileExtensionFromImageFormat(ImageFormat fmt)
		{
			if (fmt.Equals(ImageFormat.Icon))
				return "ico";
			if (fmt.Equals(ImageFormat.Jpeg))
				return "jpg";
			if (fmt.Equals(ImageFormat.Bmp))
				return "bmp";
			if (fmt.Equals(ImageFormat.Gif))
				return "gif";
			if (fmt.Equals(ImageFormat.Png))
				return "png";
			// Unknown formats give an empty extension.
			return "";
		}
		#endregion

		#region Private utility methods
		private ResourceRef CreateResourceRef(ushort wIndex)
		{
			// The ref type must have a public constructor that takes a ushort.
			return (ResourceRef) Activator.CreateInstance(TypeResourceRef, new object[] {wIndex});
		}

		private string CreateTempDirectory()
		{
			// A new GUID name avoids clashes between parallel imports and exports.
			string strTempDir = Guid.NewGuid().ToString("N");
			// Ziel: Wurzelbereich vom Verzeichnis soll das von uns angegebene Verzeichnis sein,
			// damit er beim expandieren im Cab weggelassen werden kann.
			strTempDir = "tp2tmp-" + strTempDir;
			string strGuidTempPath = 
				Path.Combine(Path.GetTempPath(), strTempDir);
			Directory.CreateDirectory(strGuidTempPath);
			return strGuidTempPath;
		}
		#endregion
	}
}
