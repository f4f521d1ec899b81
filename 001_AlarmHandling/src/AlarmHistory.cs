/*
 * Keeps alarm history as a public list that starts empty, with each entry pairing a timestamp
 * string and a data string.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace AlarmHandling
{
    public class AlarmHistory
    {
        public List<HistoryEntry> clHistoryEntries;

        #region Public Methods

        public AlarmHistory()
        {
            this.clHistoryEntries = new List<HistoryEntry>();
        }

        #endregion

        #region Public Classes

        public class HistoryEntry
        {
            public string strTimeStamp;
            public string strData;

            #region Public Methods

            public HistoryEntry()
            {
                // Both fields start as empty strings, not null, so an unfilled entry can still be
                // read.
                this.strTimeStamp = "";
                this.strData = "";
            }

            #endregion
        }

        #endregion
    }
}
