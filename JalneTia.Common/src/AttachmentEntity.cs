/*
 * Holds one attachment's identity, raw bytes, type and entity state, plus how it should be
 * downloaded.
 */
namespace JalneTia
{
    public class AttachmentEntity
    {
        public string Name { get; set; }

        public string Id { get; set; }

        public EntityState EntityState { get; set; }

        public byte[] Data { get; set; }
        
        public string Type { get; set; }
        
        public DownloadableAttachmentType DownloadableAttachmentType { get; set; }

        /// <summary>
        /// Full unless the caller chooses another size.
        /// </summary>
        public DownloadSize DownloadSize { get; set; } = DownloadSize.Full;
    }
}
