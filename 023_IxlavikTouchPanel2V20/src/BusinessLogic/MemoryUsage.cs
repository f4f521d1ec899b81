/*
 * Snapshot of used and maximum amounts for each image resource, filled by
 * CreateImageContext.GetMemoryUsage, with one method that reduces it to a single fill percentage.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    public struct MemoryUsage
    {
        public uint UsedExternalGroupAddresses;
        public uint MaxExternalGroupAddresses;
        public uint UsedExternalAssociations;
        public uint MaxExternalAssociations;
        public uint UsedExternalCommunicationObjects;
        public uint MaxExternalCommunicationObjects;
        public uint UsedExternalCommunicationObjectMemory;
        public uint MaxExternalCommunicationObjectMemory;
        public uint UsedInternalGroupAddresses;
        public uint MaxInternalGroupAddresses;
        public uint UsedInternalAssociations;
        public uint MaxInternalAssociations;
        public uint UsedInternalCommunicationObjects;
        public uint MaxInternalCommunicationObjects;
        public uint UsedParameterSpace;
        public uint MaxParameterSpace;
        public uint UsedDataSpace;
        public uint MaxDataSpace;
        public uint UsedSlideshowSpace;
        public uint MaxSlideshowSpace;

        /// <summary>
        /// Returns the highest used/max percentage of all resources, not an average, so the fullest
        /// one decides. Resources with a maximum of 0 are skipped, which avoids dividing by zero,
        /// and if all are skipped the result is 0. Values above 100 occur when usage exceeds the
        /// limit. Example: 51 of 255 associations is 20 percent and 23552 of 47104 parameter bytes
        /// is 50 percent, so the result is 50.
        /// </summary>
        public double GetSummaryPercent(bool boHardQuotaOnly)
        {
            double dResult = 0.0;
            double dPartial;

            if (MaxExternalGroupAddresses != 0)
            {
                // The 100.0 factor makes the division floating-point; with integer division, 127
                // of 254 would give 0 instead of 50.
                dPartial = 100.0 * UsedExternalGroupAddresses / MaxExternalGroupAddresses;
                if (dPartial > dResult)
                    dResult = dPartial;
            }

            if (MaxExternalAssociations != 0)
            {
                dPartial = 100.0 * UsedExternalAssociations / MaxExternalAssociations;
                if (dPartial > dResult)
                    dResult = dPartial;
            }

            if (MaxExternalCommunicationObjects != 0)
            {
                dPartial = 100.0 * UsedExternalCommunicationObjects / MaxExternalCommunicationObjects;
                if (dPartial > dResult)
                    dResult = dPartial;
            }

            if (MaxExternalCommunicationObjectMemory != 0)
            {
                dPartial = 100.0 * UsedExternalCommunicationObjectMemory / MaxExternalCommunicationObjectMemory;
                if (dPartial > dResult)
                    dResult = dPartial;
            }

            if (MaxInternalGroupAddresses != 0)
            {
                dPartial = 100.0 * UsedInternalGroupAddresses / MaxInternalGroupAddresses;
                if (dPartial > dResult)
                    dResult = dPartial;
            }

            if (MaxInternalAssociations != 0)
            {
                dPartial = 100.0 * UsedInternalAssociations / MaxInternalAssociations;
                if (dPartial > dResult)
                    dResult = dPartial;
            }

            if (MaxInternalCommunicationObjects != 0)
            {
                dPartial = 100.0 * UsedInternalCommunicationObjects / MaxInternalCommunicationObjects;
                if (dPartial > dResult)
                    dResult = dPartial;
            }

            if (MaxParameterSpace != 0)
            {
                dPartial = 100.0 * UsedParameterSpace / MaxParameterSpace;
                if (dPartial > dResult)
                    dResult = dPartial;
            }

            // boHardQuotaOnly leaves data and slideshow space out of the maximum.
            if (!boHardQuotaOnly)
            {
                if (MaxDataSpace != 0)
                {
                    dPartial = 100.0 * UsedDataSpace / MaxDataSpace;
                    if (dPartial > dResult)
                        dResult = dPartial;
                }

                if (MaxSlideshowSpace != 0)
                {
                    dPartial = 100.0 * UsedSlideshowSpace / MaxSlideshowSpace;
                    if (dPartial > dResult)
                        dResult = dPartial;
                }
            }

            return dResult;
        }
    }
}
