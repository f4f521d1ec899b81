/*
 * Binds the native GetDiskFreeSpaceExW, which fills three by-reference counters with free and
 * total byte counts for a directory's volume.
 */
using System.Runtime.InteropServices;

namespace DiskManagement
{
    internal static class NativeMemory
    {
        [DllImport("CoreDll.dll", EntryPoint = "GetDiskFreeSpaceExW")]
        public static extern bool GetDiskFreeSpaceExW(string strDirectoryName,
        ref ulong qwFreeBytesAvailable, ref ulong qwTotalNumberOfBytes,
    ref ulong qwTotalNumberOfFreeBytes);
    }
}
