/*
 * Loads three tables from a hex file and routes values between communication objects that share a
 * group address. The constructor only checks the directory and file and creates empty tables, the
 * lock and the log. Init must run next: it first scans the file for three two-byte table pointers,
 * then reads the file again to decode the address, association and communication object tables,
 * and checks each entry count against its header. The public value methods take object numbers
 * that are 256 plus an index into the communication object list, and they hold m_clAccessLock.
 * WriteObjectValue stores a value and, for a transmit-enabled object, hands it to
 * SendGroupAddress, which stores it in every other enabled, write-enabled object linked to the
 * same group address and raises OnObjectUpdated for each. Failures are wrapped in
 * TableManagerException with a message naming the step.
 */
using System;
using System.IO;
using ConversionCollection;
using FileHandling;
using TableManagement.Exceptions;
using FileHandling.Coding;
using FileHandling.Logging;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

// Namespace definition ******************************************************
// ***************************************************************************

namespace TableManagement
{
    // *******************************************************************************************
    // class declaration
    // *******************************************************************************************
    public class TableManager
    {
        #region Constant declarations

        /// <summary>
        /// Log file name; the constructor places it in the base directory, which it creates if
        /// missing.
        /// </summary>
        private const string m_cstrFileNameLogFile = "LogFile.txt";

        /// <summary>
        /// Ten milliseconds: when the OnObjectUpdated handlers together take longer than this,
        /// ObjectUpdated logs a DebugWarning with the measured time.
        /// </summary>
        readonly TimeSpan m_cstObjectUpdatedTimeThreshold = new TimeSpan(0, 0, 0, 0, 10);

        #endregion Constant declarations


        #region Variable declarations

        /// <summary>
        /// The three decoded tables stay empty until Init fills them, so before Init every object
        /// number fails the availability check.
        /// </summary>
        AddressTable m_clAddressTable;
        AssociationTable m_clAssociationTable;
        CommunicationObjectTable m_clCommunicationObjectTable;

        /// <summary>
        /// Path of the hex file; the constructor requires it to exist, and Init reads it twice,
        /// once for the pointers and once for the tables.
        /// </summary>
        string m_strFileTables;

        /// <summary>
        /// Monitor for the public value methods. A C# lock is reentrant on the same thread, so
        /// WriteObjectValue can reach SetObjectValue directly and through SendGroupAddress while
        /// already holding it, without deadlocking.
        /// </summary>
        object m_clAccessLock;

        string m_strDirectoryBase;

        FileLoggerTxt m_clLogFile;

        #endregion Variable declarations


        #region delegate declarations

        public delegate void ExceptionOccuredEventHandler(Exception clException);
        /// <summary>
        /// Object numbers passed here are the 256-based external numbers; the array is the value
        /// that was sent, not the object's stored buffer.
        /// </summary>
        public delegate void ObjectUpdateEventHandler(ushort wObjectNumber, byte[] abObjectValue);

        #endregion delegate declarations

        /// <summary>
        /// Event signalling an occured exception.
        /// </summary>
        public event ExceptionOccuredEventHandler OnExceptionOccured;

        /// <summary>
        /// Raises the exception occured event.
        /// </summary>
        void ExceptionOccured(Exception clException)
        {
            if (this.OnExceptionOccured != null)
            {
                this.OnExceptionOccured(clException);
            }
        }

        /// <summary>
        /// Event signalling an updated object.
        /// </summary>
        public event ObjectUpdateEventHandler OnObjectUpdated;

        /// <summary>
        /// Raises the object updated event.
        /// </summary>
        void ObjectUpdated(ushort wObjectNumber, byte[] abObjectValue)
        {
            // Every update is logged before the handlers run, whether or not any are subscribed.
            m_clLogFile.WriteLine(this.ToString() + ".ObjectUpdated(); object number: "
                + wObjectNumber + "; object value: "
                + TypeConversion.strByteArrayToString(abObjectValue),
                LogCategory.Administation);

            if (this.OnObjectUpdated != null)
            {
                // TickCount is cast to uint so that end minus start stays correct across its
                // wraparound: a start of 0xFFFFFFF0 and an end of 0x00000010 give 0x20, which is
                // 32 ms.
                uint udwProcessingStart = (uint)System.Environment.TickCount;

                this.OnObjectUpdated(wObjectNumber, abObjectValue);

                uint udwProcessingEnd = (uint)System.Environment.TickCount;

                // The millisecond difference times 10000 gives 100 ns ticks; 15 ms becomes 150000
                // ticks, a 15 ms TimeSpan, which exceeds the threshold.
                TimeSpan clProcessingTime = new TimeSpan((long)((udwProcessingEnd - udwProcessingStart) * 10000));

                // The comparison is strictly greater, so a measured 10 ms does not warn.
                if (clProcessingTime > m_cstObjectUpdatedTimeThreshold)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".ObjectUpdated(); object number: "
                        + wObjectNumber + "; object value: "
                        + TypeConversion.strByteArrayToString(abObjectValue)
                        + "; processing time: "
                        + clProcessingTime.Minutes.ToString() + " minute(s) "
                        + clProcessingTime.Seconds.ToString() + " second(s) "
                        + clProcessingTime.Milliseconds.ToString() + " millisecond(s)",
                        LogCategory.DebugWarning);
                }
            }
        }

        /// <summary>
        /// Only validates the paths and builds empty state; the tables are read by Init. A missing
        /// tables file, or any other failure here, surfaces as a TableManagerException with the
        /// cause as its inner exception.
        /// </summary>
        public TableManager(string strFileTables, string strDirectoryBase, LogLevel enLogLevel)
        {
            try
            {
                #region Parameter checking

                // ***************************************************************
                // check directory
                if (!Directory.Exists(strDirectoryBase))
                {
                    // CreateDirectory also creates missing parent directories; the log file
                    // created below lives here.
                    Directory.CreateDirectory(strDirectoryBase);
                }

                m_strDirectoryBase = strDirectoryBase;


                // ***************************************************************
                // check original tables file name
                if (!File.Exists(strFileTables))
                {
                    throw new TableManagerException("File does not exist: " + strFileTables);
                }

                m_strFileTables = strFileTables;                

                #endregion Parameter checking


                // ***************************************************************
                // create tables
                m_clAddressTable = new AddressTable();

                m_clAssociationTable = new AssociationTable();

                m_clCommunicationObjectTable = new CommunicationObjectTable();


                // ***************************************************************
                // create monitor
                m_clAccessLock = new object();


                // ***************************************************************
                // create logging file handler
                m_clLogFile = new FileLoggerTxt(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);

                // Separator that marks the start of each manager's entries in the log.
                m_clLogFile.WriteLine("-------------------------------------------------",
                    LogCategory.Administation);
            }
            catch (Exception ex)
            {
                string strMessage = "Creating table manager failed.";

                throw new TableManagerException(strMessage, ex);
            }
        }

        /// <summary>
        /// Makes one pass over the file. A record at 0x0800, 0x0802 or 0x0804 must carry exactly
        /// two data bytes, read as a big-endian pointer to the address, association or
        /// communication object table. A later record at the same address overwrites an earlier
        /// one. The ref values must be preset to 0xFFFF, as Init does, so that a pointer absent
        /// from the file is caught by the checks after the loop.
        /// </summary>
        void ReadStartAddresses(string strFileTables,
                                ref ushort wAddressTableStartAddress,
                                ref ushort wAssociationTableStartAddress,
                                ref ushort wCommunicationObjectTableStartAddress)
        {
            try
            {
                // One record object is reused: it is passed by ref and refilled by each
                // ParseHexFileData call.
                FileRecordHex clRecord = new FileRecordHex();

                #region read start addresses from file

                StreamReader clFile = File.OpenText(strFileTables);

                // The using block closes the reader even when parsing or a pointer check throws.
                using (clFile)
                {
                    while (!clFile.EndOfStream)
                    {
                        try
                        {
                            FileCoder.ParseHexFileData(clFile, ref clRecord);
                        }
                        catch (Exception ex)
                        {
                            string strMessage = "Parsing from *.hex file failed.";

                            // Wrapped here and again by the outer catch, so callers see Reading
                            // start addresses failed, then Parsing from *.hex file failed, then
                            // the original error.
                            throw new TableManagerException(strMessage, ex);
                        }

                        if (clRecord.wAddress == AddressTable.cwStartAddressPointer)
                        {
                            if (clRecord.bDataLength != 2)
                            {
                                throw new TableManagerException("Invalid data length for table pointer: "
                                    + clRecord.bDataLength);
                            }

                            // Big-endian: abData[0] is the high byte, so data bytes 01 16 yield
                            // 0x0116.
                            wAddressTableStartAddress = clRecord.abData[1];
                            wAddressTableStartAddress |= (ushort)(clRecord.abData[0] << 8);
                        }

                        if (clRecord.wAddress == AssociationTable.cwStartAddressPointer)
                        {
                            if (clRecord.bDataLength != 2)
                            {
                                throw new TableManagerException("Invalid data length for table pointer: "
                                    + clRecord.bDataLength);
                            }

                            wAssociationTableStartAddress = clRecord.abData[1];
                            wAssociationTableStartAddress |= (ushort)(clRecord.abData[0] << 8);
                        }

                        // The communication object table pointer is matched on the literal 0x0804,
                        // the word after the association table pointer.
                        if (clRecord.wAddress == 0x0804)
                        {
                            if (clRecord.bDataLength != 2)
                            {
                                throw new TableManagerException("Invalid data length for table pointer: "
                                    + clRecord.bDataLength);
                            }

                            wCommunicationObjectTableStartAddress = clRecord.abData[1];
                            wCommunicationObjectTableStartAddress |= (ushort)(clRecord.abData[0] << 8);
                        }                        
                    }
                }

                #endregion read start addresses from file

                #region check start addresses

                // Checked only after the whole file is read; a pointer whose stored value is
                // itself 0xFFFF is rejected the same way as a missing one.
                if (wAddressTableStartAddress == Table.cwInvalidAddress)
                {
                    throw new TableManagerException("Invalid address table start address: "
                        + wAddressTableStartAddress);
                }

                if (wAssociationTableStartAddress == Table.cwInvalidAddress)
                {
                    throw new TableManagerException("Invalid address table start address: "
                        + wAssociationTableStartAddress);
                }

                if (wCommunicationObjectTableStartAddress == Table.cwInvalidAddress)
                {
                    throw new TableManagerException("Invalid address table start address: "
                        + wCommunicationObjectTableStartAddress);
                }

                #endregion check start addresses
            }
            catch (Exception ex)
            {
                string strMessage = "Reading start addresses failed.";

                throw new TableManagerException(strMessage, ex);
            }
        }

        /// <summary>
        /// Second pass: each record is tested against all three tables in turn. A table's header
        /// must sit at the start of a record at the pointed-to address, and that record must come
        /// before the table's other records. Until it is seen, the table's range is 0xFFFF to
        /// 0xFFFF and its data records are skipped. Entries are appended to the lists, so a second
        /// call would double them and fail the count checks.
        /// </summary>
        void ReadTables(string strFileTables,
                        ushort wAddressTableStartAddress,
                        ushort wAssociationTableStartAddress,
                        ushort wCommunicationObjectTableStartAddress)
        {
            try
            {
                FileRecordHex clRecord = new FileRecordHex();

                // Lives across records so that an association whose two halves land in consecutive
                // records is still joined; the first half stays pending until the next two bytes
                // arrive.
                Association clAssociation = new Association();

                StreamReader clFile = File.OpenText(strFileTables);

                using (clFile)
                {
                    while (!clFile.EndOfStream)
                    {
                        #region parsing of data from file

                        try
                        {
                            FileCoder.ParseHexFileData(clFile, ref clRecord);
                        }
                        catch (Exception ex)
                        {
                            string strMessage = "Parsing from *.hex file failed.";

                            throw new TableManagerException(strMessage, ex);
                        }

                        #endregion parsing of data from file


                        // Absolute address of the next unread byte; its data index is wByteRunner
                        // minus the record address. A table header at the record start moves it
                        // past the header, so only entries are decoded.
                        ushort wByteRunner = clRecord.wAddress;

                        #region address table parsing

                        #region start address

                        // The record at the pointed-to address begins with the big-endian entry
                        // count, which also fixes where the table ends.
                        if (clRecord.wAddress == wAddressTableStartAddress)
                        {
                            m_clAddressTable.wAddressStart = clRecord.wAddress;

                            if (clRecord.bDataLength < Table.cwLengthSize)
                            {
                                throw new TableManagerException("Invalid data length for address table length: "
                                    + clRecord.bDataLength);

                            }

                            m_clAddressTable.wLength = clRecord.abData[1];
                            m_clAddressTable.wLength |= (ushort)(clRecord.abData[0] << 8);

                            wByteRunner += 2;

                            // Inclusive last byte: start plus two bytes per entry plus the
                            // two-byte count, minus one. A start of 0x0116 with 3 entries ends at
                            // 0x011D.
                            m_clAddressTable.wAddressEnd = (ushort)(m_clAddressTable.wAddressStart
                                + m_clAddressTable.wLength * AddressTable.cbEntrySize + Table.cwLengthSize
                                - 1);
                        }

                        #endregion start address

                        #region table data

                        // Only records that start inside the table are read; a record beginning
                        // before the table start is not scanned, even if it overlaps the table.
                        if ((clRecord.wAddress >= m_clAddressTable.wAddressStart)
                            && (clRecord.wAddress <= m_clAddressTable.wAddressEnd))
                        {
                            // Reads an entry only if both of its bytes lie inside this record and
                            // the table; a trailing odd byte is ignored.
                            while ((wByteRunner <= (clRecord.wAddress + clRecord.bDataLength - 2))
                                && (wByteRunner <= (m_clAddressTable.wAddressEnd + 1 - 2)))
                            {
                                // Trace: a record at 0x0116 with 8 data bytes and a count of 3
                                // reads abData[2..3], [4..5] and [6..7]. It then stops, because
                                // 0x011E exceeds 0x0116 + 8 − 2.
                                UInt16 wADD1 = clRecord.abData[wByteRunner - clRecord.wAddress + 1];
                                wADD1 |= (ushort)(clRecord.abData[wByteRunner - clRecord.wAddress] << 8);

                                m_clAddressTable.clGroupAddresses.Add(wADD1);

                                wByteRunner += 2;
                            }
                        }

                        #endregion table data

                        #endregion address table parsing


                        #region association table parsing

                        #region start address

                        // Same header layout as the address table: a big-endian entry count at the
                        // pointed-to address.
                        if (clRecord.wAddress == wAssociationTableStartAddress)
                        {
                            m_clAssociationTable.wAddressStart = clRecord.wAddress;

                            if (clRecord.bDataLength < Table.cwLengthSize)
                            {
                                throw new TableManagerException("Invalid data length for association table length: "
                                    + clRecord.bDataLength);

                            }

                            m_clAssociationTable.wLength = clRecord.abData[1];
                            m_clAssociationTable.wLength |= (ushort)(clRecord.abData[0] << 8);

                            wByteRunner += 2;

                            // Four bytes per entry: a start of 0x0120 with 2 entries ends at
                            // 0x0120 + 8 + 2 − 1 = 0x0129.
                            m_clAssociationTable.wAddressEnd = (ushort)(m_clAssociationTable.wAddressStart
                                + m_clAssociationTable.wLength * AssociationTable.cbEntrySize + Table.cwLengthSize
                                - 1);
                        }

                        #endregion start address

                        #region table data

                        if ((clRecord.wAddress >= m_clAssociationTable.wAddressStart)
                            && (clRecord.wAddress <= m_clAssociationTable.wAddressEnd))
                        {
                            // Steps two bytes at a time, one association half per step, so only
                            // two bytes need to remain in the record for a step; this is what lets
                            // an entry straddle records.
                            while ((wByteRunner <= (clRecord.wAddress + clRecord.bDataLength - 2))
                                && (wByteRunner <= (m_clAssociationTable.wAddressEnd + 1 - 2)))
                            {
                                // An unset group index means this word is an entry's first half;
                                // otherwise it is the second half, which completes the
                                // association.
                                if (clAssociation.wGroupAddressIndex == Association.cwInvalidIndex)
                                {
                                    clAssociation.wGroupAddressIndex = clRecord.abData[wByteRunner - clRecord.wAddress + 1];
                                    clAssociation.wGroupAddressIndex |= (ushort)(
                                        clRecord.abData[wByteRunner - clRecord.wAddress] << 8);
                                }
                                else
                                {
                                    clAssociation.wCommunicationObjectIndex = clRecord.abData[wByteRunner - clRecord.wAddress + 1];
                                    clAssociation.wCommunicationObjectIndex |= (ushort)(
                                        clRecord.abData[wByteRunner - clRecord.wAddress] << 8);

                                    m_clAssociationTable.clAssociations.Add(clAssociation);

                                    // A fresh instance is needed because the list holds the
                                    // reference; refilling the one just added would change the
                                    // stored entry.
                                    clAssociation = new Association();
                                }

                                wByteRunner += 2;
                            }
                        }

                        #endregion table data

                        #endregion association table parsing


                        #region communication object table parsing

                        #region start address

                        // This table's header is four bytes, the big-endian entry count followed
                        // by a big-endian RAM flags pointer, and both must be in the start record.
                        if (clRecord.wAddress == wCommunicationObjectTableStartAddress)
                        {
                            m_clCommunicationObjectTable.wAddressStart = clRecord.wAddress;

                            if (clRecord.bDataLength < Table.cwLengthSize)
                            {
                                throw new TableManagerException("Invalid data length for communication object table length: "
                                    + clRecord.bDataLength);

                            }

                            m_clCommunicationObjectTable.wLength = clRecord.abData[1];
                            m_clCommunicationObjectTable.wLength |= (ushort)(clRecord.abData[0] << 8);

                            wByteRunner += 2;

                            // Checked apart from the count, so a start record of two or three
                            // bytes fails on the pointer after the count has been read.
                            if (clRecord.bDataLength < Table.cwLengthSize + Table.cwPointerSize)
                            {
                                throw new TableManagerException("Invalid data length for RAM flags pointer length: "
                                    + clRecord.bDataLength);
                            }

                            m_clCommunicationObjectTable.wRamFlagsPointer = clRecord.abData[3];
                            m_clCommunicationObjectTable.wRamFlagsPointer |= (ushort)(clRecord.abData[2] << 8);

                            wByteRunner += 2;


                            // Four bytes per entry plus the four header bytes: a start of 0x0130
                            // with 2 entries ends at 0x0130 + 8 + 2 + 2 − 1 = 0x013B.
                            m_clCommunicationObjectTable.wAddressEnd = (ushort)(
                                m_clCommunicationObjectTable.wAddressStart
                                + m_clCommunicationObjectTable.wLength * 4
                                + Table.cwLengthSize + Table.cwPointerSize - 1);
                        }

                        #endregion start address

                        #region table data

                        // Same range rule as the other tables; unlike associations, an entry here
                        // never spans two records.
                        if ((clRecord.wAddress >= m_clCommunicationObjectTable.wAddressStart)
                            && (clRecord.wAddress <= m_clCommunicationObjectTable.wAddressEnd))
                        {
                            // Reads an entry only if all four of its bytes lie inside this record
                            // and the table.
                            while ((wByteRunner <= (clRecord.wAddress + clRecord.bDataLength - 4))
                                && (wByteRunner <= (m_clCommunicationObjectTable.wAddressEnd + 1 - 4)))
                            {
                                // Entry layout: bytes 0 and 1 hold the big-endian RAM pointer,
                                // byte 2 the configuration bits, and byte 3 the data type.
                                CommunicationObject clCommunicationObject = new CommunicationObject();


                                clCommunicationObject.wRamPointer = clRecord.abData[wByteRunner - clRecord.wAddress + 1];
                                clCommunicationObject.wRamPointer |= (ushort)(
                                    clRecord.abData[wByteRunner - clRecord.wAddress] << 8);


                                // Byte 2 bits: 0x03 priority, 0x04 communication, 0x08 read, 0x10
                                // write, 0x40 transmit and 0x80 update; 0x20 is not read. For
                                // example, 0x5E gives priority 2 with communication, read, write
                                // and transmit on and update off.
                                clCommunicationObject.enPriority = (CommunicationObject.Priority)(byte)
                                    (clRecord.abData[wByteRunner - clRecord.wAddress + 2]
                                    & 0x03);

                                if ((clRecord.abData[wByteRunner - clRecord.wAddress + 2]
                                    & 0x04) == 0x04)
                                {
                                    clCommunicationObject.clFlags.boCommunicationEnabled = true;
                                }
                                else
                                {
                                    clCommunicationObject.clFlags.boCommunicationEnabled = false;
                                }

                                if ((clRecord.abData[wByteRunner - clRecord.wAddress + 2]
                                    & 0x08) == 0x08)
                                {
                                    clCommunicationObject.clFlags.boReadEnabled = true;
                                }
                                else
                                {
                                    clCommunicationObject.clFlags.boReadEnabled = false;
                                }

                                if ((clRecord.abData[wByteRunner - clRecord.wAddress + 2]
                                    & 0x10) == 0x10)
                                {
                                    clCommunicationObject.clFlags.boWriteEnabled = true;
                                }
                                else
                                {
                                    clCommunicationObject.clFlags.boWriteEnabled = false;
                                }

                                if ((clRecord.abData[wByteRunner - clRecord.wAddress + 2]
                                    & 0x40) == 0x40)
                                {
                                    clCommunicationObject.clFlags.boTransmitEnabled = true;
                                }
                                else
                                {
                                    clCommunicationObject.clFlags.boTransmitEnabled = false;
                                }

                                if ((clRecord.abData[wByteRunner - clRecord.wAddress + 2]
                                    & 0x80) == 0x80)
                                {
                                    clCommunicationObject.clFlags.boUpdateEnabled = true;
                                }
                                else
                                {
                                    clCommunicationObject.clFlags.boUpdateEnabled = false;
                                }


                                // Byte 3 must be one of the listed data types, or the whole read
                                // fails; the value buffer is then sized for that type and starts
                                // zero-filled.
                                switch ((CommunicationObject.DataType)clRecord.abData[wByteRunner - clRecord.wAddress + 3])
                                {
                                    case CommunicationObject.DataType.UInt01:
                                    case CommunicationObject.DataType.UInt02:
                                    case CommunicationObject.DataType.UInt03:
                                    case CommunicationObject.DataType.UInt04:
                                    case CommunicationObject.DataType.UInt05:
                                    case CommunicationObject.DataType.UInt06:
                                    case CommunicationObject.DataType.UInt07:
                                    case CommunicationObject.DataType.UInt08:
                                    case CommunicationObject.DataType.UInt16:
                                    case CommunicationObject.DataType.Date:
                                    case CommunicationObject.DataType.Float:
                                    case CommunicationObject.DataType.Data06:
                                    case CommunicationObject.DataType.Double:
                                    case CommunicationObject.DataType.Data10:
                                    case CommunicationObject.DataType.MaxData:
                                        clCommunicationObject.enDataType = (CommunicationObject.DataType)clRecord.abData[wByteRunner - clRecord.wAddress + 3];
                                        clCommunicationObject.abValue = new byte[(byte)CommunicationObject.bGetSizeOfDataType(clCommunicationObject.enDataType)];
                                        break;
                                    default:
                                        throw new TableManagerException("Invalid communication object datatype: "
                                            + clRecord.abData[wByteRunner - clRecord.wAddress + 3]);
                                }

                                // List position follows file order, and it is the index that
                                // object number minus 256 addresses later.
                                m_clCommunicationObjectTable.clCommunicationObjects.Add(clCommunicationObject);

                                wByteRunner += 4;
                            }
                        }

                        #endregion table data

                        #endregion communication object table parsing
                    }
                }


                #region check for coherence

                // Each list must hold exactly the count its header declared; a start record seen
                // after its data, or entries cut short at the table's end, leave the list short
                // and fail here.
                if (m_clAddressTable.clGroupAddresses.Count != m_clAddressTable.wLength)
                {
                    throw new TableManagerException("Number of created group addresses does not correspond to the declared number in table.");                    
                }

                if (m_clAssociationTable.clAssociations.Count != m_clAssociationTable.wLength)
                {
                    throw new TableManagerException("Number of created associations does not correspond to the declared number in table.");
                }

                if (m_clCommunicationObjectTable.clCommunicationObjects.Count != m_clCommunicationObjectTable.wLength)
                {
                    throw new TableManagerException("Number of created communication objects does not correspond to the declared number in table.");
                }

                #endregion check for coherence
            }
            catch (Exception ex)
            {
                string strMessage = "Reading tables failed.";

                throw new TableManagerException(strMessage, ex);
            }
        }

        /// <summary>
        /// Called from WriteObjectValue with the lock already held. The linear search stops at the
        /// first match; if the address is absent, the index ends at the list count, so only
        /// associations holding that out-of-range index match.
        /// </summary>
        void SendGroupAddress(ushort wGroupAddress, byte[] abValue, ushort wSenderObjectNumber)
        {
            try
            {
                ushort wGroupAddressIndex = 0;

                while (wGroupAddressIndex < m_clAddressTable.clGroupAddresses.Count)
                {
                    if (m_clAddressTable.clGroupAddresses[wGroupAddressIndex] == wGroupAddress)
                    {
                        break;
                    }
                    wGroupAddressIndex++;
                }


                // Every association with that index is visited, so one value can reach several
                // objects; the association's object field holds a 256-based object number.
                foreach (Association cur in m_clAssociationTable.clAssociations)
                {
                    if (cur.wGroupAddressIndex == wGroupAddressIndex)
                    {
                        if (cur.wCommunicationObjectIndex == wSenderObjectNumber)
                        {
                            // Skips the sender, so a written object does not receive its own value
                            // back.
                            continue;
                        }

                        // The subtraction wraps in ushort: an object number of 5 gives 65285,
                        // which the count check below rejects.
                        ushort wObjectIndex = (ushort)(cur.wCommunicationObjectIndex
                            - 256);


                        if (wObjectIndex >= m_clCommunicationObjectTable.clCommunicationObjects.Count)
                        {
                            throw new TableManagerException("Communication object number is not available: "
                                + cur.wCommunicationObjectIndex);
                        }

                        CommunicationObject clCommunicationObject = m_clCommunicationObjectTable.clCommunicationObjects[wObjectIndex];

                        if (clCommunicationObject.clFlags.boCommunicationEnabled == true)
                        {
                            if (clCommunicationObject.clFlags.boWriteEnabled == true)
                            {
                                // Storing goes through SetObjectValue, which retakes the lock and
                                // rejects a value of the wrong width, which aborts the remaining
                                // deliveries; handlers are raised only after the store succeeds.
                                SetObjectValue(cur.wCommunicationObjectIndex, abValue);


                                ObjectUpdated(cur.wCommunicationObjectIndex, abValue);
                            }
                            else
                            {
                                m_clLogFile.WriteLine(this.ToString() + ".SendGroupAddress(); Communication object number is not write enabled: "
                                    + cur.wCommunicationObjectIndex, LogCategory.DebugInfo);
                            }
                        }
                        else
                        {
                            m_clLogFile.WriteLine(this.ToString() + ".SendGroupAddress(); Communication object number is not generally enabled: "
                                + cur.wCommunicationObjectIndex, LogCategory.DebugInfo);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Sending group address failed.";

                throw new TableManagerException(strMessage, ex);
            }
        }

        /// <summary>
        /// Returns a copy of the stored value, so callers cannot change the object's buffer, and
        /// returns null for an object whose communication flag is off.
        /// </summary>
        public byte[] abGetObjectValue(ushort wObjectNumber)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".abGetObjectValue(); object number: "
                        + wObjectNumber, LogCategory.Administation);

                    // Object numbers start at 256: number n is list index n − 256, so 258 is the
                    // third decoded object.
                    if (wObjectNumber < 256)
                    {
                        throw new TableManagerException("Invalid internal object number: " + wObjectNumber);
                    }

                    ushort wObjectIndex = (ushort)(wObjectNumber - 256);

                    if (wObjectIndex >= m_clCommunicationObjectTable.clCommunicationObjects.Count)
                    {
                        throw new TableManagerException("Communication object number is not available: "
                            + wObjectNumber);
                    }

                    CommunicationObject clCommunicationObject = m_clCommunicationObjectTable.clCommunicationObjects[wObjectIndex];


                    if (clCommunicationObject.clFlags.boCommunicationEnabled == false)
                    {
                        m_clLogFile.WriteLine(this.ToString() + ".abGetObjectValue(); Communication object number is not generally enabled: "
                            + wObjectNumber, LogCategory.DebugInfo);
                        // null means communication is disabled, not an error; callers must check
                        // for it.
                        return null;
                    }



                    byte[] abValue = new byte[clCommunicationObject.abValue.Length];
                    Array.Copy(clCommunicationObject.abValue, abValue, clCommunicationObject.abValue.Length);

                    return abValue;
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Getting object value failed.";

                throw new TableManagerException(strMessage, ex);
            }
        }

        public void ReadObjectValue(ushort wObjectNumber)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".ReadObjectValue(); object number: "
                        + wObjectNumber, LogCategory.Administation);

                    if (wObjectNumber < 256)
                    {
                        throw new TableManagerException("Invalid internal object number: " + wObjectNumber);
                    }

                    ushort wObjectIndex = (ushort)(wObjectNumber - 256);

                    if (wObjectIndex >= m_clCommunicationObjectTable.clCommunicationObjects.Count)
                    {
                        throw new TableManagerException("Communication object number is not available: "
                            + wObjectNumber);
                    }

                    CommunicationObject clCommunicationObject = m_clCommunicationObjectTable.clCommunicationObjects[wObjectIndex];


                    if (clCommunicationObject.clFlags.boCommunicationEnabled == false)
                    {
                        m_clLogFile.WriteLine(this.ToString() + ".ReadObjectValue(); Communication object number is not generally enabled: "
                            + wObjectNumber, LogCategory.DebugInfo);
                        return;
                    }


                    throw new TableManagerException("Not implemented yet");
               }
            }
            catch (Exception ex)
            {
                string strMessage = "Reading object value failed.";

                throw new TableManagerException(strMessage, ex);
            }
        }

        /// <summary>
        /// Stores into the object's existing buffer without raising OnObjectUpdated or sending; a
        /// disabled object is silently left unchanged.
        /// </summary>
        public void SetObjectValue(ushort wObjectNumber, byte[] abObjectValue)
        {
            try
            {

                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".SetObjectValue(); object number: "
                        + wObjectNumber + "; object value: " + TypeConversion.strByteArrayToString(abObjectValue),
                        LogCategory.Administation);

                    if (wObjectNumber < 256)
                    {
                        throw new TableManagerException("Invalid internal object number: " + wObjectNumber);
                    }

                    ushort wObjectIndex = (ushort)(wObjectNumber - 256);

                    if (wObjectIndex >= m_clCommunicationObjectTable.clCommunicationObjects.Count)
                    {
                        throw new TableManagerException("Communication object number is not available: "
                            + wObjectNumber);
                    }

                    CommunicationObject clCommunicationObject = m_clCommunicationObjectTable.clCommunicationObjects[wObjectIndex];


                    if (clCommunicationObject.clFlags.boCommunicationEnabled == false)
                    {
                        m_clLogFile.WriteLine(this.ToString() + ".SetObjectValue(); Communication object number is not generally enabled: "
                            + wObjectNumber, LogCategory.DebugInfo);
                        return;
                    }


                    // The width must equal the buffer sized from the object's data type at load
                    // time, so a two-byte object rejects a one-byte array; copying into the
                    // existing array keeps that width fixed.
                    if (abObjectValue.Length == clCommunicationObject.abValue.Length)
                    {
                        Array.Copy(abObjectValue, clCommunicationObject.abValue, abObjectValue.Length);
                    }
                    else
                    {
                        throw new TableManagerException("Invalid object value width [byte]: " 
                            + abObjectValue.Length + "; object number: " + wObjectNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                string strMessage = "Setting object value failed.";

                throw new TableManagerException(strMessage, ex);
            }
        }

        /// <summary>
        /// Stores the value and then, if the object may transmit, forwards it to the group address
        /// of the first association naming this object.
        /// </summary>
        public void WriteObjectValue(ushort wObjectNumber, byte[] abObjectValue)
        {
            try
            {
                lock (m_clAccessLock)
                {
                    m_clLogFile.WriteLine(this.ToString() + ".WriteObjectValue(); object number: "
                        + wObjectNumber + "; object value: " + TypeConversion.strByteArrayToString(abObjectValue),
                        LogCategory.Administation);

                    if (wObjectNumber < 256)
                    {
                        throw new TableManagerException("Invalid internal object number: " + wObjectNumber);
                    }

                    ushort wObjectIndex = (ushort)(wObjectNumber - 256);

                    if (wObjectIndex >= m_clCommunicationObjectTable.clCommunicationObjects.Count)
                    {
                        throw new TableManagerException("Communication object number is not available: "
                            + wObjectNumber);
                    }

                    CommunicationObject clCommunicationObject = m_clCommunicationObjectTable.clCommunicationObjects[wObjectIndex];


                    if (clCommunicationObject.clFlags.boCommunicationEnabled == false)
                    {
                        m_clLogFile.WriteLine(this.ToString() + ".WriteObjectValue(); Communication object number is not generally enabled: "
                            + wObjectNumber, LogCategory.DebugInfo);
                        return;
                    }


                    // SetObjectValue repeats the checks and re-enters the lock; a width mismatch
                    // throws before anything is sent.
                    SetObjectValue(wObjectNumber, abObjectValue);

                    // Checked after storing, so an object without transmit still keeps the new
                    // value locally.
                    if (clCommunicationObject.clFlags.boTransmitEnabled == false)
                    {
                        m_clLogFile.WriteLine(this.ToString() + ".WriteObjectValue(); Communication object number is not transmit enabled: "
                            + wObjectNumber, LogCategory.DebugInfo);
                        return;
                    }


                    // Only the first matching association is used; with none, the address stays 0
                    // and is still passed on.
                    ushort wGroupAddress = 0;

                    foreach (Association cur in m_clAssociationTable.clAssociations)
                    {
                        if (cur.wCommunicationObjectIndex == wObjectNumber)
                        {
                            // The association's group index selects the address; an index beyond
                            // the address list throws, and the wrapper reports it.
                            wGroupAddress = m_clAddressTable.clGroupAddresses[cur.wGroupAddressIndex];
                            break;
                        }
                    }

                    // Passing the writer's own number keeps that object out of the delivery.
                    SendGroupAddress(wGroupAddress, abObjectValue, wObjectNumber);

                }
            }
            catch (Exception ex)
            {
                string strMessage = "Writing object value failed.";

                throw new TableManagerException(strMessage, ex);
            }
        }

        /// <summary>
        /// Must run once after construction and before the value methods. The start addresses are
        /// preset to 0xFFFF so that ReadStartAddresses can detect missing pointers, and the tables
        /// are read only after all three pointers are known.
        /// </summary>
        public void Init()
        {
            try
            {
                ushort wAddressTableStartAddress = Table.cwInvalidAddress;
                ushort wAssociationTableStartAddress = Table.cwInvalidAddress;
                ushort wCommunicationObjectTableStartAddress = Table.cwInvalidAddress;

                ReadStartAddresses(m_strFileTables, ref wAddressTableStartAddress,
                    ref wAssociationTableStartAddress, ref wCommunicationObjectTableStartAddress);

                ReadTables(m_strFileTables, wAddressTableStartAddress, wAssociationTableStartAddress,
                    wCommunicationObjectTableStartAddress);
            }
            catch (Exception ex)
            {
                string strMessage = "Initializing table manager failed.";

                throw new TableManagerException(strMessage, ex);
            }
        }
    }
}
