/*
 * Holds one snapshot of a volume's name, cluster size, free bytes and total bytes, set by the
 * constructor and never changed afterwards, and derives every other figure on request. Byte counts
 * are converted to kilo-, mega- and gigabytes by dividing as doubles by powers of 1024. Used space
 * is total minus free in each unit. Percentages are whole numbers: free is 100 times free over
 * total, truncated, and used is 100 minus that.
 */
using System;




namespace DiskManagement
{

    public class DiskSpaceInfo
    {

        #region Constants

        /// <summary>
        /// Binary multiples, 1024, 1048576 and 1073741824, serve as the divisors in every unit
        /// conversion below.
        /// </summary>
        public const UInt64  cqwBytesPerKiloByte   = 1024;
        public const UInt64  cqwBytesPerMegaByte   = cqwBytesPerKiloByte * cqwBytesPerKiloByte;
        public const UInt64  cqwBytesPerGigaByte   = cqwBytesPerKiloByte * cqwBytesPerKiloByte * cqwBytesPerKiloByte;

        /// <summary>
        /// These match the range DiskSpace accepts for a measured cluster size. Nothing in this
        /// class enforces them.
        /// </summary>
        public const UInt32  cdwClusterSizeMin = 512;
        public const UInt32  cdwClusterSizeMax = 32768;

        /// <summary>
        /// Stands for the whole disk; bGetTotalSpaceInPercentage returns it unchanged.
        /// </summary>
        public const byte    cbPercentage100 = 100;

        #endregion Constants
        #region Member variables

        private string  m_strName;
        private UInt32  m_dwClusterSizeInBytes;
        private UInt64  m_qwFreeSpaceInBytes;
        private UInt64  m_qwTotalSpaceInBytes;
        
        #endregion Member variables
        #region Properties functions

        #region Name functions

        public string strGetName()
        {
            return m_strName;
        } // func

        #endregion Name functions

        #region Cluster size functions

        public UInt32 dwGetClusterSizeInBytes()
        {
            return m_dwClusterSizeInBytes;
        } // func
        public double dGetClusterSizeInKiloBytes()
        {
            return ((double)m_dwClusterSizeInBytes / (double)cqwBytesPerKiloByte);
        } // func
        public double dGetClusterSizeInMegaBytes()
        {
            return ((double)m_dwClusterSizeInBytes / (double)cqwBytesPerMegaByte);
        } // func
        public double dGetClusterSizeInGigaBytes()
        {
            return ((double)m_dwClusterSizeInBytes / (double)cqwBytesPerGigaByte);
        } // func

        #endregion Cluster size functions

        #region Free space functions

        public byte bGetFreeSpaceInPercentage()
        {
            if (m_qwTotalSpaceInBytes != 0)
            { // total space is not zero
                // Integer division truncates. For example, 250 free of 1000 total gives 100 * 250
                // / 1000 = 25, and 999 of 1000 gives 99.
                return (byte)(bGetTotalSpaceInPercentage() * m_qwFreeSpaceInBytes / m_qwTotalSpaceInBytes);
            }
            else
            { // total space is zero
                // A zero total is reported as fully free instead of dividing by zero.
                return cbPercentage100;
            }
        } // func
        public UInt64 qwGetFreeSpaceInBytes()
        {
            return m_qwFreeSpaceInBytes;
        } // func
        public double dGetFreeSpaceInKiloBytes()
        {
            return ((double)m_qwFreeSpaceInBytes / (double)cqwBytesPerKiloByte);
        } // func
        public double dGetFreeSpaceInMegaBytes()
        {
            return ((double)m_qwFreeSpaceInBytes / (double)cqwBytesPerMegaByte);
        } // func
        public double dGetFreeSpaceInGigaBytes()
        {
            return ((double)m_qwFreeSpaceInBytes / (double)cqwBytesPerGigaByte);
        } // func

        #endregion Free space functions

        #region Used space functions

        public byte bGetUsedSpaceInPercentage()
        {
            // Built from the truncated free percentage, so 25 percent free gives 75 used.
            return (byte)(bGetTotalSpaceInPercentage() - bGetFreeSpaceInPercentage());
        } // func
        public UInt64 qwGetUsedSpaceInBytes()
        {
            return (qwGetTotalSpaceInBytes() - qwGetFreeSpaceInBytes());
        } // func
        public double dGetUsedSpaceInKiloBytes()
        {
            // Each used figure subtracts the converted free value from the converted total in the
            // same unit.
            return (dGetTotalSpaceInKiloBytes() - dGetFreeSpaceInKiloBytes());
        } // func
        public double dGetUsedSpaceInMegaBytes()
        {
            return (dGetTotalSpaceInMegaBytes() - dGetFreeSpaceInMegaBytes());
        } // func
        public double dGetUsedSpaceInGigaBytes()
        {
            return (dGetTotalSpaceInGigaBytes() - dGetFreeSpaceInGigaBytes());
        } // func

        #endregion Used space functions

        #region Total space functions

        public byte bGetTotalSpaceInPercentage()
        {
            return cbPercentage100;
        } // func
        public UInt64 qwGetTotalSpaceInBytes()
        {
            return m_qwTotalSpaceInBytes;
        } // func
        public double dGetTotalSpaceInKiloBytes()
        {
            return ((double)m_qwTotalSpaceInBytes / (double)cqwBytesPerKiloByte);
        } // func
        public double dGetTotalSpaceInMegaBytes()
        {
            return ((double)m_qwTotalSpaceInBytes / (double)cqwBytesPerMegaByte);
        } // func
        public double dGetTotalSpaceInGigaBytes()
        {
            return ((double)m_qwTotalSpaceInBytes / (double)cqwBytesPerGigaByte);
        } // func

        #endregion Total space functions

        #endregion Properties functions

        #region Constructor

        /// <summary>
        /// Stores the values exactly as given, with no range checks. DiskSpace supplies the probed
        /// cluster size and the native free and total readings.
        /// </summary>
        public DiskSpaceInfo(string strName,
            UInt32 dwClusterSizeInBytes,
            UInt64 qwFreeSpaceInBytes,
            UInt64 qwTotalSpaceInBytes)
        {
            m_strName              = strName;
            m_dwClusterSizeInBytes = dwClusterSizeInBytes;
            m_qwFreeSpaceInBytes   = qwFreeSpaceInBytes;
            m_qwTotalSpaceInBytes  = qwTotalSpaceInBytes;
        } // constructor

        #endregion Constructor

    } // class
} // namespace
