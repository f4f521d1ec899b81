/*
 * Describes communication objects and the table that holds them. Each CommunicationObject carries
 * a datatype, a priority, enable flags, a RAM pointer and a value byte array. A static lookup
 * turns a datatype into its size in bytes and throws a TableManagerException for unknown values.
 * CommunicationObjectTable extends Table with a list of these objects, a RAM flags pointer, and
 * constants for the start address and the entry size.
 */
using System;
using System.Collections.Generic;
using TableManagement.Exceptions;
using TableManagement.Helper;

namespace TableManagement
{
    class CommunicationObject
    {
        #region Enumeration

        /// <summary>
        /// Communication object datatypes
        /// </summary>
        public enum DataType : byte
        {
            // 1 byte types (bit field)
            UInt01 = 0,
            UInt02 = 1,
            UInt03 = 2,
            UInt04 = 3,
            UInt05 = 4,
            UInt06 = 5,
            UInt07 = 6,
            UInt08 = 7,

            // simple types
            UInt16 = 8,
            Date = 9, // complex (3 bytes)
            Float = 10, // float

            // data types
            Data06 = 11,
            Double = 12, // double
            Data10 = 13,
            MaxData = 14,
        }

        /// <summary>
        /// Communication object priority
        /// </summary>
        public enum Priority : byte
        {
            /// <summary>
            /// Priority values span 0 to 3, so each fits in the two bits that cbMaskPriority (0x03)
            /// selects.
            /// </summary>
            Low = 3,
            High = 1,
            Alarm = 2,
            System = 0,
        }

        #endregion

        #region Constants

        // comm flags
        public const byte cbMaskPriority           = 0x03;
	    /// <summary>
	    /// Each mask after the priority mask is a single bit, so flags can be combined with the
	    /// priority in one byte.
	    /// </summary>
	    public const byte cbMaskCommunicationEnabled = 0x04;
	    public const byte cbMaskReadEnabled          = 0x08;
	    public const byte cbMaskWriteEnabled         = 0x10;
	    public const byte cbMaskTransmitEnabled      = 0x40;
	    public const byte cbMaskUpdateEnabled        = 0x80;

        #endregion

        #region Types
        public class Flags
        {
            /// <summary>
            /// A new Flags object has only communication enabled; read, write, transmit and update
            /// start disabled.
            /// </summary>
            public bool boCommunicationEnabled = true;
            public bool boReadEnabled = false;
            public bool boWriteEnabled = false;
            public bool boTransmitEnabled = false;
            public bool boUpdateEnabled = false;
        }
        #endregion

        #region Attributes

        public DataType enDataType;

        public Flags clFlags;

        public Priority enPriority = Priority.Low;

        public UInt16 wRamPointer = 0xFFFF;

        public Byte[] abValue;

        #endregion

        #region Constructors

        public CommunicationObject()
        {
            enDataType = DataType.UInt01;
            clFlags = new Flags();
			// The value starts as an empty array, and nothing here sizes it to match enDataType.
			abValue = new Byte[0];
        }

        #endregion

        #region Methods
        /// <summary>
        /// All eight bit-field types from UInt01 to UInt08 return 1. For example, UInt05 gives 1,
        /// Date gives 3 and MaxData gives 14. Any value outside the enum, such as (DataType)15,
        /// falls to the default case and throws.
        /// </summary>
        public static byte bGetSizeOfDataType(DataType enDataType)
        {            
            switch (enDataType)
            {
                case DataType.Date: return 3;                
                case DataType.Float: return 4;
                case DataType.Data06: return 6;
                case DataType.Double: return 8;
                case DataType.Data10: return 10;
                case DataType.MaxData: return 14;
                
                case DataType.UInt01:
                case DataType.UInt02:                
                case DataType.UInt03:                
                case DataType.UInt04:                
                case DataType.UInt05:                
                case DataType.UInt06:
                case DataType.UInt07:
                case DataType.UInt08: return 1;
                
                case DataType.UInt16: return 2;

                default:
                    throw new TableManagerException("Invalid communication object datatype: " + enDataType);
            }
        }
        #endregion

    }

    class CommunicationObjectTable : Table
    {

        #region Constants
        /// <summary>
        /// This evaluates to 0x804, which is decimal 2052.
        /// </summary>
        public const UInt16 cwStartAddressPointer = 0x800 + 4;

        public const Byte cbEntrySize = 4;
        #endregion

        #region Attributes

        /// <summary>
        /// Like wRamPointer, this starts at 0xFFFF until it is assigned.
        /// </summary>
        public UInt16 wRamFlagsPointer = 0xFFFF;
        
        /// <summary>
        /// The list starts empty, so a new table holds no objects.
        /// </summary>
        public List<CommunicationObject> clCommunicationObjects = new List<CommunicationObject>();

        #endregion

        #region Constructors
        public CommunicationObjectTable() { }
        #endregion

    }
}
