using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Timing;


namespace Timing
{
    /// <summary>
    /// Orders recording files by the time stamp of their last entry, earliest first; null files
    /// sort before any file, and files with no entries sort before files with entries.
    /// </summary>
    internal class ComparerSwitchTimeEarliestFirst : IComparer<String>
    {
        public int Compare(String strFileX, String strFileY)
        {
            if (strFileX == null)
            {
                if (strFileY == null)
                {
                    // If strFileX is null and strFileY is null, they are
                    // equal. 
                    return 0;
                }
                else
                {
                    // If strFileX is null and strFileY is not null, strFileX 
                    // is less. 
                    return -1;
                }
            }
            else if (strFileY == null)
            {
                // If strFileX is not null and strFileY is null, strFileX is 
                // greater. 
                return 1;
            }
            else
            {
                // Each comparison reads the entries of both files again, so sorting n files reads
                // files on the order of n log n times.
                XmlNodeList clEntriesX = PresenceSimulator.clGetRecordingFileEntries(strFileX);
                XmlNodeList clEntriesY = PresenceSimulator.clGetRecordingFileEntries(strFileY);

                // If 'strFileX' is empty and 'strFileY' is empty they are considered equal.
                if (clEntriesX.Count == 0) { if (clEntriesY.Count == 0) { return 0; } }

                // If 'strFileX' is empty and 'strFileY' is not empty, strFileX is considered smaller.
                if (clEntriesX.Count == 0) { return -1; }

                // If 'strFileX' is not empty and 'strFileY' is empty, strFileX is considered bigger.
                if (clEntriesY.Count == 0) { return 1; }


                // The last entry is taken as the latest switch, which holds only if entries are
                // stored in time order.
                DateTime stLatestSwitchTimeFileX = PresenceSimulator.stExtractTimeStamp(clEntriesX[(clEntriesX.Count - 1)]);
                DateTime stLatestSwitchTimeFileY = PresenceSimulator.stExtractTimeStamp(clEntriesY[(clEntriesY.Count - 1)]);

                // Equal time stamps return 0, so files with the same latest switch keep no defined
                // order under an unstable sort.
                return stLatestSwitchTimeFileX.CompareTo(stLatestSwitchTimeFileY);
            }
        }
    }


    /// <summary>
    /// Reverses the earliest-first order by swapping arguments, so null and empty files sort last.
    /// </summary>
    internal class ComparerSwitchTimeLatestFirst : IComparer<String>
    {
        public int Compare(String strFileX, String strFileY)
        {
            ComparerSwitchTimeEarliestFirst clComparer = new ComparerSwitchTimeEarliestFirst();
            return clComparer.Compare(strFileY, strFileX);
        }
    }


    /// <summary>
    /// Orders statistics by their latest switch time, earliest first, with null statistics first.
    /// </summary>
    internal class ComparerStatisticEarliestFirst : IComparer<PresenceSimulator.Statistic>
    {
        public int Compare(PresenceSimulator.Statistic clStatisticX, PresenceSimulator.Statistic clStatisticY)
        {
            if (clStatisticX == null)
            {
                if (clStatisticY == null)
                {
                    // If clStatisticX is null and clStatisticY is null, they are
                    // equal. 
                    return 0;
                }
                else
                {
                    // If clStatisticX is null and clStatisticY is not null, clStatisticX 
                    // is less. 
                    return -1;
                }
            }
            else if (clStatisticY == null)
            {
                // If clStatisticX is not null and clStatisticY is null, clStatisticX is 
                // greater. 
                return 1;
            }
            else
            {
                return clStatisticX.stLatestSwitchTime.CompareTo(clStatisticY.stLatestSwitchTime);
            }
        }
    }


    /// <summary>
    /// Swapping arguments reverses the order, so null statistics sort last.
    /// </summary>
    internal class ComparerStatisticLatestFirst : IComparer<PresenceSimulator.Statistic>
    {
        public int Compare(PresenceSimulator.Statistic clStatisticX, PresenceSimulator.Statistic clStatisticY)
        {
            ComparerStatisticEarliestFirst clComparer = new ComparerStatisticEarliestFirst();
            return clComparer.Compare(clStatisticY, clStatisticX);
        }
    }
}
