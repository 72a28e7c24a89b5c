/*
 * A customer-specific note entity that exposes the base class's ParentId under the serialized name
 * CustomerId. Its metadata pairs Note with NoteAttachments through EitherValueRequired.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace JalneTia;

[Metadata(typeof(CustomerNoteEntity.CustomerNoteEntityMetadata))]
public class CustomerNoteEntity : BaseNoteEntity<CustomerEntity, CustomerNoteAttachmentEntity>
{
    #region Properties

    [JsonProperty()]
    [DataMember()]
    public Guid CustomerId
    {
        // Holds no state of its own; reads and writes go straight to ParentId.
        get => ParentId;
        set => ParentId = value;
    }

    #endregion

    #region Types

    public class CustomerNoteEntityMetadata
    {
        [EitherValueRequired(nameof(NoteAttachments), nameof(AppStrings.NoteValidationMessage))]
        [Description(typeof(AppStrings), nameof(AppStrings.Note))]
        public string Note { get; set; }
    }

    #endregion
}
