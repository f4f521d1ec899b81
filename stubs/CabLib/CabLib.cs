// Stand-in for the CAB library (CabLib) the designer packs pictures and skins with: the members the
// designer calls. Only their declarations so far; the working CAB reader/writer is still to come.
using System;
using System.IO;

namespace CabLib
{
	public class Extract
	{
		/// <summary>Extracts every file of a cabinet into a folder.</summary>
		public void ExtractFile(string strCabFile, string strDestFolder)
		{
			throw new NotSupportedException("CAB extraction is not available yet: " + strCabFile);
		}

		/// <summary>Extracts every file of a cabinet held in a stream into a folder.</summary>
		public void ExtractStream(Stream clCab, string strDestFolder)
		{
			throw new NotSupportedException("CAB extraction is not available yet");
		}
	}

	public class Compress
	{
		/// <summary>Packs the files of a folder that match a filter into a cabinet.</summary>
		public void CompressFolder(string strSourceFolder, string strCabFile, string strFilter, int sdwSplitSize)
		{
			throw new NotSupportedException("CAB compression is not available yet: " + strCabFile);
		}
	}
}
