using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Context in which to load an image
    /// If LoadImageContext contains elements (not only parameters), then
    /// they are expected to be loaded only while the "parent" LoadImageContext
    /// is alive. (Construction/Destruction)
    /// </summary>
    public class LoadImageContext
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="clRoot">Root of the device</param>
        /// <param name="abParameters">Raw parameters - do not set to null</param>
        /// <param name="strBaseDirectory">Base directory for accessing external files from the memory image, or null if not supported</param>
        public LoadImageContext(Root clRoot, byte[] abParameters, string strBaseDirectory)
        {
            // A root context has no parent; its stream covers the whole parameter array, starting
            // at offset zero.
            m_clParent = null;
            m_clRoot = clRoot;
            m_bMainVersion = 0;
            m_bSubVersion = 0;
            m_abParameters = abParameters;
            m_wOffset = 0;
            m_strBaseDirectory = strBaseDirectory;
            // The stream is read-only, so reading element data never alters the raw image bytes
            // shared with child contexts.
            m_clParameters = new MemoryStream(abParameters, false);
            m_enParamDesc = ParamDesc.StartIndicator;
            // The communication tables belong to the root and every child shares this one object,
            // so tables set on any context are visible to all.
            m_comm = new CommunicationPart();
        }

        /// <summary>
        /// Constructor of a "child" LoadImageContext
        /// </summary>
        /// <param name="clParent">Parent LoadImageContext</param>
        /// <param name="wOffset">Offset in (parent's) parameter bytes</param>
        /// <param name="wSize">Size of the parameters available to the child context</param>
        private LoadImageContext(LoadImageContext clParent, UInt16 wOffset, UInt16 wSize)
        {
            m_clParent = clParent;
            m_clRoot = clParent.Root;
            m_bMainVersion = m_clParent.m_bMainVersion;
            m_bSubVersion = m_clParent.m_bSubVersion;
            m_abParameters = clParent.m_abParameters;
            // Child offsets are relative to the parent's stream, so they are added up to give an
            // absolute index. Example: parent at 10, child at stream position 4 gives 14. The sum
            // is truncated to 16 bits.
            m_wOffset = (UInt16)(clParent.m_wOffset + wOffset);
            m_strBaseDirectory = clParent.m_strBaseDirectory;
            // The child stream is a window of wSize bytes over the same array, so reads past the
            // element's end fail instead of running into the next element.
            m_clParameters = new MemoryStream(m_abParameters, m_wOffset, wSize, false);
            m_enParamDesc = ParamDesc.StartIndicator;
            // The same CommunicationPart instance is shared, not copied, so linking done through a
            // child also fills the root's cached group-address arrays.
            m_comm = m_clParent.m_comm;
        }

        /// <summary>
        /// Set the image version
        /// </summary>
        /// <param name="bMainVersion">Main version number</param>
        /// <param name="bSubVersion">Sub version number</param>
        public void SetVersion(byte bMainVersion, byte bSubVersion)
        {
            m_bMainVersion = bMainVersion;
            m_bSubVersion = bSubVersion;
        }

        /// <summary>
        /// Set the image version
        /// </summary>
        /// <param name="wVersion">Combined version information, as read from the image</param>
        /// <remarks>This function simply splits the given value and calls the other overload</remarks>
        public void SetVersion(UInt16 wVersion)
        {
            // The high byte is the main version and the low byte is the sub version. Example:
            // 0x0203 gives main 2 and sub 3, which Version rebuilds as 256*2+3 = 515.
            SetVersion((byte)(wVersion >> 8), (byte)(wVersion & 0xff));
        }

        /// <summary>
        /// Image main version
        /// </summary>
        public byte MainVersion { get { return m_bMainVersion; } }

        /// <summary>
        /// Image sub version
        /// </summary>
        public byte SubVersion { get { return m_bSubVersion; } }

        /// <summary>
        /// Image version (format [Major,Minor])
        /// </summary>
        public UInt16 Version { get { return (UInt16)(256 * m_bMainVersion + m_bSubVersion); } }

        /// <summary>
        /// Set the external group-address and association tables
        /// </summary>
        /// <param name="abTables">Raw tables</param>
        public void SetExternalTables(byte[] abTables)
        {
            // Parse address table #1
            UInt16 wAddressCount = abTables[0];
            // The count byte includes one entry that is not stored, so the array holds count-1
            // addresses starting at byte 3. A count of 0 yields an empty array instead of a
            // negative size.
            if (wAddressCount >= 1)
            {
                m_comm.m_awGroupAddressesExt = new UInt16[wAddressCount - 1];
                for (UInt16 i = 0; i < wAddressCount - 1; i++)
                {
                    // Addresses are big-endian. Entry i is at byte 3+2i. Example: bytes 0x12 0x34
                    // give 0x1234.
                    m_comm.m_awGroupAddressesExt[i] = (UInt16)(abTables[3 + 2 * i] << 8 | abTables[3 + 2 * i + 1]);
                }
            }
            else
            {
                m_comm.m_awGroupAddressesExt = new UInt16[0];
            }

            // Parse association table #2
            UInt16 wAssociationTableOffset = (UInt16)(1 + 2 * wAddressCount);
            // The association table follows the address table at 1+2*count. It begins with a
            // one-byte count followed by two-byte pairs.
            UInt16 wAssociationCount = abTables[wAssociationTableOffset];
            m_comm.m_astAssociationsExt = new Association[wAssociationCount];
            for (UInt16 i = 0; i < wAssociationCount; i++)
            {
                Association st;
                // Stored group-address indices are 1-based, so subtracting 1 makes them 0-based. A
                // stored 0 wraps to 0xFFFF, and ReadCommunicationObject's bounds check rejects
                // that value.
                st.GroupAddressIndex = (UInt16)(abTables[wAssociationTableOffset + 1 + 2 * i] - 1);
                st.ObjectIndex = abTables[wAssociationTableOffset + 1 + 2 * i + 1];
                m_comm.m_astAssociationsExt[i] = st;
            }

            // Parse objects table #3
            UInt16 wObjectTableOffset = 1024;
            // Unlike the other two tables, the external object table sits at the fixed offset
            // 1024. It does not follow the association table, so abTables must be at least that
            // long.
            UInt16 wObjectCount = abTables[wObjectTableOffset];
            m_comm.m_astCommObjectsExt = new CommObject[wObjectCount];
            for (UInt16 i = 0; i < wObjectCount; i++)
            {
                CommObject st;
                // Each object entry is 4 bytes after a 3-byte header. Only bytes 2 (flags) and 3
                // (type) are kept.
                st.Flags = abTables[wObjectTableOffset + 3 + 4 * i + 2];
                st.Type = abTables[wObjectTableOffset + 3 + 4 * i + 3];
                m_comm.m_astCommObjectsExt[i] = st;
            }
        }

        /// <summary>
        /// Set the internal group-address and association tables
        /// </summary>
        /// <param name="abTables">Raw tables</param>
        public void SetInternalTables(byte[] abTables)
        {
            // Parse address table #1
            UInt16 wAddressCount = (UInt16)(abTables[0] << 8 | abTables[1]);
            // In the internal layout all counts and fields are 16-bit big-endian. The address
            // entries start at byte 4, and count-1 of them are stored.
            if (wAddressCount >= 1)
            {
                m_comm.m_awGroupAddressesInt = new UInt16[wAddressCount - 1];
                for (UInt16 i = 0; i < wAddressCount - 1; i++)
                {
                    m_comm.m_awGroupAddressesInt[i] = (UInt16)(abTables[4 + 2 * i] << 8 | abTables[4 + 2 * i + 1]);
                }
            }
            else
            {
                m_comm.m_awGroupAddressesInt = new UInt16[0];
            }                                                          

            // Parse association table #2
            UInt16 wAssociationTableOffset = (UInt16)(2 + 2 * wAddressCount);
            UInt16 wAssociationCount = (UInt16)(abTables[wAssociationTableOffset] << 8 | abTables[wAssociationTableOffset + 1]);
            m_comm.m_astAssociationsInt = new Association[wAssociationCount];
            for (UInt16 i = 0; i < wAssociationCount; i++)
            {
                Association st;
                st.GroupAddressIndex = (UInt16)((abTables[wAssociationTableOffset + 2 + 4 * i] << 8 | abTables[wAssociationTableOffset + 2 + 4 * i + 1]) - 1);
                // Internal object indices are stored with an offset of 256, so subtracting 256
                // makes them 0-based. ReadCommunicationObjects strips the same offset from
                // wFirstInternal.
                st.ObjectIndex = (UInt16)((abTables[wAssociationTableOffset + 2 + 4 * i + 2] << 8 | abTables[wAssociationTableOffset + 2 + 4 * i + 3]) - 256);
                m_comm.m_astAssociationsInt[i] = st;
            }

            // Parse objects table #3
            UInt16 wObjectTableOffset = (UInt16)(wAssociationTableOffset + 2 + 4 * wAssociationCount);
            UInt16 wObjectCount = (UInt16)(abTables[wObjectTableOffset] << 8 | abTables[wObjectTableOffset + 1]);
            m_comm.m_astCommObjectsInt = new CommObject[wObjectCount];
            for (UInt16 i = 0; i < wObjectCount; i++)
            {
                CommObject st;
                // Object entries have a 4-byte header here, compared with 3 bytes in the external
                // table.
                st.Flags = abTables[wObjectTableOffset + 4 + 4 * i + 2];
                st.Type = abTables[wObjectTableOffset + 4 + 4 * i + 3];
                m_comm.m_astCommObjectsInt[i] = st;
            }
        }

        /// <summary>
        /// Array of internal group addresses
        /// </summary>
        public UInt16[] InternalGroupAddresses { get { return m_comm.m_awGroupAddressesInt; } }

        /// <summary>
        /// Array of external group addresses
        /// </summary>
        public UInt16[] ExternalGroupAddresses { get { return m_comm.m_awGroupAddressesExt; } }

        // -------------------------------------------------------------------
        /// <summary>
        /// Get reference to a device root
        /// </summary>
        public Root Root { get { return m_clRoot; } }

        /// <summary>
        /// Get the current parameter type (e.g. StartIndicator, TeamNumber)
        /// </summary>
        public ParamDesc CurrentParamDesc { get { return m_enParamDesc; } }

        /// <summary>
        /// Read in the parameter element header (TL)
        /// </summary>
        /// <returns>
        ///   - An LoadImageContext that has assigned the remaining bytes of the current
        ///   context (except T and L)
        ///   
        ///   - Null if there is no more parameter
        /// </returns>
        /// <remarks>
        /// If a child-context is created, then both contexts may be used simultaneously.
        /// 
        /// However actual reading of element data *must* be done on the child-context
        /// ("element context"), which also provides for parameter type detection and
        /// data extraction.
        /// 
        /// Invoking the parent's read-functions in between may produce errors.
        /// </remarks>
        public LoadImageContext ReadElementHeader()
        {
            // Return null if we have arrived at the end
            if (IsElementDataConsumed) return null;

            // Read in the length of the element (aka L)
            UInt16 wLength = (UInt16)ReadElementDataWord();
            // If no element follows the TL, then also return null
            if (wLength == 0) return null;

            // Make sure the length is correct
            if ((m_clParameters.Position + wLength) > m_clParameters.Length)
            {
                // An element whose length runs past the end of this context's window is rejected
                // before a child stream could be created over bytes outside the element.
                throw new LoadImageException(ParamDesc.StartIndicator, LoadImageException.Reason.UnexpectedSize, wLength);
            }

            // Create an new context, pointing to the size-limited remainder of the
            // current context, the length of which we just read
            LoadImageContext clResult = new LoadImageContext(this, (UInt16)m_clParameters.Position, wLength);
            // Move the read-position of the current context to the first byte after
            // the element
            m_clParameters.Position += wLength;

            // Read and set the element type
            clResult.m_enParamDesc = (ParamDesc)clResult.ReadElementDataByte();

            // Done, return
            return clResult;
        }

        /// <summary>
        /// Indicates if all element data has been consumed
        /// </summary>
        public bool IsElementDataConsumed { get { return m_clParameters.Position >= m_clParameters.Length; } }

        /// <summary>
        /// Number of bytes that have not yet been read
        /// </summary>
        public UInt16 ElementDataBytesLeft { get { return (UInt16)(m_clParameters.Length - m_clParameters.Position); } }

        /// <summary>
        /// Skip sdwBytes bytes
        /// </summary>
        /// <param name="sdwBytes"></param>
        public void Skip(int sdwBytes)
        {
            // The position is not checked here. Seeking past the end only makes
            // IsElementDataConsumed true, and the next read throws.
            m_clParameters.Position += sdwBytes;
        }

        /// <summary>
        /// Read in a certain number of bytes of element data
        /// </summary>
        /// <param name="wLength">Number of bytes to read in</param>
        /// <returns>Requested element data bytes</returns>
        public byte[] ReadElementData(UInt16 wLength)
        {
            byte[] abData = new byte[wLength];
            int sdwSize = m_clParameters.Read(abData, 0, wLength);
            // A short read means the element ended early. The exception reports the number of
            // bytes actually read, not the number requested.
            if (sdwSize != wLength ) throw new LoadImageException(m_enParamDesc, LoadImageException.Reason.UnexpectedSize, sdwSize);

            return abData;
        }

        /// <summary>
        /// Read the next 1 byte of element data as a byte
        /// </summary>
        /// <returns>byte</returns>
        public byte ReadElementDataByte()
        {
            byte[] abData = ReadElementData(1);
            return abData[0];
        }

        /// <summary>
        /// Read the next (hi, low) 2 bytes of element data as an unsigned 16-bit integer
        /// </summary>
        /// <returns>UInt16</returns>
        public UInt16 ReadElementDataWord()
        {
            byte[] abData = ReadElementData(2);
            // Big-endian: the first byte is the high byte.
            return (UInt16) (abData[0] << 8 | abData[1]);
        }

        /// <summary>
        /// Read the next (hi, low) 4 bytes of element data as an unsigned 32-bit integer
        /// </summary>
        /// <returns>UInt32</returns>
        public UInt32 ReadElementDataDWord()
        {
            byte[] abData = ReadElementData(4);
            return (UInt32) (abData[0] << 24 | abData[1] << 16 | abData[2] << 8 | abData[3]);
        }

        /// <summary>
        /// Read the next byte of element data as a Boolean
        /// </summary>
        /// <returns>bool</returns>
        public bool ReadElementDataBool()
        {
            return ReadElementDataByte() != 0;
        }

        /// <summary>
        /// Read the next 3 bytes of element data as a Color
        /// </summary>
        /// <returns>Color</returns>
        public Color ReadElementDataColor()
        {
            byte[] abData = ReadElementData(3);
            // The bytes are read in R, G, B order, and alpha is always 255.
            return Color.FromArgb(abData[0], abData[1], abData[2]);
        }

        /// <summary>
        /// Read the next 4 bytes of element data as a floating-point value
        /// </summary>
        /// <returns>Float value</returns>
        public float ReadElementDataFloat()
        {
            // Swap the endianness of the source bytes (BigEndian <-> LittleEndian)
            const bool SWAP_ENDIANNESS = true;
            byte[] abData = ReadElementData(4);
            // The image stores floats big-endian, so the bytes are reversed to get the
            // little-endian order that Marshal.Copy expects on this platform.
            if (SWAP_ENDIANNESS)
            {
                byte abTemp;
                abTemp = abData[3]; abData[3] = abData[0]; abData[0] = abTemp;
                abTemp = abData[2]; abData[2] = abData[1]; abData[1] = abTemp;
            }

            // Interpret bytes as float and return result
            float[] aflData = new float[1];
            // Unmanaged memory is used only to reinterpret the bits as a float. It is freed before
            // returning, but not if a copy throws.
            IntPtr handle = Marshal.AllocHGlobal(4);
            Marshal.Copy(abData, 0, handle, 4);
            Marshal.Copy(handle, aflData, 0, 1);
            Marshal.FreeHGlobal(handle);
            return aflData[0];
        }

        /// <summary>
        /// Read the next 4 bytes of element data as a Size
        /// </summary>
        /// <returns>Size</returns>
        public Size ReadElementDataSize()
        {
            // Width is read before height because C# evaluates arguments left to right.
            return new Size(this.ReadElementDataWord(), this.ReadElementDataWord());
        }

        /// <summary>
        /// Read the next 4 bytes of element data as a Point
        /// </summary>
        /// <returns>Point</returns>
        public Point ReadElementDataPoint()
        {
            // X is read before Y, following the left-to-right argument order.
            return new Point(this.ReadElementDataWord(), this.ReadElementDataWord());
        }

        /// <summary>
        /// Read the next 2 bytes of element data as a TextRef
        /// </summary>
        /// <returns>TextRef</returns>
        public TextRef ReadElementDataTextRef()
        {
            return new TextRef(this.ReadElementDataWord());
        }

        /// <summary>
        /// Read the next 2 bytes of element data as a SymbolRef
        /// </summary>
        /// <returns>SymbolRef</returns>
        public SymbolRef ReadElementDataSymbolRef()
        {
            return new SymbolRef(this.ReadElementDataWord());
        }

        /// <summary>
        /// Read the next 2 bytes of element data as a PageImgRef
        /// </summary>
        /// <returns>PageImgRef</returns>
        public PageImgRef ReadElementDataPageImgRef()
        {
            return new PageImgRef(ReadElementDataWord());
        }

        /// <summary>
        /// Read the next 2 bytes of element data as a SlideshowImgRef
        /// </summary>
        /// <returns>SlideshowImgRef</returns>
        public SlideshowImgRef ReadElementDataSlideshowImgRef()
        {
            return new SlideshowImgRef(ReadElementDataWord());
        }

        /// <summary>
        /// Read the next 2 bytes of element data as a PageRef
        /// </summary>
        /// <returns>PageRef</returns>
        public PageRef ReadElementDataPageRef()
        {
            return new PageRef(this.ReadElementDataWord());
        }

        /// <summary>
        /// Read the next 2 bytes of element data as a UserRef
        /// </summary>
        /// <returns>UserRef</returns>
        public UserRef ReadElementDataUserRef()
        {
            return new UserRef(this.ReadElementDataWord());
        }

        /// <summary>
        /// Read the next 2 bytes of element data as a LanguageRef
        /// </summary>
        /// <returns>LanguageRef</returns>
        public LanguageRef ReadElementDataLanguageRef()
        {
            return new LanguageRef(this.ReadElementDataWord());
        }

        /// <summary>
        /// Read the next 2/3 bytes of element data as a NumberFormat
        /// </summary>
        /// <param name="bWithDecimalPlaces">Decimal places to read? Otherwise: ZeroLeading</param>
        /// <returns>NumberFormat</returns>
        public NumberFormat ReadElementDataNumberFormat(bool bWithDecimalPlaces)
        {
            NumberFormat clResult = new NumberFormat(false, 0, 0);
            byte bData;

            bData = ReadElementDataByte();
            // Bit 7 is the leading-zero flag and the low 4 bits are the field width (0..15). Bits
            // 4 to 6 are ignored.
            clResult.ViewLeadingZeros = (bData & 0x80) != 0;
            clResult.FieldWidth = (byte)(bData & 0x0f);
            if (bWithDecimalPlaces)
            {
                clResult.DecimalPlaces = ReadElementDataByte();
            }

            return clResult;
        }

        /// <summary>
        /// Read the next byte of element data as a WeekDay
        /// </summary>
        /// <returns>WeekDay</returns>
        public WeekDay ReadElementDataWeekDay()
        {
            WeekDay clResult = new WeekDay();
            clResult.SetFromByte(ReadElementDataByte());
            return clResult;
        }

        /// <summary>
        /// Read in the next 3 bytes of element data as a timespan (hours, minutes, seconds - binary format)
        /// </summary>
        /// <returns>TimeSpan</returns>
        public TimeSpan ReadElementDataTimeSpan()
        {
            byte[] abData = ReadElementData(3);
            // This reads hours, minutes and seconds as plain binary bytes, not BCD.
            return new TimeSpan(abData[0], abData[1], abData[2]);
        }

        #region Communication

        /// <summary>
        /// This holds the parsed tables and the lazily built GroupAddress arrays. One instance is
        /// shared by a root context and all of its children.
        /// </summary>
        private class CommunicationPart
        {
            public CommObject[] m_astCommObjectsExt;
            public CommObject[] m_astCommObjectsInt;

            public Association[] m_astAssociationsExt;
            public Association[] m_astAssociationsInt;

            public UInt16[] m_awGroupAddressesExt;
            public UInt16[] m_awGroupAddressesInt;
            public GroupAddress[] m_aclGroupAddressesExt;
            public GroupAddress[] m_aclGroupAddressesInt;

            public CommunicationPart()
            {
                m_astCommObjectsExt = null;
                m_astCommObjectsInt = null;
                m_astAssociationsExt = null;
                m_astAssociationsInt = null;
                m_awGroupAddressesExt = null;
                m_awGroupAddressesInt = null;
                m_aclGroupAddressesExt = null;
                m_aclGroupAddressesInt = null;
            }
        }


        /// <summary>
        /// Read an object from a communication table
        /// </summary>
        /// <param name="aclObjects">List of objects that need data</param>
        /// <param name="wFirstExternal">First index to read in external objects</param>
        /// <param name="wFirstInternal">First index to read in internal objects</param>
        public void ReadCommunicationObjects(CommunicationObject[] aclObjects, UInt16 wFirstExternal, UInt16 wFirstInternal)
        {
            UInt16 wExternal = wFirstExternal;
            UInt16 wInternal = wFirstInternal;
            // 0xFFFF means "no internal objects". Other values at or above 256 carry the same 256
            // offset as the stored association object indices.
            if (wInternal != 0xffff && wInternal >= 256) wInternal -= 256;

            // GroupAddress objects are resolved only once per shared CommunicationPart. Later
            // calls reuse the cache even if the tables were set again.
            if ((m_comm.m_aclGroupAddressesExt == null) && (m_comm.m_awGroupAddressesExt != null))
            {
                m_comm.m_aclGroupAddressesExt = new GroupAddress[m_comm.m_awGroupAddressesExt.Length];
                for (int i = 0; i < m_comm.m_awGroupAddressesExt.Length; i++)
                {
                    UInt16 wAddr = m_comm.m_awGroupAddressesExt[i];
                    GroupAddress clGrpAddr = m_clRoot.Device.FindExternalGroupAddress(wAddr, true);
                    m_comm.m_aclGroupAddressesExt[i] = clGrpAddr;
                }
            }

            if ((m_comm.m_aclGroupAddressesInt == null) && (m_comm.m_awGroupAddressesInt != null))
            {
                m_comm.m_aclGroupAddressesInt = new GroupAddress[m_comm.m_awGroupAddressesInt.Length];
                for (int i = 0; i < m_comm.m_awGroupAddressesInt.Length; i++)
                {
                    UInt16 wAddr = m_comm.m_awGroupAddressesInt[i];
                    GroupAddress clGrpAddr = m_clRoot.Device.FindInternalGroupAddress(wAddr, true);
                    m_comm.m_aclGroupAddressesInt[i] = clGrpAddr;
                }
            }

            // Objects take consecutive table indices in the order given, with separate counters
            // for internal and external objects. Once the table runs out, the remaining objects
            // are left unchanged.
            foreach (CommunicationObject clObject in aclObjects)
            {
                if (clObject.Internal)
                {
                    if ((wInternal != 0xffff) && (m_comm.m_astCommObjectsInt != null) && (wInternal < m_comm.m_astCommObjectsInt.Length))
                    {
                        ReadCommunicationObject(clObject, m_comm.m_astCommObjectsInt, wInternal, m_comm.m_astAssociationsInt, m_comm.m_aclGroupAddressesInt);
                        wInternal++;
                    }
                }
                else
                {
                    if ((wExternal != 0xffff) && (m_comm.m_astCommObjectsExt != null) && (wExternal < m_comm.m_astCommObjectsExt.Length))
                    {
                        ReadCommunicationObject(clObject, m_comm.m_astCommObjectsExt, wExternal, m_comm.m_astAssociationsExt, m_comm.m_aclGroupAddressesExt);
                        wExternal++;
                    }
                }
            }
        }

        /// <summary>
        /// Read an object from a communication table
        /// </summary>
        /// <param name="clObject">Object that needs data</param>
        /// <param name="stCommObjects">Commmunication objects table</param>
        /// <param name="wIndex">Current index (in stCommObjects)</param>
        /// <param name="astAssociations">Associations table</param>
        /// <param name="aclGroupAddresses">Array of group addresses</param>
        private void ReadCommunicationObject(CommunicationObject clObject, CommObject[] stCommObjects, UInt16 wIndex, Association[] astAssociations, GroupAddress[] aclGroupAddresses)
        {
            // A type check is done to ensure that the Communication Object table and the
            // Communication Object structure were not changed inbetween two versions.
            if (clObject.TypeCode != stCommObjects[wIndex].Type)
            {
                // On a type mismatch the object keeps its current flags and gets no group
                // addresses, but its table index is still consumed by the caller.
                Trace.WriteLine(string.Format("W#ReadCommunicationObject: Invalid object table entry, TypeCode={0}, but CO '{1}' has type {2}", stCommObjects[wIndex].Type, clObject.Name, clObject.TypeCode));
                return;
            }

            // Read object flags
            clObject.Flags = stCommObjects[wIndex].Flags;

            // Read associations
            if (astAssociations != null)
            {
                // The whole association table is scanned for each object, so one object can
                // receive several group addresses.
                foreach (Association stAssocation in astAssociations)
                {
                    if (stAssocation.ObjectIndex == wIndex)
                    {
                        // This check also rejects indices that wrapped to 0xFFFF from a stored 0.
                        if (stAssocation.GroupAddressIndex < aclGroupAddresses.Length)
                        {
                            clObject.AddGroupAddress(aclGroupAddresses[stAssocation.GroupAddressIndex]);
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("W#ReadCommunicationObject: Invalid association table entry, GroupAddressIndex={0}, but only {1} group addresses", stAssocation.GroupAddressIndex, aclGroupAddresses.Length));
                        }
                    }
                }
            }
        }

        private CommunicationPart m_comm;

        private struct Association
        {
            public UInt16 GroupAddressIndex;
            public UInt16 ObjectIndex;
        }

        private struct CommObject
        {
            public byte Type;
            public byte Flags;
        }
        #endregion

        #region External files

        /// <summary>
        /// Read an external file based on its file name
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns>
        /// Loaded external file data, or null if external files are not supported
        /// (i.e. parent directory not known)
        /// </returns>
        public ExternalFileData ReadExternalFile(string strFileName)
        {
            if (m_strBaseDirectory == null)
            {
                return null;
            }

            string strFullFileName = Path.Combine(m_strBaseDirectory, strFileName);
            if (!File.Exists(strFullFileName))
            {
                return null;
            }

            ExternalFileData clResult = ExternalFileData.LoadFromFile(strFullFileName);
            return clResult;
        }

        #endregion

        #region Internal state
        /// <summary>
        /// Image version (main)
        /// </summary>
        private byte m_bMainVersion;

        /// <summary>
        /// Image version (sub)
        /// </summary>
        private byte m_bSubVersion;

        /// <summary>
        /// Complete raw parameter list
        /// </summary>
        private byte[] m_abParameters;

        /// <summary>
        /// Offset of this object within the complete parameter list
        /// </summary>
        private UInt16 m_wOffset;

        /// <summary>
        /// Base directory for external support files
        /// </summary>
        private string m_strBaseDirectory;

        /// <summary>
        /// Part of the complete parameter list that this object points to (stream)
        /// </summary>
        private MemoryStream m_clParameters;

        /// <summary>
        /// Parent context (to this), or null if this is a root context
        /// </summary>
        private LoadImageContext m_clParent;

        /// <summary>
        /// Root of all device objects
        /// </summary>
        private Root m_clRoot;

        /// <summary>
        /// Element description
        /// </summary>
        ParamDesc m_enParamDesc;
        #endregion
    }
}
