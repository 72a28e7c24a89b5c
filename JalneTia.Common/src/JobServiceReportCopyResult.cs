using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// Represents an instance of a Service Report that is just copied and an IEnumerable of Attachment Identifiers that specify which Job Service Report Attachments need to be copied remotely.
    /// This is so that when a copy is saved, the Attachment Copy Service Op is also invoked with the source Attachment Ids and the target Ids.
    /// </summary>
    public class JobServiceReportCopyResult
    {
        /// <summary>
        /// The newly copied report, not yet saved.
        /// </summary>
        public JobServiceReportEntity Report { get; set; }

        /// <summary>
        /// Each pair is passed to the remote attachment copy when the copied report is saved.
        /// </summary>
        public IEnumerable<JobServiceReportCopyAttachmentIdentifier> AttachmentsToCopy { get; set; }
    }
}
