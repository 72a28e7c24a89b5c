using System;
using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// Describes one attachment to load or send: its type, name, optional local bytes and size.
    /// </summary>
    public class AttachmentParams
    {
        public AttachmentType AttachmentType { get; set; }
        public string FileName { get; set; }
        public byte[] LocalFileData { get; set; }
        public bool LocalFileDataIsZipped { get; set; }
        public Guid AttachmentId { get; set; }
        private string _displayName;
        public int? FileSize { get; set; } // in Bytes

        public string DisplayName { 
            // Falls back to FileName while no display name is set.
            get => _displayName ?? FileName;
            set => _displayName = value;
        }

        public bool IsLoaded { get; set; }

        // Some resources like files may require additional loading information in
        // addition to serialized form/task metadata, such as progress notes and 
        // pictures associated with a form or task. IsLoaded tracks whether loading 
        // this additional information has been completed.
        public bool RequireLoadInfo()
        {
            // Only job service reports and forms-and-certs need extra loading, and only until
            // IsLoaded is set.
            return new[] { AttachmentType.JobServiceReport, AttachmentType.FormsAndCerts }.Contains(AttachmentType) && !IsLoaded;
        }
    }
}
