/*
 * Holds the associations ReadTables decodes, four bytes per entry, and the file address where this
 * table's start pointer is stored.
 */
using System.Collections.Generic;

namespace TableManagement
{
    class AssociationTable : Table
    {
        #region Constants

        public const ushort cwStartAddressPointer = 0x0802;
        
        public const byte cbEntrySize = 4;

        #endregion Constants

        #region Variable declaration

        public List<Association> clAssociations;

        #endregion Variable declaration

        public AssociationTable()
        {
            clAssociations = new List<Association>();
        }
    }
}
