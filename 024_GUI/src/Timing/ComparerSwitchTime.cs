using PresenceSimulator;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Timing
{
    /// <summary>
    /// Orders recording files by the time stamp of their last entry, earliest first. A null file
    /// sorts before any file and an empty recording sorts before any non-empty one, so both end up
    /// at the front.
    /// </summary>
    internal class ComparerSwitchTimeEarliestFirst : IComparer<String>
    {

        /// <summary>
        /// Compares two switch time records based on their latest contained date time string.
        /// </summary>
        /// <param name="strFileX">First switch time recording file.</param>
        /// <param name="strFileY">Second switch time recording file.</param>
        /// <returns></returns>
        public int Compare(String strFileX, String strFileY)
        {
            Boolean
                boNullX = (strFileX == null),
                boNullY = (strFileY == null);

            //Handle null cases.
            if (boNullX && boNullY)
            {
                // Two nulls count as equal, so sorting stays consistent when the list holds
                // several null entries.
                return 0;
            }
            else if (boNullY)
            {
                return 1;
            }
            else if (boNullX)
            {
                return -1;
            }

            // Each call reads and parses the whole recording file. A sort compares every file
            // several times, so a large list reads each file many times.
            XmlNodeList xnlX = PresenceSimulator.PresenceSimulator.clGetRecordingFileEntries(strFileX);
            XmlNodeList xnlY = PresenceSimulator.PresenceSimulator.clGetRecordingFileEntries(strFileY);
            Boolean
                boEmptyX = (xnlX.Count == 0),
                boEmptyY = (xnlY.Count == 0);

            //Handle empty cases.
            if (boEmptyX && boEmptyY)
            {
                // Two recordings with no entries count as equal, whatever their file names.
                return 0;
            }
            else if (boEmptyY)
            {
                return 1;
            }
            else if (boEmptyX)
            {
                return -1;
            }

            // Only the last entry is read, on the assumption that entries are stored in time order
            // so the last one holds the latest switch time.
            DateTime
                stTimeX = PresenceSimulator.PresenceSimulator.stExtractTimeStamp(xnlX[xnlX.Count - 1]),
                stTimeY = PresenceSimulator.PresenceSimulator.stExtractTimeStamp(xnlY[xnlY.Count - 1]);

            //Normal operation.
            Int32
                sdwResult = stTimeX.CompareTo(stTimeY);
            // For example, a last entry of 08:00 against one of 09:30 gives a negative result, so
            // the 08:00 file comes first.
            return sdwResult;
        }
    }

    /// <summary>
    /// Latest first is done by swapping the arguments to the earliest-first comparer. Nulls and
    /// empty recordings therefore move to the end of the list instead of the front.
    /// </summary>
    internal class ComparerSwitchTimeLatestFirst : IComparer<String>
    {
        /// <summary>
        /// Compares two switch time records based on their latest contained date time string.
        /// </summary>
        /// <param name="strFileX">First switch time recording file.</param>
        /// <param name="strFileY">Second switch time recording file.</param>
        /// <returns></returns>
        public int Compare(String strFileX, String strFileY)
        {
            ComparerSwitchTimeEarliestFirst clComparer = new ComparerSwitchTimeEarliestFirst();
            return clComparer.Compare(strFileY, strFileX);
        }
    }

    /// <summary>
    /// Orders statistics by their stored latest switch time, earliest first, with null statistics
    /// sorted to the front. No file is read here, unlike the file comparers.
    /// </summary>
    internal class ComparerStatisticEarliestFirst : IComparer<Statistic>
    {
        /// <summary>
        /// Compares two switch time stastistics based on their latest contained date time string.
        /// </summary>
        /// <param name="clStatisticX">First switch time statistic.</param>
        /// <param name="clStatisticY">Second switch time statistic.</param>
        /// <returns></returns>
        public int Compare(Statistic clStatisticX, Statistic clStatisticY)
        {
            Boolean
                boNullX = (clStatisticX == null),
                boNullY = (clStatisticY == null);

            //Handle null cases.
            if (boNullX && boNullY)
            {
                return 0;
            }
            else if (boNullY)
            {
                return 1;
            }
            else if (boNullX)
            {
                return -1;
            }

            //Normal operation.
            return clStatisticX.stLatestSwitchTime.CompareTo(clStatisticY.stLatestSwitchTime);
        }
    }

    /// <summary>
    /// Swapping the arguments reverses the whole order, so null statistics end up last.
    /// </summary>
    internal class ComparerStatisticLatestFirst : IComparer<Statistic>
    {
        /// <summary>
        /// Compares two switch time stastistics based on their latest contained date time string.
        /// </summary>
        /// <param name="clStatisticX">First switch time statistic.</param>
        /// <param name="clStatisticY">Second switch time statistic.</param>
        /// <returns></returns>
        public int Compare(Statistic clStatisticX, Statistic clStatisticY)
        {
            ComparerStatisticEarliestFirst clComparer = new ComparerStatisticEarliestFirst();
            return clComparer.Compare(clStatisticY, clStatisticX);
        }
    }
}
