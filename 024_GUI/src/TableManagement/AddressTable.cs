/*
 * Holds the group addresses ReadTables decodes, two big-endian bytes each, and the file address
 * where this table's start pointer is stored.
 */
using System;
using System.Collections.Generic;

namespace TableManagement
{
    class AddressTable : Table
    {
        #region Constants

        public const ushort cwStartAddressPointer = 0x0800;
        
        public const byte cbEntrySize = 2;

        #endregion Constants

        #region Variable declaration

        public List<UInt16> clGroupAddresses;

        #endregion Variable declaration

        public AddressTable()
        {
            clGroupAddresses = new List<UInt16>();
        }
    }
}
