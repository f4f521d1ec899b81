using TableManagement.Exceptions;

namespace TableManagement
{
    /// <summary>
    /// One communication object: its data type, flags, priority, RAM location and current value
    /// bytes; the constructor gives every field a non-null default.
    /// </summary>
    internal class CommunicationObject
    {
        public enum DataType : byte
        {
            UInt01 = 0,
            UInt02 = 1,
            UInt03 = 2,
            UInt04 = 3,
            UInt05 = 4,
            UInt06 = 5,
            UInt07 = 6,
            UInt08 = 7,
            UInt16 = 8,
            Date = 9,
            Float = 10,
            Data06 = 11,
            Double = 12,
            Data10 = 13,
            MaxData = 14
        }

        public class Flags
        {
            public bool boCommunicationEnabled;
            public bool boReadEnabled;
            public bool boWriteEnabled;
            public bool boTransmitEnabled;
            public bool boUpdateEnabled;

            /// <summary>
            /// Standardkonstruktor zum Angeben von Standardwerten
            /// </summary>
            public Flags()
            {
                // A new object has communication on and read, write, transmit and update off until
                // set explicitly.
                boCommunicationEnabled = true;
                boReadEnabled = false;
                boWriteEnabled = false;
                boTransmitEnabled = false;
                boUpdateEnabled = false;
            }
        }

        /// <summary>
        /// Die möglichen Prioritäten ab ETS_14 sind:
        /// 		System -> 0
        /// 		Hight 	-> 1
        /// 		Alarm 	-> 2
        /// 		Low		-> 3
        /// </summary>
        public enum Priority : byte
        {
            /// <summary>
            /// The priority code fits in the two low bits selected by cbMaskPriority, so 0..3
            /// covers every encoding.
            /// </summary>
            Low = 3,    // 0011
            High = 1,    // 0001
            Alarm = 2,    // 0010
            System = 0     // 0000
        }

        // Prioritätsmaske
        public const byte cbMaskPriority = 0x03;
        // Kommunikation freigeben Maske
        public const byte cbMaskCommunicationEnabled = 0x04;
        // Read freigeben Maske
        public const byte cbMaskReadEnabled = 0x08;
        // Write freigeben Maske
        public const byte cbMaskWriteEnabled = 0x10;
        // Maske für Transmit enabled Flag f. Kommunikationsobjekte
        public const byte cbMaskTransmitEnabled = 0x40;
        // Maske des Update enabled flag f. Kommunikationsobjekte
        public const byte cbMaskUpdateEnabled = 0x80;

        /// <summary>
        /// der Datentyp des Kommunikationsobjektes
        /// </summary>
        public DataType enDataType;

        /// <summary>
        /// Flag-Container
        /// </summary>
        public Flags clFlags;

        /// <summary>
        /// Priorität des Kommunikationsobjektes
        /// </summary>
        public Priority enPriority;

        /// <summary>
        /// zeigt auf Speicherstelle des Wertes im RAM
        /// </summary>
        public ushort wRamPointer;

        /// <summary>
        /// Byte-Feld mit der Länge des Kommunikationsobjektes
        /// </summary>
        public byte[] abValue;

        /// <summary>
        /// Standardkonstruktor des Kommunikationsobjektes
        /// </summary>
        public CommunicationObject()
        {
            enDataType = DataType.UInt01;
            clFlags = new Flags();
            enPriority = Priority.Low;
            // 0xFFFF marks a RAM location that has not been assigned yet.
            wRamPointer = 0xFFFF;
            // The value starts empty rather than null; its length does not follow enDataType until
            // it is sized elsewhere.
            abValue = new byte[0];
        }

        /// <summary>
        /// liefert die Größe des Datentyps als byte-Wert
        /// </summary>
        /// <param name="enDataType">Datentyp des Kommunikationsobjektes</param>
        /// <returns>Größe in Byte</returns>
        public static byte bGetSizeOfDataType(DataType enDataType)
        {
            // All eight UInt01..UInt08 types occupy one byte; sizes are whole bytes, so a UInt03
            // value still takes 1.
            if ((enDataType == DataType.UInt01) || (enDataType == DataType.UInt02) ||
               (enDataType == DataType.UInt03) || (enDataType == DataType.UInt04) ||
               (enDataType == DataType.UInt05) || (enDataType == DataType.UInt06) ||
               (enDataType == DataType.UInt07) || (enDataType == DataType.UInt08))
            {
                return 1;
            }
            else if (enDataType == DataType.UInt16)
            {
                return 2;
            }
            else if (enDataType == DataType.Date)
            {
                return 3;
            }
            else if (enDataType == DataType.Float)
            {
                return 4;
            }
            else if (enDataType == DataType.Data06)
            {
                return 6;
            }
            else if (enDataType == DataType.Double)
            {
                return 8;
            }
            else if (enDataType == DataType.Data10)
            {
                return 10;
            }
            else if (enDataType == DataType.MaxData)
            {
                // MaxData maps to 14 bytes, the largest size this method returns.
                return 14;
            }
            else
            {
                // Any byte cast to DataType outside 0..14 lands here, so callers reading type
                // codes from raw data must expect this exception.
                throw new TableManagerException("Invalid communication object datatype: " + enDataType);
            }
        }
    }
}
