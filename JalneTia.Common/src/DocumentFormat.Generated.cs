using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// ChangeSet Entity for DocumentFormatEntity - a business Entity with change tracking
    /// </summary>
    public class DocumentFormatEntityChangeSet : IEntityChangeSet
     {
        /// <summary>
        /// Current Entity with all properties
        /// </summary>
        public DocumentFormatEntity CurrentEntity { get; set; }
        /// <summary>
        /// Original Entity with all properties
        /// </summary>
        public DocumentFormatEntity OriginalEntity { get; set; }

        /// <summary>
        /// Current Entity with all properties
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity 
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                // The cast throws if a record of any other entity type is passed through the
                // interface.
                this.CurrentEntity = (DocumentFormatEntity)value;
            }
        }

        /// <summary>
        /// Original Entity with all properties
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity 
        {
            get
            {
                return this.OriginalEntity;
            }
            set
            {
                // Same rule as the current copy: only a DocumentFormatEntity is accepted.
                this.OriginalEntity = (DocumentFormatEntity)value;
            }
        }
    }
}
