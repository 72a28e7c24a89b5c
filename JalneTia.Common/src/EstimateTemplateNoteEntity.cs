/*
 * Defines a note on an estimate template by specialising the shared note base with the template as
 * parent and template note attachments as its attachment type. EstimateTemplateId is a serialized
 * alias for the inherited ParentId. The metadata requires either note text or attachments.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    [Metadata(typeof(EstimateTemplateNoteEntity.EstimateTemplateNoteEntityMetadata))]
    public class EstimateTemplateNoteEntity : BaseNoteEntity<EstimateTemplateEntity, EstimateTemplateNoteAttachmentEntity>
    {
        #region Properties
        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Guid EstimateTemplateId
        {
            // Reads and writes go straight to ParentId, so any behaviour on change comes from the
            // base class.
            get { return ParentId; }
            set { ParentId = value; }
        }

        #endregion

        public class EstimateTemplateNoteEntityMetadata
        {
            #region Properties
            /// <summary>
            /// The note text may be empty only when NoteAttachments supplies content instead.
            /// </summary>
            [Description(typeof(AppStrings), "Note"), EitherValueRequired("NoteAttachments", "NoteValidationMessage")]
            public string Note { get; set; }
            #endregion
        }
    }
}
