/*
 * Base for the three tables: the entry count read from a table's first two bytes, and the
 * inclusive byte range it occupies, which stays 0xFFFF until ReadTables meets the table's start
 * record.
 */
using System;

namespace TableManagement
{
    class Table
    {
        #region Constants

        public const ushort cwInvalidAddress = 0xFFFF;        

        public const byte cwPointerSize = 2;
        public const byte cwLengthSize = 2;

        #endregion Constants

        #region Variable declaration

        public UInt16 wLength;

        public UInt16 wAddressStart;
        public UInt16 wAddressEnd;

        #endregion Variable declaration


        public Table()
        {
            wLength = 0;

            wAddressStart = cwInvalidAddress;
            wAddressEnd = cwInvalidAddress;
        }
    }
}
