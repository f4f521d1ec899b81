// Stand-in for the CAB library (CabLib) the designer packs pictures and skins with: the members the
// designer calls. It writes cabinets without compression (one folder) and reads those and
// MSZIP cabinets whose blocks stand alone.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CabLib
{
	public class Extract
	{
		/// <summary>Extracts every file of a cabinet into a folder.</summary>
		public void ExtractFile(string strCabFile, string strDestFolder)
		{
			using (FileStream clStream = File.OpenRead(strCabFile))
				ExtractStream(clStream, strDestFolder);
		}

		/// <summary>Extracts every file of a cabinet held in a stream into a folder.</summary>
		public void ExtractStream(Stream clCab, string strDestFolder)
		{
			BinaryReader r = new BinaryReader(clCab);
			long lStart = clCab.Position;
			if (Encoding.ASCII.GetString(r.ReadBytes(4)) != "MSCF")
				throw new InvalidDataException("Not a cabinet");
			r.ReadUInt32(); r.ReadUInt32(); r.ReadUInt32();
			uint dwFirstFile = r.ReadUInt32();
			r.ReadUInt32(); r.ReadUInt16();
			int sdwFolders = r.ReadUInt16(), sdwFiles = r.ReadUInt16(), sdwFlags = r.ReadUInt16();
			r.ReadUInt16(); r.ReadUInt16();
			// Cabinets with reserved areas are refused here, whereas CabLib reads them and skips
			// the reserved bytes.
			if ((sdwFlags & 4) != 0)
				throw new InvalidDataException("Reserved areas are not supported");
			// Each folder's data is decoded into one byte stream.
			List<byte[]> aclFolders = new List<byte[]>();
			long lFolderTable = clCab.Position;
			for (int f = 0; f < sdwFolders; f++)
			{
				clCab.Position = lFolderTable + 8 * f;
				uint dwData = r.ReadUInt32();
				int sdwBlocks = r.ReadUInt16(), sdwType = r.ReadUInt16() & 0x0F;
				MemoryStream clData = new MemoryStream();
				clCab.Position = lStart + dwData;
				for (int b = 0; b < sdwBlocks; b++)
				{
					r.ReadUInt32();
					int sdwPacked = r.ReadUInt16(), sdwPlain = r.ReadUInt16();
					byte[] abBlock = r.ReadBytes(sdwPacked);
					if (sdwType == 0)
						clData.Write(abBlock, 0, abBlock.Length);
					else if (sdwType == 1 && abBlock.Length > 2 && abBlock[0] == 'C' && abBlock[1] == 'K')
						using (DeflateStream clInflate = new DeflateStream(new MemoryStream(abBlock, 2, abBlock.Length - 2), CompressionMode.Decompress))
							clInflate.CopyTo(clData);
					else
						throw new InvalidDataException("Unsupported compression " + sdwType);
				}
				aclFolders.Add(clData.ToArray());
			}
			clCab.Position = lStart + dwFirstFile;
			Directory.CreateDirectory(strDestFolder);
			for (int i = 0; i < sdwFiles; i++)
			{
				int sdwSize = (int)r.ReadUInt32(), sdwOffset = (int)r.ReadUInt32(), sdwFolder = r.ReadUInt16();
				r.ReadUInt16(); r.ReadUInt16(); r.ReadUInt16();
				List<byte> aName = new List<byte>();
				for (byte c = r.ReadByte(); c != 0; c = r.ReadByte())
					aName.Add(c);
				string strName = Encoding.UTF8.GetString(aName.ToArray()).Replace('\\', Path.DirectorySeparatorChar);
				string strPath = Path.Combine(strDestFolder, strName);
				Directory.CreateDirectory(Path.GetDirectoryName(strPath));
				using (FileStream clOut = File.Create(strPath))
					clOut.Write(aclFolders[sdwFolder], sdwOffset, sdwSize);
			}
		}
	}

	public class Compress
	{
		/// <summary>Packs the files of a folder (and its subfolders) that match a filter into a cabinet.</summary>
		public void CompressFolder(string strSourceFolder, string strCabFile, string strFilter, int sdwSplitSize)
		{
			// sdwSplitSize is never used, so every file always goes into one cabinet, where CabLib
			// starts a new cabinet volume once that size is reached.
			string[] astrFiles = Directory.GetFiles(strSourceFolder, strFilter, SearchOption.AllDirectories);
			Array.Sort(astrFiles, StringComparer.Ordinal);
			MemoryStream clData = new MemoryStream();
			MemoryStream clEntries = new MemoryStream();
			BinaryWriter e = new BinaryWriter(clEntries);
			foreach (string strFile in astrFiles)
			{
				byte[] abFile = File.ReadAllBytes(strFile);
				DateTime t = File.GetLastWriteTime(strFile);
				e.Write((uint)abFile.Length);
				e.Write((uint)clData.Length);
				e.Write((ushort)0);
				e.Write((ushort)(((t.Year - 1980) << 9) | (t.Month << 5) | t.Day));
				e.Write((ushort)((t.Hour << 11) | (t.Minute << 5) | (t.Second / 2)));
				// Every entry gets the same attribute value, 0x20, whatever the file's own
				// attributes, whereas CabLib stores each file's attributes.
				e.Write((ushort)0x20);
				e.Write(Encoding.UTF8.GetBytes(strFile.Substring(strSourceFolder.Length).TrimStart('/', '\\').Replace('/', '\\')));
				e.Write((byte)0);
				clData.Write(abFile, 0, abFile.Length);
			}
			byte[] abData = clData.ToArray();
			int sdwBlocks = (abData.Length + 32767) / 32768;
			uint dwFirstFile = 36 + 8;
			uint dwFirstData = dwFirstFile + (uint)clEntries.Length;
			uint dwTotal = dwFirstData + (uint)(sdwBlocks * 8 + abData.Length);
			using (BinaryWriter w = new BinaryWriter(File.Create(strCabFile)))
			{
				w.Write(Encoding.ASCII.GetBytes("MSCF"));
				w.Write(0u); w.Write(dwTotal); w.Write(0u); w.Write(dwFirstFile); w.Write(0u);
				w.Write((byte)3); w.Write((byte)1);
				w.Write((ushort)1); w.Write((ushort)astrFiles.Length); w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)0);
				w.Write(dwFirstData); w.Write((ushort)sdwBlocks); w.Write((ushort)0);
				w.Write(clEntries.ToArray());
				for (int b = 0; b < sdwBlocks; b++)
				{
					int sdwLen = Math.Min(32768, abData.Length - b * 32768);
					w.Write(0u); w.Write((ushort)sdwLen); w.Write((ushort)sdwLen);
					w.Write(abData, b * 32768, sdwLen);
				}
			}
		}
	}
}
