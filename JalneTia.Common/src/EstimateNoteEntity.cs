using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
	/// <summary>
	/// Manages the estimate note entity.
	/// </summary>     
	[Metadata(typeof(EstimateNoteEntity.EstimateNoteEntityMetadata))]
	public class EstimateNoteEntity : BaseNoteEntity<EstimateEntity, EstimateNoteAttachmentEntity>
	{
		#region Estimate Id

		[DataMember]
		[JsonProperty]
		public Guid EstimateId
		{
			// Stored in the base class ParentId, so EstimateId and ParentId always hold the same
			// value.
			get { return ParentId; }
			set { ParentId = value; }
		}

		#endregion

		/// <summary>
		/// Define the meta data types
		/// </summary>
		public class EstimateNoteEntityMetadata
		{
			/// <summary>
			/// A note may be left empty only when it has attachments. An error is shown when
			/// neither text nor attachments are present.
			/// </summary>
			[EitherValueRequired("NoteAttachments", "NoteValidationMessage")]
			[Description(typeof(AppStrings), "Note")]
			public string Note { get; set; }
		}
	}
}
