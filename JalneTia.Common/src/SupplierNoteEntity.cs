/*
 * Defines the note entity that belongs to a supplier. SupplierId is an alias for the base note
 * class's ParentId, and the paired change set inherits everything from the base note change-set
 * class. The nested metadata class attaches validation and a display description to Note.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia {
    [Metadata(typeof(SupplierNoteEntity.SupplierNoteEntityMetadata))]
    public  class SupplierNoteEntity : BaseNoteEntity<SupplierEntity, SupplierNoteAttachmentEntity> {
        [DataMember]
        [JsonProperty]
        public Guid SupplierId {
            get {
                return base.ParentId;
            }
            set {
                base.ParentId = value;
            }
        }

        public class SupplierNoteEntityMetadata {
            [EitherValueRequired(nameof(NoteAttachments), nameof(AppStrings.NoteValidationMessage))]
            [Description(typeof(AppStrings), nameof(AppStrings.Note))]
            public string Note { get; set; }
        }
    }
    public  class SupplierNoteEntityChangeSet : BaseNoteEntityChangeSet<SupplierNoteEntity> { }
}
