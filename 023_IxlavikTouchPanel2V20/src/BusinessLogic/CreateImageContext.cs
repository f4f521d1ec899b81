/*
 * Builds the binary image data for the panel and reports how much of each fixed budget it uses.
 * Callers write element records through WriteElementHeader and the WriteElementData overloads,
 * then patch sizes and object indexes back at remembered offsets. Communication objects go into
 * separate external and internal lists, together with their group addresses and associations. The
 * table getters serialize these lists big-endian; the address and association getters first sort
 * the group addresses and renumber the associations, so a group address index is only valid until
 * then. Constructed without a real image, the context only counts parameter bytes and never throws
 * on overflow, yet GetMemoryUsage still reports totals.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	public class CreateImageContext
	{
        /// <summary>
        /// Pairs an element with an offset in the parameter data; RegisterFixUpCommunicationObjects
        /// collects these in m_astRegisterFixUpCommunicationObjectsData.
        /// </summary>
        public struct RegisterFixUpCommunicationObjectsData
        {
            public Element m_clElement;
            public ushort m_wOffsObjIndex;

            public RegisterFixUpCommunicationObjectsData(Element clElement, ushort wOffsObjIndex)
            {
                m_clElement = clElement;
                m_wOffsObjIndex = wOffsObjIndex;
            }
        }

        /// <summary>
        /// Most of these limits are enforced by the Add methods and the parameter writer, and only
        /// while m_boThrowOverflowOnCreate is set; MaxExternalCommunicationObjectMemory and
        /// MaxInternalAssociations appear only in GetMemoryUsage.
        /// </summary>
        public const uint MaxExternalGroupAddresses = 254;
        public const uint MaxExternalAssociations = 255;
        public const uint MaxExternalCommunicationObjects = 255;
        public const uint MaxExternalCommunicationObjectMemory = 768;
        public const uint MaxInternalGroupAddresses = 254;
        public const uint MaxInternalAssociations = 255;
        public const uint MaxInternalCommunicationObjects = 255;
        public const uint MaxParameterSpace = 47104;
        
		private bool m_boRealImageRequired;
		private bool m_boFTPTransfer;
		/// <summary>
		/// Set from boRealImageRequired in the constructor, so overflow exceptions occur only when
		/// a real image is built.
		/// </summary>
		private bool m_boThrowOverflowOnCreate;
		
		/// <summary>
		/// Holds the written parameter bytes. It is null in counting mode, where
		/// m_wCurrentParameterOffset advances instead; null also turns the Patch methods into
		/// no-ops and makes ParameterData return null.
		/// </summary>
		private MemoryStream m_clParameters;
		private ushort m_wCurrentParameterOffset;
        /// <summary>
        /// Left null by the constructor. A caller must assign a list before
        /// RegisterFixUpCommunicationObjects is used, because that method adds to it directly.
        /// </summary>
        public ArrayList m_astRegisterFixUpCommunicationObjectsData;
		
		/// <summary>
		/// Group addresses are stored as boxed ushort values. An entry's position is the index kept
		/// in Association.GroupAddressIndex, and the Sorted flag records whether the list is known
		/// to be ascending.
		/// </summary>
		private ArrayList m_awGroupAddressesExt;
		private bool m_boGroupAddressesExtSorted;
		private ArrayList m_awGroupAddressesInt;
		private bool m_boGroupAddressesIntSorted;
		private ArrayList m_astAssociationsExt;
		private ArrayList m_astAssociationsInt;
		/// <summary>
		/// CommObject entries in creation order; the position is the object's index, used in the
		/// tables and in the associations (internal ones plus 256).
		/// </summary>
		private ArrayList m_astCommObjectsExt;
		private ArrayList m_astCommObjectsInt;
		
		/// <summary>
		/// Maps a relative file name to its data; created lazily by CreateExternalFile and stays
		/// null while no file has been added.
		/// </summary>
		private Hashtable m_clExternalFiles;

		
		public CreateImageContext(bool boRealImageRequired)
		{
			m_boRealImageRequired = boRealImageRequired;
			m_boFTPTransfer = false;
			m_boThrowOverflowOnCreate = boRealImageRequired;
			
			if (boRealImageRequired)
			{
				m_clParameters = new MemoryStream();
			}
			m_awGroupAddressesExt = new ArrayList();
			m_awGroupAddressesInt = new ArrayList();
			m_astAssociationsExt = new ArrayList();
			m_astAssociationsInt = new ArrayList();
			m_astCommObjectsExt = new ArrayList();
			m_astCommObjectsInt = new ArrayList();
			// Empty lists count as sorted; adding a new address clears the flag.
			m_boGroupAddressesExtSorted = true;
			m_boGroupAddressesIntSorted = true;
			
			m_wCurrentParameterOffset = 0;
            m_astRegisterFixUpCommunicationObjectsData = null;
		}


		public bool FTPTransfer
        {
            get { return m_boFTPTransfer; }
            set { m_boFTPTransfer = value; }
        }

		/// <summary>
		/// Appends one table entry per object and stores its index back into
		/// CommunicationObject.ObjectIndex. For each of the object's group addresses on the same
		/// side it adds an association, and addresses from the other side are skipped.
		/// wFirstExternal and wFirstInternal return the first object of each kind added during this
		/// call. Internal ones are reported as 256 plus the list position: the first internal
		/// object at position 3 gives wFirstInternal 259, while its ObjectIndex stays 3.
		/// </summary>
		public void CreateCommunicationObjects(CommunicationObject[] aclObjects, out ushort wFirstExternal, out ushort wFirstInternal)
		{
			// 0xffff marks that no object of that kind has been added yet during this call.
			wFirstExternal = 0xffff;
			wFirstInternal = 0xffff;
			
			foreach (CommunicationObject clObject in aclObjects)
			{
				//1. Create commobject to add
                CommObject stCommObj = new CommObject();
				stCommObj.Type  = (byte)clObject.TypeCode;
				stCommObj.Flags = clObject.Flags;
				GroupAddress[] aclGroupAddreses = clObject.GroupAddresses;
			
				if (clObject.Internal)
				{
					ushort wIntObjIdx = AddInternalObject(stCommObj);
					if (wFirstInternal == 0xffff)
						wFirstInternal = (ushort)(256 + wIntObjIdx);
					clObject.ObjectIndex = (short)wIntObjIdx;
					//2. Create group addresses
					if (aclGroupAddreses != null)
					{
						foreach (GroupAddress clAddress in aclGroupAddreses)
						{
							if (clAddress.Internal)
							{
                                ushort wIntAddrIdx = AddInternalGroupAddress((ushort)clAddress.CompleteAddress);

								//3. Create associations
                                Association stInternalAssoc = new Association();
                                stInternalAssoc.GroupAddressIndex = wIntAddrIdx;
                                // Internal associations store 256 + index, which needs the
                                // two-byte object field of the internal association table.
                                stInternalAssoc.ObjectIndex = (ushort)(256 + wIntObjIdx);
								m_astAssociationsInt.Add(stInternalAssoc);
							}
						}
					}
				}
				else
				{
					ushort wExtObjIdx = AddExternalObject(stCommObj);
					if (wFirstExternal == 0xffff)
						wFirstExternal = wExtObjIdx;
					clObject.ObjectIndex = (short)wExtObjIdx;
					//2. Create group addresses
					if (aclGroupAddreses != null)
					{
						foreach (GroupAddress clAddress in aclGroupAddreses)
						{
							if (!clAddress.Internal)
							{
								// Duplicate addresses return the existing index, so several
								// objects can share one address entry while each still gets its
								// own association.
								ushort wExtAddrIdx = AddExternalGroupAddress((ushort)clAddress.CompleteAddress);
	
								//3. Create associations
								if (m_boThrowOverflowOnCreate && (m_astAssociationsExt.Count >= MaxExternalAssociations))
								{
									throw new CreateImageException(CreateImageException.Reason.ExternalAssociationOverflow);
								}
								Association stExternalAssoc = new Association();
								stExternalAssoc.GroupAddressIndex = wExtAddrIdx;
								stExternalAssoc.ObjectIndex = wExtObjIdx;
								m_astAssociationsExt.Add(stExternalAssoc);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes a record header, a two-byte big-endian size followed by the one-byte descriptor,
		/// and returns the offset of the size field for a later PatchElementSize call.
		/// </summary>
		public  ushort WriteElementHeader(ushort wSize, ParamDesc enDesc)
		{
			ushort wOffset = GetCurrentSize();
			// The value written here can be replaced afterwards by PatchElementSize at the
			// returned offset.
			WriteElementData(wSize);
			WriteElementData((byte)enDesc);
			
			return wOffset;
		}
		

		/// <summary>
		/// Every other overload ends up here. In a real image it appends to the stream and throws
		/// ParameterSpaceOverflow if the data would end past 47104 bytes. At size 47100 a 4-byte
		/// write still fits, while a 5-byte write throws and nothing is written. In counting mode
		/// it only advances m_wCurrentParameterOffset.
		/// </summary>
		public void WriteElementData(byte[] abData)
		{
            if (m_boThrowOverflowOnCreate && ((uint)GetCurrentSize() + abData.Length > MaxParameterSpace))
            {
                throw new CreateImageException(CreateImageException.Reason.ParameterSpaceOverflow);
            }
            else
            {
                if (m_clParameters != null)
                {
                    m_clParameters.Write(abData, 0, abData.Length);
                }
                else
                {
                    m_wCurrentParameterOffset += (ushort)abData.Length;
                }
            }
		}

		public void WriteElementData(byte data)
		{
			byte[] abData = new byte[1];
			abData[0] = data;
			WriteElementData(abData);
		}

		
		/// <summary>
		/// Big-endian, high byte first: 0x1234 becomes 0x12, 0x34.
		/// </summary>
		public void WriteElementData(ushort data)
		{
			byte[] abData = new byte[2];
			abData[0] = (byte)((data >> 8) & 0xff);
			abData[1] = (byte)((data >> 0) & 0xff);
			
			WriteElementData(abData);
		}

		
		/// <summary>
		/// Big-endian as well: 0x11223344 becomes 0x11, 0x22, 0x33, 0x44.
		/// </summary>
		public void WriteElementData(uint data)
		{
			byte[] abData = new byte[4];
			abData[0] = (byte)((data >> 24) & 0xff);
			abData[1] = (byte)((data >> 16) & 0xff);
			abData[2] = (byte)((data >>  8) & 0xff);
			abData[3] = (byte)((data >>  0) & 0xff);
			
			WriteElementData(abData);
		}


		/// <summary>
		/// Writes the two's-complement bits unchanged, so -1 becomes 0xFF, 0xFF.
		/// </summary>
		public void WriteElementData(short data)
		{
			WriteElementData((ushort)data);
		}

		
		/// <summary>
		/// Same reinterpretation on four bytes: -2 becomes 0xFF, 0xFF, 0xFF, 0xFE.
		/// </summary>
		public void WriteElementData(int data)
		{
			WriteElementData((uint)data);
		}

		
		public void WriteElementData(bool data)
		{
			WriteElementData((byte)(data ? 1 : 0));
		}
		

		/// <summary>
		/// Three bytes in R, G, B order; the alpha channel is not written.
		/// </summary>
		public void WriteElementData(Color data)
		{
			byte[] abData = new byte[3];
			abData[0] = data.R;
			abData[1] = data.G;
			abData[2] = data.B;
			
			WriteElementData(abData);
		}
		

		/// <summary>
		/// Writes the four IEEE single-precision bytes of the value. They are copied out through
		/// unmanaged memory in the machine's byte order and then reversed. On a little-endian
		/// machine this gives the big-endian order the integer writers use, so 1.0f ends up as
		/// 0x3F, 0x80, 0x00, 0x00.
		/// </summary>
		public void WriteElementData(float data)
		{
			byte[] abData = new byte[4];
			
			IntPtr iptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
			float[] fa = new float[1];
			fa[0] = data;
			
			System.Runtime.InteropServices.Marshal.Copy(fa, 0, iptr, 1);
			System.Runtime.InteropServices.Marshal.Copy(iptr, abData, 0, 4);
			// The unmanaged buffer is freed before the write, so a ParameterSpaceOverflow thrown
			// below does not leak it.
			System.Runtime.InteropServices.Marshal.FreeHGlobal(iptr);

			bool boDoConvert = true;
			if (boDoConvert)
			{
				// Bytereihenfolge erst auf Ziel-Bytereihenfolge umsortieren
				byte bTmp = abData[3]; abData[3] = abData[0]; abData[0] = bTmp;
				bTmp      = abData[2]; abData[2] = abData[1]; abData[1] = bTmp;
			}
			
			WriteElementData(abData);
		}
		
		
		/// <summary>
		/// Encodes the value as a two-byte float where value = 0.01 × mantissa × 2^exponent, with a
		/// signed mantissa from -2048 to 2047 and an exponent from 0 to 15. The exponent is the
		/// smallest one that lets the mantissa fit. The mantissa is rounded half away from zero,
		/// and the result is written big-endian.
		/// </summary>
		public void WriteElementDataAsDpt9(float data)
		{
            Int32 iExponent, iMantissa;
            Single fMaxVal, fMinVal;

            // The limits are -671088.64 and 670760.96, the mantissa extremes at exponent 15;
            // values outside them are clamped, not rejected.
            fMinVal = -2048f * 0.01f * (Int32)(1 << 15);                              // DPT9's minimum value
            fMaxVal = (float)(2047 * 0.01f * (Int32)(1 << 15));  // DPT9's maximum value
            if (data < fMinVal)
            {
                data = fMinVal;
            }
            else if (data > fMaxVal)
            {
                data = fMaxVal;
            }

            // Zero skips the logarithm, which would be minus infinity. Small values (up to 20.47,
            // or down to -20.48) get an exponent of zero or below here, which is raised to 0
            // further down.
            if (data == 0.0)
            {
                iExponent = 0;
            }
            else
            {
                if (data > 0.0)
                {
                    // Example: 20.48 / 20.47 is just above 1, so log2 is slightly positive and the
                    // ceiling gives exponent 1.
                    iExponent = (Int32)(Math.Ceiling(Math.Log((double)((data / 2047f) / 0.01f)) / Math.Log(2)));
                }
                else
                {
                    iExponent = (Int32)(Math.Ceiling(Math.Log((double)((data / -2048f) / 0.01f)) / Math.Log(2)));
                }
            }
            if (iExponent < 0)
            {
                iExponent = 0;
            }

            Single dMantissa = (Single)(data / 0.01f / Math.Pow(2, iExponent));
            // Continuing the example: 2048 / 2 = 1024, so the mantissa is 1024; for -10 the
            // exponent is 0 and the mantissa -1000.
            iMantissa = (dMantissa >= 0) ? ((Int32)(dMantissa + 0.5f)) : ((Int32)(dMantissa - 0.5f));
            // Keeps the mantissa inside its 12-bit range even after rounding and floating-point
            // error.
            if (iMantissa > 2047)
            {
                iMantissa = 2047;
            }
            else if (iMantissa < -2048)
            {
                iMantissa = -2048;
            }

            // 0x87FF keeps the sign at bit 15 and the low 11 mantissa bits, and the exponent fills
            // bits 11 to 14. Mantissa 1024 with exponent 1 gives 0x0400 | 0x0800 = 0x0C00; -1000
            // (low bits 0xFC18) with exponent 0 gives 0x8418.
            UInt16 wHighLowData = (UInt16)((iMantissa & 0x87FF) | (iExponent << 11));

            WriteElementData(wHighLowData);
		}
		

		/// <summary>
		/// Width, then height, as unsigned 16-bit values; negative values wrap, so -1 becomes
		/// 0xFFFF.
		/// </summary>
		public void WriteElementData(Size data)
		{
			WriteElementData((ushort)data.Width );
			WriteElementData((ushort)data.Height);
		}

		
		/// <summary>
		/// X, then Y, encoded the same way as Size.
		/// </summary>
		public void WriteElementData(Point data)
		{
			WriteElementData((ushort)data.X);
			WriteElementData((ushort)data.Y);
		}

		
		public void WriteElementData(ResourceRef data)
		{
			// A null reference is written as 0xFFFF.
			if (data == null)
			{
				WriteElementData((ushort)0xffff);
			}
			else
			{
				WriteElementData(data.ToUInt16());
			}
		}

		
		/// <summary>
		/// The first byte carries the field width, with bit 7 (0x80) set when leading zeros are
		/// shown, so width 5 with leading zeros gives 0x85. The decimal places byte follows only
		/// when bWithDecimalPlaces is true, so the record length depends on that flag.
		/// </summary>
		public void WriteElementData(NumberFormat data, bool bWithDecimalPlaces)
		{
			int iWidth = data.FieldWidth;
			if (data.ViewLeadingZeros)
			{
				iWidth |= 0x80;
			}
			WriteElementData((byte)iWidth);
			if (bWithDecimalPlaces)
			{
				WriteElementData((byte)data.DecimalPlaces);
			}
		}
		
		
		public void WriteElementData(WeekDay data)
		{
			WriteElementData(data.ToByte());
		}
		
		
		/// <summary>
		/// Three bytes: hours, minutes, seconds; the days and milliseconds of the span are not
		/// written.
		/// </summary>
		public void WriteElementData(TimeSpan data)
		{
			WriteElementData((byte)data.Hours);
			WriteElementData((byte)data.Minutes);
			WriteElementData((byte)data.Seconds);
		}

		
		/// <summary>
		/// Offset of the next byte to be written: the stream position in a real image, the running
		/// counter otherwise. Both are returned as ushort.
		/// </summary>
		public ushort GetCurrentSize()
		{
			if (m_clParameters != null)
			{
				return (ushort)m_clParameters.Position;
			}
			else
			{
				return m_wCurrentParameterOffset;
			}
		}
		
		/// <summary>
		/// Overwrites four bytes at wOffset with the external and then the internal object index,
		/// each big-endian. It restores the write position afterwards so appending continues at the
		/// end. In counting mode it does nothing, since those bytes were already counted.
		/// </summary>
		public void PatchObjectIndexes(ushort wOffset, ushort wExtObject, ushort wIntObject)
		{
			if (m_clParameters != null)
			{
				long lCurrent = m_clParameters.Position;
				m_clParameters.Seek(wOffset, SeekOrigin.Begin);
				WriteElementData(wExtObject);
				WriteElementData(wIntObject);
				m_clParameters.Position = lCurrent;
			}
		}

        /// <summary>
        /// Overwrites the two-byte size at wOffset and restores the write position; does nothing
        /// without a stream.
        /// </summary>
        public void PatchElementSize(ushort wOffset, ushort wSize)
        {
            if (m_clParameters != null)
            {
                long lCurrent = m_clParameters.Position;
                m_clParameters.Seek(wOffset, SeekOrigin.Begin);
                WriteElementData(wSize);
                m_clParameters.Position = lCurrent;
            }
        }

        /// <summary>
        /// The size leaves out the two-byte size field itself but includes the descriptor byte and
        /// all data after it. A header at offset 10 followed by the descriptor and 5 data bytes
        /// leaves the position at 18, giving 18 - 10 - 2 = 6.
        /// </summary>
        public void PatchElementSize(ushort wOffset)
        {
            PatchElementSize(wOffset, (ushort)(GetCurrentSize() - wOffset - 2));
        }

        // Externe Datei anlegen
        public void CreateExternalFile(string strFileName, ExternalFileData clData)
        {
            // Registers a file to be written later by SaveExternalFiles; adding the same name
            // twice makes Hashtable.Add throw.
            if (m_clExternalFiles == null)
                m_clExternalFiles = new Hashtable();

            m_clExternalFiles.Add(strFileName, clData);
        }

        // Parameterdaten exportieren
        public byte[] ParameterData
        {
            get
            {
                // Copy of all bytes written so far, or null in counting mode.
                if (m_clParameters != null)
                {
                    return m_clParameters.ToArray();
                }

                return null;
            }
        }

        // externe GAT exportieren
        public byte[] ExternalAddressTableData
        {
            // Sorting first may renumber the addresses and rewrite the external associations.
            // Layout: a count byte equal to address count + 1, two zero bytes forming entry 0,
            // then each address big-endian in ascending order. Two addresses give 7 bytes starting
            // with 3. The zero entry matches the 1 + index written into the association table.
            get
            {
                SortExtGroupAddressList();

                byte[] abResult = new byte[3 + 2 * m_awGroupAddressesExt.Count];
                abResult[0] = (byte)(1 + m_awGroupAddressesExt.Count);
                abResult[1] = 0;
                abResult[2] = 0;
                for (int i = 0; i < m_awGroupAddressesExt.Count; i++)
                {
                    ushort wAddress = (ushort)m_awGroupAddressesExt[i];
                    abResult[3 + 2 * i + 0] = (byte)(wAddress >> 8);
                    abResult[3 + 2 * i + 1] = (byte)(wAddress & 0xff);
                }

                return abResult;
            }
        }

        // externe Assoziationstabelle exportieren
        public byte[] ExternalAssocTableData
        {
            // One count byte, then two bytes per association: 1 + the group address index, then
            // the object index, each cut to a single byte.
            get
            {
                // zuerst GA-Liste sortieren (und Indizes in Assoziationstabelle anpassen)
                SortExtGroupAddressList();

                byte[] abResult = new byte[1 + 2 * m_astAssociationsExt.Count];
                abResult[0] = (byte)(m_astAssociationsExt.Count);
                for (int i = 0; i < m_astAssociationsExt.Count; i++)
                {
                    Association stAssoc = (Association)m_astAssociationsExt[i];
                    abResult[1 + 2 * i + 0] = (byte)(1 + stAssoc.GroupAddressIndex);
                    abResult[1 + 2 * i + 1] = (byte)(stAssoc.ObjectIndex);
                }

                return abResult;
            }
        }

        // externe Kommunikationsobjekttabelle exportieren
        public byte[] GetExternalCommObjectTableData(ref ushort wRamBase)
        {
            // Ram-Adresse für das Exportieren der RAM-Objekte holen (der kommt von außen rein)
            ushort wOwnRam = wRamBase;
            
            // Lays out one RAM value per external object, starting at wRamBase. The table has a
            // count byte, two address bytes, then four bytes per object: value address big-endian,
            // flags, type. Header bytes 1 and 2 receive the address after the values, and (N+1)/2
            // more bytes are reserved beyond it. Base 0x100 with a 1-byte and a 2-byte object
            // gives value addresses 0x100 and 0x101, header address 0x103 and wRamBase 0x104 on
            // return.
            byte[] abResult = new byte[3 + 4 * m_astCommObjectsExt.Count];
            abResult[0] = (byte)(m_astCommObjectsExt.Count);
            abResult[1] = 0;
            abResult[2] = 0;

            // Kommunikationsobjekte aufbauen
            for (int i = 0; i < m_astCommObjectsExt.Count; i++)
            {
                CommObject stObject = (CommObject)m_astCommObjectsExt[i];
                abResult[3 + 4 * i + 0] = (byte)(wOwnRam >> 8);
                abResult[3 + 4 * i + 1] = (byte)(wOwnRam & 0xff);
                abResult[3 + 4 * i + 2] = stObject.Flags;
                abResult[3 + 4 * i + 3] = stObject.Type;

                wOwnRam += stObject.ValueSize;
            }

            abResult[1] = (byte)(wOwnRam >> 8);
            abResult[2] = (byte)(wOwnRam & 0xff);
            // (N+1)/2 rounds up, so 3 objects reserve 2 bytes; GetMemoryUsage counts the same
            // amount.
            wOwnRam += (ushort)((m_astCommObjectsExt.Count + 1) / 2);

            // eigene RAM-Adresse für das Exportieren der RAM-Objekte (werden von außen genutzt)
            wRamBase = wOwnRam;

            return abResult;
        }

        // interne GAT exportieren
        public byte[] InternalAddressTableData
        {
            get
            {
                SortIntGroupAddressList();

                // Same as the external address table, but with a two-byte big-endian count and a
                // four-byte header, so counts above 255 can be stored.
                byte[] abResult = new byte[4 + 2 * m_awGroupAddressesInt.Count];
                abResult[0] = (byte)((1 + m_awGroupAddressesInt.Count) >> 8);
                abResult[1] = (byte)((1 + m_awGroupAddressesInt.Count) & 0xff);
                abResult[2] = 0;
                abResult[3] = 0;
                for (int i = 0; i < m_awGroupAddressesInt.Count; i++)
                {
                    ushort wAddress = (ushort)m_awGroupAddressesInt[i];
                    abResult[4 + 2 * i + 0] = (byte)(wAddress >> 8);
                    abResult[4 + 2 * i + 1] = (byte)(wAddress & 0xff);
                }

                return abResult;
            }
        }

        // interne Assoziationstabelle exportieren
        public byte[] InternalAssocTableData
        {
            get
            {
                // zuerst GA-Liste sortieren (und Indizes in Assoziationstabelle anpassen)
                SortIntGroupAddressList();

                // Two-byte count, then four bytes per association: 1 + group address index and the
                // object index, each big-endian; internal object indexes start at 256, beyond what
                // one byte holds.
                byte[] abResult = new byte[2 + 4 * m_astAssociationsInt.Count];
                abResult[0] = (byte)(m_astAssociationsInt.Count >> 8);
                abResult[1] = (byte)(m_astAssociationsInt.Count & 0xff);
                for (int i = 0; i < m_astAssociationsInt.Count; i++)
                {
                    Association stAssoc = (Association)m_astAssociationsInt[i];
                    abResult[2 + 4 * i + 0] = (byte)((1 + stAssoc.GroupAddressIndex) >> 8);
                    abResult[2 + 4 * i + 1] = (byte)((1 + stAssoc.GroupAddressIndex) & 0xff);
                    abResult[2 + 4 * i + 2] = (byte)(stAssoc.ObjectIndex >> 8);
                    abResult[2 + 4 * i + 3] = (byte)(stAssoc.ObjectIndex & 0xff);
                }

                return abResult;
            }
        }

        // interne Kommunikationsobjekttabelle exportieren
        public byte[] GetInternalCommObjectTableData(ref ushort wRamBase)
        {
            // Ram-Adresse für das Exportieren der RAM-Objekte holen (der kommt von außen rein)
            ushort wOwnRam = wRamBase;

            // Same layout and RAM allocation as the external table, except the count takes two
            // bytes, so the next-free address sits in bytes 2 and 3 and entries start at byte 4.
            byte[] abResult = new byte[4 + 4 * m_astCommObjectsInt.Count];
            abResult[0] = (byte)(m_astCommObjectsInt.Count >> 8);
            abResult[1] = (byte)(m_astCommObjectsInt.Count & 0xff);
            abResult[2] = 0;
            abResult[3] = 0;

            // Kommunikationsobjekte aufbauen
            for (int i = 0; i < m_astCommObjectsInt.Count; i++)
            {
                CommObject stObject = (CommObject)m_astCommObjectsInt[i];
                abResult[4 + 4 * i + 0] = (byte)(wOwnRam >> 8);
                abResult[4 + 4 * i + 1] = (byte)(wOwnRam & 0xff);
                abResult[4 + 4 * i + 2] = stObject.Flags;
                abResult[4 + 4 * i + 3] = stObject.Type;

                wOwnRam += stObject.ValueSize;
            }

            abResult[2] = (byte)(wOwnRam >> 8);
            abResult[3] = (byte)(wOwnRam & 0xff);
            wOwnRam += (ushort)((m_astCommObjectsInt.Count + 1) / 2);

            // eigene RAM-Adresse für das Exportieren der RAM-Objekte (werden von außen genutzt)
            wRamBase = wOwnRam;

            return abResult;
        }

        // aktuelle Speicherbelegung holen
        public MemoryUsage GetMemoryUsage()
        {
            // External object memory is counted the way GetExternalCommObjectTableData lays it
            // out, (N+1)/2 plus each value size: objects of 1, 2 and 4 bytes use 2 + 7 = 9 of 768
            // bytes. Data and slideshow usage stay 0 here; only their maximums are set.
            MemoryUsage stResult = new MemoryUsage();


            stResult.UsedExternalGroupAddresses = (uint)m_awGroupAddressesExt.Count;
            stResult.MaxExternalGroupAddresses = MaxExternalGroupAddresses;

            stResult.UsedExternalAssociations = (uint)m_astAssociationsExt.Count;
            stResult.MaxExternalAssociations = MaxExternalAssociations;

            stResult.UsedExternalCommunicationObjects = (uint)m_astCommObjectsExt.Count;
            stResult.MaxExternalCommunicationObjects = MaxExternalCommunicationObjects;

            stResult.UsedExternalCommunicationObjectMemory = (uint)(m_astCommObjectsExt.Count + 1) / 2;
            foreach (CommObject stObj in m_astCommObjectsExt)
                stResult.UsedExternalCommunicationObjectMemory += stObj.ValueSize;
            stResult.MaxExternalCommunicationObjectMemory = MaxExternalCommunicationObjectMemory;

            stResult.UsedInternalGroupAddresses = (uint)m_awGroupAddressesInt.Count;
            stResult.MaxInternalGroupAddresses = MaxInternalGroupAddresses;

            stResult.UsedInternalAssociations = (uint)m_astAssociationsInt.Count;
            stResult.MaxInternalAssociations = MaxInternalAssociations;

            stResult.UsedInternalCommunicationObjects = (uint)m_astCommObjectsInt.Count;
            stResult.MaxInternalCommunicationObjects = MaxInternalCommunicationObjects;

            // In counting mode this is the counted size, so estimates work without a stream.
            stResult.UsedParameterSpace = GetCurrentSize();
            stResult.MaxParameterSpace = MaxParameterSpace;

            // 10 MiB for data and 0x20000000 bytes (512 MiB) for slideshows.
            stResult.MaxDataSpace = 10 * 1024 * 1024;
            stResult.MaxSlideshowSpace = 0x20000000;

            return stResult;
        }

        // Registriert ein Element zum Nachbearbeiten nach dem erzeugen (da es dann die Komm. objekte noch nicht gab)
        public void RegisterFixUpCommunicationObjects(Element clElement, ushort wOffsObjIndex)
        {
            // Entries are appended in call order; repeated registrations are kept.
            m_astRegisterFixUpCommunicationObjectsData.Add(new RegisterFixUpCommunicationObjectsData(clElement, wOffsObjIndex));
        }

        // private methods ---------------------

        // externes Komm.objekt hinzufügen
        private ushort AddExternalObject(CommObject stCommObj)
        {
            // Index für spätere Referenzierung holen
            ushort wIndex = (ushort)m_astCommObjectsExt.Count;
            // The new index is the current count; with 255 objects already present the next add
            // throws in a real image, and otherwise no limit applies.
            if (m_boThrowOverflowOnCreate && (wIndex >= MaxExternalCommunicationObjects))
            {
                throw new CreateImageException(CreateImageException.Reason.ExternalCommunicationObjectOverflow);
            }

            // Komm.objekt hinzufügen
            m_astCommObjectsExt.Add(stCommObj);

            return wIndex;
        }

        /// <summary>
        /// Same as AddExternalObject for the internal list; callers add 256 to the returned index
        /// where the tables need it.
        /// </summary>
        private ushort AddInternalObject(CommObject stCommObj)
		{
			// Index für spätere Referenzierung holen
			ushort wIndex = (ushort)m_astCommObjectsInt.Count;
            if (m_boThrowOverflowOnCreate && (wIndex >= MaxInternalCommunicationObjects))
            {
                throw new CreateImageException(CreateImageException.Reason.InternalCommunicationObjectOverflow);
            }
			
			// Komm.objekt hinzufügen
			m_astCommObjectsInt.Add(stCommObj);
			
			return wIndex;
		}


        // externe GA hinzufügen
		private ushort AddExternalGroupAddress(ushort wAddress)
		{
			// testen, ob die Sache schon existiert
			int iIndex = m_awGroupAddressesExt.IndexOf(wAddress);
			// Adds the address only if it is missing (IndexOf compares the boxed ushort values),
			// so duplicates return the first index. The index refers to the unsorted list and is
			// valid only until the next sort.
			if (iIndex < 0)
			{
				// Index für spätere Referenzierung holen
				iIndex = m_awGroupAddressesExt.Count;
                if (m_boThrowOverflowOnCreate && (iIndex >= MaxExternalGroupAddresses))
                {
                    throw new CreateImageException(CreateImageException.Reason.ExternalGroupAddressOverflow);
                }
				
				// GA hinzufügen
				m_awGroupAddressesExt.Add(wAddress);

                // nach dem hinzufügen einer GA kann die Sortierung nicht mehr garantiert werden
                m_boGroupAddressesExtSorted = false;
			}

			return (ushort)iIndex;
		}

        // interne GA hinzufügen
		private ushort AddInternalGroupAddress(ushort wAddress)
		{
			// testen, ob die Sache schon existiert
			int iIndex = m_awGroupAddressesInt.IndexOf(wAddress);
			// Same as AddExternalGroupAddress for the internal list and its own limit.
			if (iIndex < 0)
			{
				// Index für spätere Referenzierung holen
				iIndex = m_awGroupAddressesInt.Count;
                if (m_boThrowOverflowOnCreate && (iIndex >= MaxInternalGroupAddresses))
                {
                    throw new CreateImageException(CreateImageException.Reason.InternalGroupAddressOverflow);
                }
				
				// GA hinzufügen
				m_awGroupAddressesInt.Add(wAddress);

                // nach dem hinzufügen einer GA kann die Sortierung nicht mehr garantiert werden
                m_boGroupAddressesIntSorted = false;
			}

			return (ushort)iIndex;
		}


        /// <summary>
        /// Sorts the external addresses ascending and renumbers the external associations to match.
        /// Lookups read the unchanged original lists while writes go to the clones, so an
        /// association moved from index 0 to 1 is not moved again when old index 1 is processed.
        /// Example: [0x0902, 0x0801] becomes [0x0801, 0x0902], turning association indexes 0 into 1
        /// and 1 into 0.
        /// </summary>
        private void SortExtGroupAddressList()
        {
            // Nothing was added since the last sort.
            if (m_boGroupAddressesExtSorted)
                return;

            // Fewer than two addresses are already in order; the flag is still set below.
            if (m_awGroupAddressesExt.Count >= 2)
            {
                ArrayList awGroupAddresses = (ArrayList)m_awGroupAddressesExt.Clone();
                awGroupAddresses.Sort();

                if (!awGroupAddresses.Equals(m_awGroupAddressesExt))
                {
                    ArrayList astAssociations = (ArrayList)m_astAssociationsExt.Clone();
                    
                    // Assoziationstabelle aktuell halten
                    for (ushort wOldIdx = 0; wOldIdx < m_awGroupAddressesExt.Count; wOldIdx++)
                    {
                        // Addresses are unique because the Add methods skip duplicates, so IndexOf
                        // finds exactly one new position.
                        ushort wNewIdx = (ushort)awGroupAddresses.IndexOf(m_awGroupAddressesExt[wOldIdx]);
                        if (wNewIdx != wOldIdx)
                        {
                            for (int j = 0; j < m_astAssociationsExt.Count; j++)
                            {
                                if (((Association)m_astAssociationsExt[j]).GroupAddressIndex == wOldIdx)
                                {
                                   Association stAssoc = new Association();
                                   stAssoc.GroupAddressIndex = wNewIdx;
                                   stAssoc.ObjectIndex = ((Association)m_astAssociationsExt[j]).ObjectIndex;
                                   astAssociations[j] = stAssoc;
                                }
                            }
                        }
                    }

                    // Externe Listen anpassen
                    m_awGroupAddressesExt = awGroupAddresses;
                    // Both lists are replaced together so indexes and addresses stay consistent.
                    m_astAssociationsExt = astAssociations;
                }
            }

            m_boGroupAddressesExtSorted = true;
        }


        /// <summary>
        /// Same procedure as SortExtGroupAddressList for the internal lists; the ObjectIndex values
        /// (256 and up) are copied unchanged.
        /// </summary>
        private void SortIntGroupAddressList()
        {
            if (m_boGroupAddressesIntSorted)
                return;

            if (m_awGroupAddressesInt.Count >= 2)
            {
                ArrayList awGroupAddresses = (ArrayList)m_awGroupAddressesInt.Clone();
                awGroupAddresses.Sort();

                if (!awGroupAddresses.Equals(m_awGroupAddressesInt))
                {
                    ArrayList astAssociations = (ArrayList)m_astAssociationsInt.Clone();

                    // Assoziationstabelle aktuell halten
                    for (ushort wOldIdx = 0; wOldIdx < m_awGroupAddressesInt.Count; wOldIdx++)
                    {
                        ushort wNewIdx = (ushort)awGroupAddresses.IndexOf(m_awGroupAddressesInt[wOldIdx]);
                        if (wNewIdx != wOldIdx)
                        {
                            for (int j = 0; j < m_astAssociationsInt.Count; j++)
                            {
                                if (((Association)m_astAssociationsInt[j]).GroupAddressIndex == wOldIdx)
                                {
                                    Association stAssoc = new Association();
                                    stAssoc.GroupAddressIndex = wNewIdx;
                                    stAssoc.ObjectIndex = ((Association)m_astAssociationsInt[j]).ObjectIndex;
                                    astAssociations[j] = stAssoc;
                                }
                            }
                        }
                    }

                    // Interne Listen anpassen
                    m_awGroupAddressesInt = awGroupAddresses;
                    m_astAssociationsInt = astAssociations;
                }
            }

            m_boGroupAddressesIntSorted = true;
        }

                
        /// <summary>
        /// Writes each registered file below strBaseDir. When a target directory is missing, it is
        /// created and the directory part of the file name key (relative to strBaseDir) is added to
        /// clCreatedDirectories, if a list is given. Does nothing when no file was registered.
        /// </summary>
        public void SaveExternalFiles(string strBaseDir, ArrayList clCreatedDirectories)
        {
            if (m_clExternalFiles == null)
                return;

            foreach (DictionaryEntry entry in m_clExternalFiles)
            {
                string strDestFile = System.IO.Path.Combine(strBaseDir, (string)entry.Key);
                ExternalFileData clFileData = (ExternalFileData)entry.Value;

                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(strDestFile)))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strDestFile));

                    if (clCreatedDirectories != null)
                        clCreatedDirectories.Add(System.IO.Path.GetDirectoryName((string)entry.Key));
                }
                    
                clFileData.SaveToFile(strDestFile);
            }

        }
		
		
		
        // private stuff --------------------

        private struct CommObject
        {
            /// <summary>
            /// Holds the communication object's TypeCode, which ValueSize maps to a byte count.
            /// </summary>
            public byte Type;
            public byte Flags;

            /// <summary>
            /// Bytes of RAM for the object's value: codes 0 to 7 take one byte, the listed length
            /// codes map to 2 to 14 bytes, and any other code falls back to 14.
            /// </summary>
            public ushort ValueSize
            {
                get
                {
                    if (Type <= 7)
                        return 1;

                    switch ((CommunicationObjectLength)Type)
                    {
                        case CommunicationObjectLength.Size2Byte:
                            return 2;
                        case CommunicationObjectLength.Size3Byte:
                            return 3;
                        case CommunicationObjectLength.Size4Byte:
                            return 4;
                        case CommunicationObjectLength.Size6Byte:
                            return 6;
                        case CommunicationObjectLength.Size8Byte:
                            return 8;
                        case CommunicationObjectLength.Size10Byte:
                            return 10;
                        case CommunicationObjectLength.Size14Byte:
                            return 14;
                        default:
                            return 14;    // meaning "unknown"
                    }
                }
            }
        };

        private struct Association
        {
            /// <summary>
            /// Position in the group address list, renumbered by the sort methods; the tables write
            /// it as 1 + this value.
            /// </summary>
            public ushort GroupAddressIndex;
            /// <summary>
            /// External object position, or 256 + position for internal objects.
            /// </summary>
            public ushort ObjectIndex;
        }
    };
}
