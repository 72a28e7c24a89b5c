/*
 * Describes a note on a job service report, built on BaseNoteEntity with the report as parent and
 * JobServiceReportNoteAttachmentEntity as its attachment type. It adds a reference, a sort
 * position and an edit flag, and supplies the title, subtitle and visibility values a sortable
 * list shows. When the base class reports a Note change, the display properties are announced
 * again.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace JalneTia
{
	[Metadata(typeof(JobServiceReportNoteEntity.JobServiceReportNoteEntityMetadata))]
	public class JobServiceReportNoteEntity : BaseNoteEntity<JobServiceReportEntity, JobServiceReportNoteAttachmentEntity>, ISortableListItem, IJobServiceReportItem
	{
		public class JobServiceReportNoteEntityMetadata
		{
			/// <summary>
			/// Validation rule for Note, declared with EitherValueRequired naming NoteAttachments
			/// and NoteValidationMessage.
			/// </summary>
			[EitherValueRequired("NoteAttachments", "NoteValidationMessage")]
			[Description(typeof(AppStrings), "Note")]
			public string Note { get; set; }
		}

		private string _referenceId;
		private int _sortOrder;
		private bool _editMode;

		[JsonProperty]
		[DataMember]
		public Guid ReportId
		{
			get
			{
				return base.ParentId;
			}
			set
			{
				// ReportId is an alias for the base ParentId; PropertyChanged for ReportId is
				// raised on every assignment, even an unchanged one.
				base.ParentId = value;
				base.RaisePropertyChanged("ReportId");
			}
		}

		[JsonProperty]
		[DataMember]
		public string ReferenceId
		{
			get
			{
				return this._referenceId;
			}
			set
			{
				if (this._referenceId == value)
				{
					return;
				}
				this.RaisePropertyChanging("ReferenceId");
				this._referenceId = value;
				base.RaisePropertyChanged("ReferenceId");
			}
		}

		[JsonProperty]
		[DataMember]
		public int SortOrder
		{
			get
			{
				return this._sortOrder;
			}
			set
			{
				if (this._sortOrder == value)
				{
					return;
				}
				this.RaisePropertyChanging("SortOrder");
				this._sortOrder = value;
				base.RaisePropertyChanged("SortOrder");
			}
		}

		protected override string AttachmentForeignKeyName
		{
			get
			{
				// Must match the attachment entity's property that points at a note, ReportNoteId.
				return "ReportNoteId";
			}
		}

		string ISortableListItem.Key
		{
			get
			{
				return base.Key?.ToString();
			}
		}

		public string Title
		{
			get
			{
				return base.Description;
			}
		}

		public string Subtitle
		{
			get
			{
				// Only a non-empty Note gives a subtitle: the attachment count followed by
				// AppStrings.Attachments, for example 2 attachments give "2 " plus that text.
				if (!string.IsNullOrEmpty(base.Note))
				{
					int attachmentCount = base.NoteAttachments.Count();
					return $"{attachmentCount} {AppStrings.Attachments}";
				}
				return null;
			}
		}

		public string Detail { get; }

		public bool TitleVisible
		{
			get
			{
				return !string.IsNullOrEmpty(this.Title);
			}
		}

		public bool SubtitleVisible
		{
			get
			{
				return !string.IsNullOrEmpty(this.Subtitle);
			}
		}

		public bool DetailVisible
		{
			get
			{
				return !string.IsNullOrEmpty(this.Detail);
			}
		}

		public bool EditMode
		{
			get
			{
				return this._editMode;
			}
			set
			{
				if (this._editMode == value)
				{
					return;
				}
				this._editMode = value;
				base.RaisePropertyChanged("EditMode");
			}
		}

		public bool CanDelete
		{
			get
			{
				// A note not yet saved (Added) can't be deleted; otherwise deletion follows the
				// parent report's CanUpdate.
				if (base.EntityState != EntityState.Added)
				{
					return base.Parent.CanUpdate;
				}
				return false;
			}
		}

		protected override void OnNoteChanged()
		{
			base.RaisePropertyChanged("Title");
			base.RaisePropertyChanged("Subtitle");
			base.RaisePropertyChanged("TitleVisible");
		}
	}
}
