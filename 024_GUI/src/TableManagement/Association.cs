/*
 * Two 16-bit halves of one association entry; the group index starting at 0xFFFF is how ReadTables
 * knows the first half is still unread.
 */
using System;

namespace TableManagement
{
    class Association
    {
        public const ushort cwInvalidIndex = 0xFFFF;

        public UInt16 wGroupAddressIndex;
        public UInt16 wCommunicationObjectIndex;

        public Association()
        {
            wGroupAddressIndex = cwInvalidIndex;
            wCommunicationObjectIndex = cwInvalidIndex;
        }
    }
}
