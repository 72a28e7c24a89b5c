/*
 * Defines the note entity that belongs to a supplier invoice. SupplierInvoiceId is an alias for
 * the base note class's ParentId, so reading or writing either one affects the same stored value.
 * The nested metadata class holds the validation and display attributes for Note.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia {
    [Metadata(typeof(SupplierInvoiceNoteEntity.SupplierInvoiceNoteEntityMetadata))]
    public class SupplierInvoiceNoteEntity : BaseNoteEntity<SupplierInvoiceEntity, SupplierInvoiceNoteAttachmentEntity> {
        [DataMember]
        [JsonProperty]
        public Guid SupplierInvoiceId {
            get {
                return base.ParentId;
            }
            set {
                base.ParentId = value;
            }
        }

        public class SupplierInvoiceNoteEntityMetadata {
            /// <summary>
            /// The validation rule lives on this metadata type, which the class-level Metadata
            /// attribute points to, and not on the entity itself. NoteAttachments is passed to the
            /// rule by name only.
            /// </summary>
            [EitherValueRequired(nameof(NoteAttachments), nameof(AppStrings.NoteValidationMessage))]
            [Description(typeof(AppStrings), nameof(AppStrings.Note))]
            public string Note { get; set; }
        }
    }
    public  class SupplierInvoiceNoteEntityChangeSet : BaseNoteEntityChangeSet<SupplierInvoiceNoteEntity> { }
}
