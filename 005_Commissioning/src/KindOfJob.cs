/*
 * Declares two byte-backed enums: ContentFilter chooses between all content and only
 * update-relevant content, and KindOfJob names which transfer or query a job performs.
 */
#region Using directives


using FileHandling;

using UserExceptions;

using Commissioning.Exceptions;

#endregion


namespace Commissioning
{
    internal enum ContentFilter : byte
    {
        All,
        FilterUpdateRelevantOnly,
    };

    internal enum KindOfJob : byte // Arbeitsweise von Ein-/Auslesen
    {
        CommissioningDataDownload,
        CommissioningDataUpload,
        ZippedDownload,
        ZippedUpload,
        DiaShowDownload,
        DiaShowUpload,
        SystemInformation,
    }
}
