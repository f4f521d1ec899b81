/*
 * Loads a group address table, an association table and a communication object table from a hex
 * file, then moves byte values between communication objects. The constructor only checks paths
 * and creates empty tables and the log, so Init must run next. Init first finds the three table
 * start addresses from fixed pointer records, then reads the file again to fill the tables and
 * check their declared counts. The public get, set and write methods check an external object
 * number under one shared lock. WriteObjectValue sends a value through the object's first
 * association to a group address, where SendGroupAddress copies it into the other enabled,
 * write-enabled objects on that address and raises OnObjectUpdated.
 */
using ConversionCollection;
using System;
using System.Collections.Generic;
using System.IO;

using FileHandling.Coding;
using TableManagement.Exceptions;

using FileLogger = FileHandling.Logging.FileLoggerTxt;
using LogCategory = FileHandling.Logging.LogCategory;
using LogLevel = FileHandling.Logging.LogLevel;

namespace TableManagement
{
	/// <summary>
	/// Each method wraps any exception it catches in a TableManagerException with its own
	/// description. A single failure therefore reaches the caller as a chain of nested exceptions,
	/// running from Init or the public method down to the hex parsing call.
	/// </summary>
	public class TableManager
	{
		#region public types

		public delegate void ExceptionOccuredEventHandler(Exception clException);
		/// <summary>
		/// Handlers receive the external object number and the array that was passed in by the
		/// writer, not the stored copy held in the communication object.
		/// </summary>
		public delegate void ObjectUpdateEventHandler(UInt16 wObjectNumber, Byte[] abObjectValue);

		#endregion

		#region fields

		private const String m_cstrFileNameLogFile = "LogFile.txt";	
		/// <summary>
		/// This is 10 milliseconds. Handler runs of OnObjectUpdated that take longer are logged as
		/// warnings.
		/// </summary>
		private readonly TimeSpan m_cstObjectUpdatedTimeThreshold = new TimeSpan(0, 0, 0, 0, 10);

		/// <summary>
		/// These three tables stay empty until Init has run ReadTables. Until then every object
		/// number is reported as not available.
		/// </summary>
		private AddressTable m_clAddressTable;
		private AssociationTable m_clAssociationTable;
		private CommunicationObjectTable m_clCommunicationObjectTable;

		private String m_strFileTables;
		/// <summary>
		/// abGetObjectValue, ReadObjectValue, SetObjectValue and WriteObjectValue all lock this
		/// object. Monitor locks are reentrant, so WriteObjectValue can call SetObjectValue and
		/// SendGroupAddress while it already holds the lock.
		/// </summary>
		private Object m_clAccessLock;
		
		private String m_strDirectoryBase;
		private FileLogger m_clLogFile;

		#endregion

		#region events methods

		private ExceptionOccuredEventHandler m_clOnExceptionOccured;
		public event ExceptionOccuredEventHandler OnExceptionOccured
		{
			add {m_clOnExceptionOccured += value;}
			remove {m_clOnExceptionOccured -= value;}
		}
		private void ExceptionOccured(Exception clException)
		{
			if( m_clOnExceptionOccured != null)
			{
				m_clOnExceptionOccured(clException);
			}			
		}

		private ObjectUpdateEventHandler m_clOnObjectUpdated;
		public event ObjectUpdateEventHandler OnObjectUpdated
		{
			add {m_clOnObjectUpdated += value;}
			remove {m_clOnObjectUpdated -= value;}
		}
		/// <summary>
		/// Logs the update, then calls the subscribers and times them. SendGroupAddress calls this
		/// while the access lock is held, so handlers run inside the lock.
		/// </summary>
		private void ObjectUpdated(UInt16 wObjectNumber, Byte[] abObjectValue)
		{	
			m_clLogFile.WriteLine(ToString() + ".ObjectUpdated(); object number: " + wObjectNumber + "; object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.DEBUG);

			if( m_clOnObjectUpdated != null)
			{
				// The tick counts are cast to UInt32 so that the subtraction wraps and stays
				// correct when Environment.TickCount rolls over. Example: a start of 0xFFFFFFF0
				// and an end of 5 give 21 ms.
				UInt32 wTimeStamp = (UInt32)Environment.TickCount;
				m_clOnObjectUpdated(wObjectNumber, abObjectValue);
				UInt32 wActualTimeStamp = (UInt32)Environment.TickCount;		

				// One millisecond is 10000 TimeSpan ticks. Example: a 25 ms handler run gives
				// 250000 ticks, which exceeds the 10 ms threshold and writes the warning.
				TimeSpan clProcessingTime = new TimeSpan(((long)(wActualTimeStamp - wTimeStamp)) * 10000);
				if(clProcessingTime > m_cstObjectUpdatedTimeThreshold)
				{
					m_clLogFile.WriteLine(ToString() + ".ObjectUpdated(); object number: " + wObjectNumber + "; object value: " + TypeConversion.strByteArrayToString(abObjectValue) 
						+ "; processing time: " + clProcessingTime.Minutes + " minute(s) " + clProcessingTime.Seconds + " second(s) " + clProcessingTime.Milliseconds + " millisecond(s)", LogCategory.WARNING);
				}
			}			
		}

		#endregion

		#region constructors

		/// <summary>
		/// Only prepares the manager and reads no tables. The hex file is checked for existence
		/// here but opened later, by path, in Init.
		/// </summary>
		public TableManager(String strFileTables, String strDirectoryBase, LogLevel enLogLevel)
		{
			const String strMethodDescription = "Creating table manager failed.";

			try
			{
				// The base directory is created first because the log file is placed inside it
				// further down.
				if(!Directory.Exists(strDirectoryBase))
				{
					Directory.CreateDirectory(strDirectoryBase);
				}
				m_strDirectoryBase = strDirectoryBase;

				if(File.Exists(strFileTables))
				{
					m_strFileTables = strFileTables;
				}
				else
				{
					throw new TableManagerException("File does not exist: " + strFileTables);
				}

				m_clAddressTable = new AddressTable();
				m_clAssociationTable = new AssociationTable();
				m_clCommunicationObjectTable = new CommunicationObjectTable();

				m_clAccessLock = new Object();

				// Any failure here, including a failure to open the log, is wrapped into "Creating
				// table manager failed."
				m_clLogFile = new FileLogger(Path.Combine(strDirectoryBase, m_cstrFileNameLogFile), enLogLevel);
				m_clLogFile.WriteLine("-------------------------------------------------", LogCategory.DEBUG);
			}
			catch(Exception clException)
			{
				throw new TableManagerException(strMethodDescription, clException);
			}
		}

		#endregion
		
		#region private methods

		#region initiating table pointers

		/// <summary>
		/// Scans every record of the hex file for the three fixed pointer addresses and returns the
		/// table start addresses stored there. If a pointer address appears more than once, the
		/// last record wins.
		/// </summary>
		private void ReadStartAddresses(String strFileTables, out UInt16 wAddressTableStartAddress, out UInt16 wAssociationTableStartAddress, out UInt16 wCommunicationObjectTableStartAddress)
		{		
			const String strMethodDescription = "Reading start addresses failed.";

			try
			{
				FileRecordHex clFileRecord = new FileRecordHex();
				// cwInvalidAddress is the marker for "pointer not found" that is checked after the
				// scan.
				wAddressTableStartAddress = Table.cwInvalidAddress;
				wAssociationTableStartAddress = Table.cwInvalidAddress;
				wCommunicationObjectTableStartAddress = Table.cwInvalidAddress;

				using(StreamReader clStreamReader = File.OpenText(strFileTables))
				{
					do
					{
						try
						{
							// Reads the next record from the stream into clFileRecord. The
							// do/while loop calls this until the stream ends, so every record is
							// visited once.
							FileHandling.Coding.FileCoder.ParseHexFileData(clStreamReader, ref clFileRecord);
						}
						catch(Exception clException)
						{
							const String strMethodDescriptionTemp = "Parsing from *.hex file failed.";
							throw new TableManagerException(strMethodDescriptionTemp, clException);
						}

						// A pointer must sit alone in its record with exactly two data bytes,
						// stored big-endian. Example: data bytes 0x01, 0x16 give the start address
						// 0x0116.
						if(clFileRecord.wAddress == AddressTable.cwStartAddressPointer)
						{
							if(clFileRecord.bDataLength != AddressTable.cwPointerSize)
							{
								throw new TableManagerException("Invalid data length for table pointer: " + clFileRecord.bDataLength);
							}
							wAddressTableStartAddress = clFileRecord.abData[1];
							wAddressTableStartAddress |= (UInt16)(clFileRecord.abData[0] << 8);
						}
						if(clFileRecord.wAddress == AssociationTable.cwStartAddressPointer)
						{
							if(clFileRecord.bDataLength != AddressTable.cwPointerSize)
							{
								throw new TableManagerException("Invalid data length for table pointer: " + clFileRecord.bDataLength);
							}
							wAssociationTableStartAddress = clFileRecord.abData[1];
							wAssociationTableStartAddress |= (UInt16)(clFileRecord.abData[0] << 8);
						}
						if(clFileRecord.wAddress == CommunicationObjectTable.cwStartAddressPointer)
						{
							if(clFileRecord.bDataLength != AddressTable.cwPointerSize)
							{
								throw new TableManagerException("Invalid data length for table pointer: " + clFileRecord.bDataLength);
							}
							wCommunicationObjectTableStartAddress = clFileRecord.abData[1];
							wCommunicationObjectTableStartAddress |= (UInt16)(clFileRecord.abData[0] << 8);
						}
					}while(!clStreamReader.EndOfStream);
				}

				// A pointer that never appeared still holds cwInvalidAddress, and Init then fails
				// here before any table is read.
				if(wAddressTableStartAddress == Table.cwInvalidAddress)
				{
					throw new TableManagerException("Invalid address table start address: " + wAddressTableStartAddress);
				}
				if(wAssociationTableStartAddress == Table.cwInvalidAddress)
				{
					throw new TableManagerException("Invalid address table start address: " + wAssociationTableStartAddress);
				}
				if(wCommunicationObjectTableStartAddress == Table.cwInvalidAddress)
				{
					throw new TableManagerException("Invalid address table start address: " + wCommunicationObjectTableStartAddress);
				}
			}
			catch(Exception clException)
			{
				throw new TableManagerException(strMethodDescription, clException);
			}
		}

		#endregion

		#region reading tables

		/// <summary>
		/// Reads the file a second time and fills the three tables from records that lie inside
		/// them. Records are handled in file order, so the record that begins a table, which holds
		/// its length word, must come before that table's entry records.
		/// </summary>
		private void ReadTables(String strFileTables, UInt16 wAddressTableStartAddress, UInt16 wAssociationTableStartAddress, UInt16 wCommunicationObjectTableStartAddress)
		{		
			const String strMethodDescription = "Reading tables failed.";

			try
			{
				FileRecordHex clFileRecord = new FileRecordHex();
				// This one pending association lives across records, so an entry split over two
				// records is still joined into one pair.
				Association clAssociation = new Association();

				using(StreamReader clStreamReader = File.OpenText(strFileTables))
				{
					do
					{
						try
						{
							FileHandling.Coding.FileCoder.ParseHexFileData(clStreamReader, ref clFileRecord);
						}
						catch(Exception clException)
						{
							const String strMethodDescriptionTemp = "Parsing from *.hex file failed.";
							throw new TableManagerException(strMethodDescriptionTemp, clException);
						}

						// wAddressTemp is the address of the next unread byte in the current
						// record. Each table's header handling advances it past the header, and
						// its entry loop moves it on from there.
						UInt16 wAddressTemp = clFileRecord.wAddress;

						// Only a record that starts exactly at the table start address is read as
						// the header. Its first two bytes give the entry count, big-endian.
						if(clFileRecord.wAddress == wAddressTableStartAddress)
						{
							m_clAddressTable.wAddressStart = clFileRecord.wAddress;
							if(clFileRecord.bDataLength < Table.cwPointerSize)
							{
								throw new TableManagerException("Invalid data length for address table length: " + clFileRecord.bDataLength);
							}
							m_clAddressTable.wLength = clFileRecord.abData[1];
							m_clAddressTable.wLength |= (UInt16)(clFileRecord.abData[0] << 8);		
							wAddressTemp += Table.cwPointerSize;

							// The end address is inclusive. Example: start 0x0100 with a length of
							// 3 gives 0x0100 + 3*2 + 2 - 1 = 0x0107.
							m_clAddressTable.wAddressEnd = (UInt16)(m_clAddressTable.wAddressStart + (m_clAddressTable.wLength * AddressTable.cbEntrySize) + Table.cwLengthSize - 1);
						}
						// Only records whose first address lies inside the table are scanned.
						// Before the header has been seen, start and end are both
						// cwInvalidAddress, so ordinary records are not taken as entries.
						if((clFileRecord.wAddress >= m_clAddressTable.wAddressStart) && (clFileRecord.wAddress <= m_clAddressTable.wAddressEnd))
						{
							// Parse each two-byte big-endian group address entry fully contained
							// in this record and in the table. wAddressTemp starts at the record
							// address, or two bytes later when the record begins the table, so the
							// length word is skipped. Example: a record at 0x0100 with 8 data
							// bytes, starting with the length word, yields entries at 0x0102,
							// 0x0104 and 0x0106.
							while((wAddressTemp <= (clFileRecord.wAddress + clFileRecord.bDataLength - AddressTable.cbEntrySize)) && (wAddressTemp <= (m_clAddressTable.wAddressEnd + 1 - AddressTable.cbEntrySize)))
							{
								// The index into abData is the entry's offset from the record
								// address. The high byte comes first.
								UInt16 wGroupAddress = clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 1];
								wGroupAddress |= (UInt16)(clFileRecord.abData[wAddressTemp - clFileRecord.wAddress] << 8);
								m_clAddressTable.clGroupAddresses.Add(wGroupAddress);

								wAddressTemp += AddressTable.cbEntrySize;
							}
						}

						if(clFileRecord.wAddress == wAssociationTableStartAddress)
						{
							m_clAssociationTable.wAddressStart = clFileRecord.wAddress;
							if(clFileRecord.bDataLength < Table.cwPointerSize)
							{
								throw new TableManagerException("Invalid data length for association table length: " + clFileRecord.bDataLength);
							}
							m_clAssociationTable.wLength = clFileRecord.abData[1];
							m_clAssociationTable.wLength |= (UInt16)(clFileRecord.abData[0] << 8);
							wAddressTemp += Table.cwPointerSize;

							// The end address is inclusive. Example: start 0x0200 with 2
							// associations gives 0x0200 + 2*4 + 2 - 1 = 0x0209.
							m_clAssociationTable.wAddressEnd = (UInt16)(m_clAssociationTable.wAddressStart + (m_clAssociationTable.wLength * AssociationTable.cbEntrySize) + Table.cwLengthSize - 1);
						}
						if((clFileRecord.wAddress >= m_clAssociationTable.wAddressStart) && (clFileRecord.wAddress <= m_clAssociationTable.wAddressEnd))
						{
							// Associations are read in two-byte halves rather than as whole
							// four-byte entries, so each half that fits in the record is consumed
							// even when its partner lies in the next record.
							while((wAddressTemp <= (clFileRecord.wAddress + clFileRecord.bDataLength - (AssociationTable.cbEntrySize / 2))) && (wAddressTemp <= (m_clAssociationTable.wAddressEnd + 1 - (AssociationTable.cbEntrySize / 2))))
							{
								// An unset group index means this half is the first half of a
								// pair. Otherwise it is the communication object index, which
								// completes the pair.
								if(clAssociation.wGroupAddressIndex == Association.cwInvalidIndex)
								{
									clAssociation.wGroupAddressIndex = clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 1];
									clAssociation.wGroupAddressIndex |= (UInt16)(clFileRecord.abData[wAddressTemp - clFileRecord.wAddress] << 8);
								}
								else
								{
									clAssociation.wCommunicationObjectIndex = clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 1];
									clAssociation.wCommunicationObjectIndex |= (UInt16)(clFileRecord.abData[wAddressTemp - clFileRecord.wAddress] << 8);											
									
									// The pair is added only once both halves are known. A fresh
									// instance then starts the next pair, so list entries are
									// never shared.
									m_clAssociationTable.clAssociations.Add(clAssociation);
									clAssociation = new Association();
								}
								wAddressTemp += (AssociationTable.cbEntrySize / 2);
							}
						}

						if(clFileRecord.wAddress == wCommunicationObjectTableStartAddress)
						{
							// The communication object header is four bytes: the entry count, then
							// the RAM flags pointer, each two bytes and big-endian. wAddressTemp
							// skips both.
							m_clCommunicationObjectTable.wAddressStart = clFileRecord.wAddress;
							if(clFileRecord.bDataLength < Table.cwPointerSize)
							{
								throw new TableManagerException("Invalid data length for communication object table length: " + clFileRecord.bDataLength);
							}
							m_clCommunicationObjectTable.wLength = clFileRecord.abData[1];
							m_clCommunicationObjectTable.wLength |= (UInt16)(clFileRecord.abData[0] << 8);							
							wAddressTemp += Table.cwPointerSize;	

							if(clFileRecord.bDataLength < (Table.cwPointerSize * 2))
							{
								throw new TableManagerException("Invalid data length for RAM flags pointer length: " + clFileRecord.bDataLength);
							}
							m_clCommunicationObjectTable.wRamFlagsPointer = clFileRecord.abData[3];
							m_clCommunicationObjectTable.wRamFlagsPointer |= (UInt16)(clFileRecord.abData[2] << 8);							
							wAddressTemp += Table.cwPointerSize;	
							
							// Because the header is four bytes, the end address is start + length
							// * entry size + 4 - 1.
							m_clCommunicationObjectTable.wAddressEnd = (UInt16)(m_clCommunicationObjectTable.wAddressStart + (m_clCommunicationObjectTable.wLength * CommunicationObjectTable.cbEntrySize) + (Table.cwPointerSize * 2) - 1);
						}
						if((clFileRecord.wAddress >= m_clCommunicationObjectTable.wAddressStart) && (clFileRecord.wAddress <= m_clCommunicationObjectTable.wAddressEnd))
						{
							// Each entry holds a big-endian RAM pointer in bytes 0 and 1, a flags
							// byte in byte 2 and a data type code in byte 3.
							while((wAddressTemp <= (clFileRecord.wAddress + clFileRecord.bDataLength - CommunicationObjectTable.cbEntrySize)) && (wAddressTemp <= (m_clCommunicationObjectTable.wAddressEnd + 1 - CommunicationObjectTable.cbEntrySize)))
							{
								CommunicationObject clCommunicationObject = new CommunicationObject();

								clCommunicationObject.wRamPointer = clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 1];
								clCommunicationObject.wRamPointer |= (UInt16)(clFileRecord.abData[wAddressTemp - clFileRecord.wAddress] << 8);
		
								// The low two bits of the flags byte give the priority.
								clCommunicationObject.enPriority = (CommunicationObject.Priority)(Byte)(clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 2] & 0x03);

								// Bits 0x04, 0x08, 0x10, 0x40 and 0x80 give the communication,
								// read, write, transmit and update flags. Bit 0x20 is not read.
								if((clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 2] & 0x04) == 0x04)
								{
									clCommunicationObject.clFlags.boCommunicationEnabled = true;
								}
								else
								{
									clCommunicationObject.clFlags.boCommunicationEnabled = false;
								}
								if((clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 2] & 0x08) == 0x08)
								{
									clCommunicationObject.clFlags.boReadEnabled = true;
								}
								else
								{
									clCommunicationObject.clFlags.boReadEnabled = false;
								}
								if((clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 2] & 0x10) == 0x10)
								{
									clCommunicationObject.clFlags.boWriteEnabled = true;
								}
								else
								{
									clCommunicationObject.clFlags.boWriteEnabled = false;
								}
								if((clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 2] & 0x40) == 0x40)
								{
									clCommunicationObject.clFlags.boTransmitEnabled = true;
								}
								else
								{
									clCommunicationObject.clFlags.boTransmitEnabled = false;
								}
								if((clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 2] & 0x80) == 0x80)
								{
									clCommunicationObject.clFlags.boUpdateEnabled = true;
								}
								else
								{
									clCommunicationObject.clFlags.boUpdateEnabled = false;
								}
								
								// Only the listed type codes are accepted, and any other code
								// fails the whole read. The value array is sized from the data
								// type, and SetObjectValue later requires exactly that length.
								switch(clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 3])
								{
									case (Byte)CommunicationObject.DataType.UInt01:	
									case (Byte)CommunicationObject.DataType.UInt02:
									case (Byte)CommunicationObject.DataType.UInt03:
									case (Byte)CommunicationObject.DataType.UInt04:
									case (Byte)CommunicationObject.DataType.UInt05:
									case (Byte)CommunicationObject.DataType.UInt06:
									case (Byte)CommunicationObject.DataType.UInt07:
									case (Byte)CommunicationObject.DataType.UInt08:
									case (Byte)CommunicationObject.DataType.UInt16:
									case (Byte)CommunicationObject.DataType.Date:
									case (Byte)CommunicationObject.DataType.Float:
									case (Byte)CommunicationObject.DataType.Data06:
									case (Byte)CommunicationObject.DataType.Double:
									case (Byte)CommunicationObject.DataType.Data10:
									case (Byte)CommunicationObject.DataType.MaxData:
										clCommunicationObject.enDataType = (CommunicationObject.DataType)clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 3];
										clCommunicationObject.abValue = new Byte[CommunicationObject.bGetSizeOfDataType(clCommunicationObject.enDataType)];
										break;
									default:
										throw new TableManagerException("Invalid communication object datatype: " + clFileRecord.abData[wAddressTemp - clFileRecord.wAddress + 3]);
								}
								
								m_clCommunicationObjectTable.clCommunicationObjects.Add(clCommunicationObject);			
								wAddressTemp += CommunicationObjectTable.cbEntrySize;
							}
						}

					}while(!clStreamReader.EndOfStream);
				}	

				// These checks catch tables that are truncated or overlong in the file, where
				// fewer or more entries were found than the header declared.
				if(m_clAddressTable.clGroupAddresses.Count != m_clAddressTable.wLength)
				{
					throw new TableManagerException("Number of created group addresses does not correspond to the declared number in table.");
				}	
				if(m_clAssociationTable.clAssociations.Count != m_clAssociationTable.wLength)
				{
					throw new TableManagerException("Number of created associations does not correspond to the declared number in table.");
				}
				if(m_clCommunicationObjectTable.clCommunicationObjects.Count != m_clCommunicationObjectTable.wLength)
				{
					throw new TableManagerException("Number of created communication objects does not correspond to the declared number in table.");
				}	
			}
			catch(Exception clException)
			{
				throw new TableManagerException(strMethodDescription, clException);
			}
		}

		#endregion

		#region transmitting group address telegram

		/// <summary>
		/// Finds the index of wGroupAddress in the address table. It then copies abValue into every
		/// object associated with that index, except the sender, that is both communication-enabled
		/// and write-enabled.
		/// </summary>
		private void SendGroupAddress(UInt16 wGroupAddress, Byte[] abValue, UInt16 wSenderObjectNumber)
		{		
			const String strMethodDescription = "Sending group address failed.";

			try
			{
				UInt16 wGroupAddressNumber = 0;

				// This is a linear search for the first match. If the address is absent, the index
				// ends equal to the list count.
				while(wGroupAddressNumber < m_clAddressTable.clGroupAddresses.Count)
				{
					if(m_clAddressTable.clGroupAddresses[wGroupAddressNumber] == wGroupAddress)
					{
						break;
					}
					wGroupAddressNumber++;
				}

				foreach(Association clAssociation in m_clAssociationTable.clAssociations)
				{
					if(clAssociation.wGroupAddressIndex == wGroupAddressNumber)
					{
						if(clAssociation.wCommunicationObjectIndex != wSenderObjectNumber)
						{
							// Association object indices are kept in the external numbering, so
							// 256 is subtracted here to get the list position, and that position
							// is then bounds-checked.
							UInt16 wObjectNumber = (UInt16)(clAssociation.wCommunicationObjectIndex - 256);
							if(wObjectNumber >= m_clCommunicationObjectTable.clCommunicationObjects.Count)
							{
								throw new TableManagerException("Communication object number is not available: " + clAssociation.wCommunicationObjectIndex);
							}		
							CommunicationObject clCommunicationObject = m_clCommunicationObjectTable.clCommunicationObjects[wObjectNumber];
							if(clCommunicationObject.clFlags.boCommunicationEnabled)
							{
								if(clCommunicationObject.clFlags.boWriteEnabled)
								{			
									// If the value length does not match this object's size,
									// SetObjectValue throws and the remaining associations are not
									// visited.
									SetObjectValue(clAssociation.wCommunicationObjectIndex, abValue);

									// The update event is raised with the external object number,
									// right after the value has been stored.
									ObjectUpdated(clAssociation.wCommunicationObjectIndex, abValue);
								}
								else
								{
									m_clLogFile.WriteLine(ToString() + ".SendGroupAddress(); Communication object number is not write enabled: " + clAssociation.wCommunicationObjectIndex, LogCategory.CLUE);
								}
							}
							else
							{
								m_clLogFile.WriteLine(ToString() + ".SendGroupAddress(); Communication object number is not generally enabled: " + clAssociation.wCommunicationObjectIndex, LogCategory.CLUE);
							}
						}
					}
				}
			}
			catch(Exception clException)
			{
				throw new TableManagerException(strMethodDescription, clException);
			}
		}

		#endregion

		#endregion

		#region public methods

		#region reading object value

		/// <summary>
		/// Returns a copy of the object's current value. It returns null, without throwing, when
		/// the object is not communication-enabled.
		/// </summary>
		public Byte[] abGetObjectValue(UInt16 wObjectNumber)
		{		
			const String strMethodDescription = "Getting object value failed.";

			try
			{
				lock(m_clAccessLock)
				{
					m_clLogFile.WriteLine(ToString() + ".abGetObjectValue(); object number: " + wObjectNumber, LogCategory.DEBUG);

					// External object numbers start at cwInternalObjectNumberStart. This check
					// runs before the subtraction so that the UInt16 result cannot wrap around.
					if(wObjectNumber < CommunicationObjectTable.cwInternalObjectNumberStart)
					{
						throw new TableManagerException("Invalid internal object number: " + wObjectNumber);
					}
					UInt16 wInternalObjectNumber = (UInt16)(wObjectNumber - CommunicationObjectTable.cwInternalObjectNumberStart);					
					if(wInternalObjectNumber >= m_clCommunicationObjectTable.clCommunicationObjects.Count)
					{
						throw new TableManagerException("Communication object number is not available: " + wObjectNumber);
					}		
					CommunicationObject clCommunicationObject = m_clCommunicationObjectTable.clCommunicationObjects[wInternalObjectNumber];
					
					if(!clCommunicationObject.clFlags.boCommunicationEnabled)
					{
						m_clLogFile.WriteLine(ToString() + ".abGetObjectValue(); Communication object number is not generally enabled: " + wObjectNumber, LogCategory.CLUE);
						return null;
					}
					
					// A copy is returned so that callers cannot change the stored value through
					// the array outside the lock.
					Byte[] abObjectValue = new Byte[clCommunicationObject.abValue.Length];
					Array.Copy(clCommunicationObject.abValue, abObjectValue, clCommunicationObject.abValue.Length);					
					return abObjectValue;	
				}				
			}
			catch(Exception clException)
			{
				throw new TableManagerException(strMethodDescription, clException);
			}
		}
			
		public void ReadObjectValue(UInt16 wObjectNumber)
		{
			const String strMethodDescription = "Reading object value failed.";

			try
			{
				lock(m_clAccessLock)
				{
					m_clLogFile.WriteLine(ToString() + ".ReadObjectValue(); object number: " + wObjectNumber, LogCategory.DEBUG);

					if(wObjectNumber < CommunicationObjectTable.cwInternalObjectNumberStart)
					{
						throw new TableManagerException("Invalid internal object number: " + wObjectNumber);
					}
					UInt16 wInternalObjectNumber = (UInt16)(wObjectNumber - CommunicationObjectTable.cwInternalObjectNumberStart);					
					if(wInternalObjectNumber >= m_clCommunicationObjectTable.clCommunicationObjects.Count)
					{
						throw new TableManagerException("Communication object number is not available: " + wObjectNumber);
					}		
					CommunicationObject clCommunicationObject = m_clCommunicationObjectTable.clCommunicationObjects[wInternalObjectNumber];
					
					if(!clCommunicationObject.clFlags.boCommunicationEnabled)
					{
						m_clLogFile.WriteLine(ToString() + ".ReadObjectValue(); Communication object number is not generally enabled: " + wObjectNumber, LogCategory.CLUE);
						return;
					}

					throw new TableManagerException("Not implemented yet");
				}				
			}
			catch(Exception clException)
			{
				throw new TableManagerException(strMethodDescription, clException);
			}
		}

		#endregion

		#region setting object value

		/// <summary>
		/// Stores a value into one object without raising OnObjectUpdated. A disabled object is
		/// skipped, with only a log entry.
		/// </summary>
		public void SetObjectValue(UInt16 wObjectNumber, Byte[] abObjectValue)
		{		
			const String strMethodDescription = "Setting object value failed.";

			try
			{
				lock(m_clAccessLock)
				{
					m_clLogFile.WriteLine(ToString() + ".SetObjectValue(); object number: " + wObjectNumber + "; object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.DEBUG);

					if(wObjectNumber < CommunicationObjectTable.cwInternalObjectNumberStart)
					{
						throw new TableManagerException("Invalid internal object number: " + wObjectNumber);
					}
					UInt16 wInternalObjectNumber = (UInt16)(wObjectNumber - CommunicationObjectTable.cwInternalObjectNumberStart);					
					if(wInternalObjectNumber >= m_clCommunicationObjectTable.clCommunicationObjects.Count)
					{
						throw new TableManagerException("Communication object number is not available: " + wObjectNumber);
					}		
					CommunicationObject clCommunicationObject = m_clCommunicationObjectTable.clCommunicationObjects[wInternalObjectNumber];
					
					if(!clCommunicationObject.clFlags.boCommunicationEnabled)
					{
						m_clLogFile.WriteLine(ToString() + ".SetObjectValue(); Communication object number is not generally enabled: " + wObjectNumber, LogCategory.CLUE);
						return;
					}

					// The length must equal the array allocated from the data type in ReadTables.
					// Example: if that array is two bytes long, a one-byte value throws.
					if(abObjectValue.Length == clCommunicationObject.abValue.Length)
					{
						Array.Copy(abObjectValue, clCommunicationObject.abValue, abObjectValue.Length);
					}
					else
					{
						throw new TableManagerException("Invalid object value width [byte]: " + abObjectValue.Length + "; object number: " + wObjectNumber);
					}
				}				
			}
			catch(Exception clException)
			{
				throw new TableManagerException(strMethodDescription, clException);
			}
		}

		#endregion

		#region setting object value and writing object value

		/// <summary>
		/// Stores the value and, when the object is transmit-enabled, passes it on through the
		/// group address of the object's first association.
		/// </summary>
		public void WriteObjectValue(UInt16 wObjectNumber, Byte[] abObjectValue)
		{			
			const String strMethodDescription = "Writing object value failed.";

			try
			{
				lock(m_clAccessLock)
				{
					m_clLogFile.WriteLine(ToString() + ".WriteObjectValue(); object number: " + wObjectNumber + "; object value: " + TypeConversion.strByteArrayToString(abObjectValue), LogCategory.DEBUG);

					if(wObjectNumber < CommunicationObjectTable.cwInternalObjectNumberStart)
					{
						throw new TableManagerException("Invalid internal object number: " + wObjectNumber);
					}
					UInt16 wInternalObjectNumber = (UInt16)(wObjectNumber - CommunicationObjectTable.cwInternalObjectNumberStart);					
					if(wInternalObjectNumber >= m_clCommunicationObjectTable.clCommunicationObjects.Count)
					{
						throw new TableManagerException("Communication object number is not available: " + wObjectNumber);
					}		
					CommunicationObject clCommunicationObject = m_clCommunicationObjectTable.clCommunicationObjects[wInternalObjectNumber];
					
					if(!clCommunicationObject.clFlags.boCommunicationEnabled)
					{
						m_clLogFile.WriteLine(ToString() + ".WriteObjectValue(); Communication object number is not generally enabled: " + wObjectNumber, LogCategory.CLUE);
						return;
					}

					// SetObjectValue repeats the checks and takes the lock again, which works
					// because the lock is reentrant. The value is stored even when transmitting is
					// disabled.
					SetObjectValue(wObjectNumber, abObjectValue);

					if(!clCommunicationObject.clFlags.boTransmitEnabled)
					{
						m_clLogFile.WriteLine(ToString() + ".WriteObjectValue(); Communication object number is not transmit enabled: " + wObjectNumber, LogCategory.CLUE);
						return;
					}

					UInt16 wAddress = 0;
					// Only the first association that names this external object number is used.
					// If none does, wAddress stays 0 and is passed on unchanged.
					foreach(Association clAssociation in m_clAssociationTable.clAssociations)
					{
						if(clAssociation.wCommunicationObjectIndex == wObjectNumber)
						{
							wAddress = m_clAddressTable.clGroupAddresses[clAssociation.wGroupAddressIndex];
							break;
						}
					}
	
					// The object's own number is passed as the sender, so SendGroupAddress does
					// not write the value back into it.
					SendGroupAddress(wAddress, abObjectValue, wObjectNumber);
				}				
			}
			catch(Exception clException)
			{
				throw new TableManagerException(strMethodDescription, clException);
			}
		}

		#endregion		

		#region initiating configuration based on table access file

		/// <summary>
		/// Must run after construction and before any object access. A second call appends to the
		/// already filled lists, so the count checks in ReadTables then fail.
		/// </summary>
		public void Init()
		{		
			const String strMethodDescription = "Initializing table manager failed.";

			try
			{
				UInt16 wAddressTableStartAddress = Table.cwInvalidAddress;
				UInt16 wAssociationTableStartAddress = Table.cwInvalidAddress;
				UInt16 wCommunicationObjectTableStartAddress = Table.cwInvalidAddress;

				//reading table start addresses
				ReadStartAddresses(m_strFileTables, out wAddressTableStartAddress, out wAssociationTableStartAddress, out wCommunicationObjectTableStartAddress);

				//reading tables
				ReadTables(m_strFileTables, wAddressTableStartAddress, wAssociationTableStartAddress, wCommunicationObjectTableStartAddress);
			}
			catch(Exception clException)
			{
				throw new TableManagerException(strMethodDescription, clException);
			}
		}

		#endregion

		#endregion
	}
}

namespace TableManagement
{
	#region types

	/// <summary>
	/// Base record for one table: its declared entry count and its inclusive start and end
	/// addresses in the hex file.
	/// </summary>
	internal class Table
	{		
		/// <summary>
		/// This marks an address that is not yet known, both for start pointers and for table
		/// bounds.
		/// </summary>
		public const UInt16 cwInvalidAddress = 0xFFFF;	
		
		/// <summary>
		/// Width in bytes of a start pointer and of the RAM flags pointer.
		/// </summary>
		public const Byte cwPointerSize = 2;
		/// <summary>
		/// Width in bytes of the length word at the start of each table.
		/// </summary>
		public const Byte cwLengthSize = 2;
		
		public UInt16 wLength;
		public UInt16 wAddressStart;
		public UInt16 wAddressEnd;

		public Table()
		{
			wLength = 0;
			wAddressStart = cwInvalidAddress;
			wAddressEnd = cwInvalidAddress;
		}
	}

	internal class AddressTable : Table
	{
		/// <summary>
		/// This is the address of the record that holds the address table's start pointer, not the
		/// table itself.
		/// </summary>
		public const UInt16 cwStartAddressPointer = 0x0800;
		public const Byte cbEntrySize = 2;

		public System.Collections.Generic.List<UInt16> clGroupAddresses;
				
		public AddressTable()
		{
			clGroupAddresses = new System.Collections.Generic.List<UInt16>();
		}
	}

	internal class Association
	{
		/// <summary>
		/// Marks a half of the association that has not been read yet. ReadTables relies on it to
		/// tell which half comes next.
		/// </summary>
		public const UInt16 cwInvalidIndex = 0xFFFF;
		public UInt16 wGroupAddressIndex;
		public UInt16 wCommunicationObjectIndex;

		public Association()
		{
			wGroupAddressIndex = Association.cwInvalidIndex;
			wCommunicationObjectIndex = Association.cwInvalidIndex;
		}
	}

	internal class AssociationTable : Table
	{
		public const UInt16 cwStartAddressPointer = 0x0802;
		/// <summary>
		/// Each entry is four bytes: a two-byte group address index followed by a two-byte
		/// communication object index.
		/// </summary>
		public const Byte cbEntrySize = 4;

		public System.Collections.Generic.List<Association> clAssociations; 

		public AssociationTable()
		{
			clAssociations = new System.Collections.Generic.List<Association>();
		}
	}

	#endregion
}
