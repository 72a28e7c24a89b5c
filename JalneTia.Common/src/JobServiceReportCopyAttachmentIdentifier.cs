/*
 * Pairs a source identifier with a target identifier for one attachment.
 */
namespace JalneTia
{
    public class JobServiceReportCopyAttachmentIdentifier
    {
        public string SourceId { get; set; }

        public string TargetId { get; set; }
    }
}
