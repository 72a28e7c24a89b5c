/*
 * Describes a file attached to a note on a job service report, kept in a DomainContext and keyed
 * by Id. Its two foreign keys, ReportId and ReportNoteId, connect it to the owning report and
 * note. The Report and ReportNote navigation properties resolve those keys through the context on
 * each read. Setters raise PropertyChanging before and PropertyChanged after each change, and the
 * foreign-key setters also notify the parent collections on both the old and the new parent. File
 * content travels as DataBase64String, which the Data setter fills and a commit clears.
 */
using AutoMapper;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace JalneTia
{
	public class JobServiceReportNoteAttachmentEntity : Entity, IAttachmentEntity, IReferencedAttachment
	{
		private Guid _id;
		private Guid _reportId;
		private Guid _reportNoteId;
		private string _referenceId;
		private string _fileName;
		private int? _fileSize;
		private byte[] _data;

		/// <summary>
		/// A plain property with no change notification, unlike the entity's persisted fields.
		/// </summary>
		public string TemporaryPath { get; set; }

		[JsonProperty]
		[DataMember]
		public bool PreviewAvailable { get; set; } = true;

		public DownloadableAttachmentType DownloadableAttachmentType
		{
			get
			{
				return DownloadableAttachmentType.JobServiceReportNote;
			}
		}

		public override object Key
		{
			get
			{
				return this.Id;
			}
		}

		[JsonProperty]
		[DataMember]
		public Guid Id
		{
			get
			{
				return this._id;
			}
			set
			{
				// Assigning the current value is a no-op, so it never throws even while attached.
				if (this._id == value)
				{
					return;
				}
				// The key can only change while the entity is detached, because the context looks
				// entities up by this value.
				if (this.DomainContext != null)
				{
					throw new Exception(Entity.KeyPropertyChangeError);
				}
				this.RaisePropertyChanging("Id");
				this._id = value;
				base.RaisePropertyChanged("Id");
			}
		}

		[JsonProperty]
		[DataMember]
		public Guid ReportId
		{
			get
			{
				return this._reportId;
			}
			set
			{
				if (this._reportId == value)
				{
					return;
				}
				// Both parents are resolved before the key changes, since afterwards the old
				// parent could no longer be found from _reportId.
				Entity oldParent = this.DomainContext?.FindEntityByKey(typeof(JobServiceReportEntity), this._reportId);
				Entity newParent = this.DomainContext?.FindEntityByKey(typeof(JobServiceReportEntity), value);
				this.RaisePropertyChanging("ReportId");
				this.RaisePropertyChanging("Report");
				// Each parent's JobServiceReportNoteAttachments collection is announced as
				// changing, so both the report losing this attachment and the report gaining it
				// refresh.
				oldParent?.RaisePropertyChanging("JobServiceReportNoteAttachments");
				newParent?.RaisePropertyChanging("JobServiceReportNoteAttachments");
				this._reportId = value;
				base.RaisePropertyChanged("ReportId");
				base.RaisePropertyChanged("Report");
				oldParent?.RaisePropertyChanged("JobServiceReportNoteAttachments");
				newParent?.RaisePropertyChanged("JobServiceReportNoteAttachments");
			}
		}

		[JsonProperty]
		[DataMember]
		public Guid ReportNoteId
		{
			get
			{
				return this._reportNoteId;
			}
			set
			{
				if (this._reportNoteId == value)
				{
					return;
				}
				// Same pattern as ReportId, but the parents are notes and the collection announced
				// is NoteAttachments.
				Entity oldParent = this.DomainContext?.FindEntityByKey(typeof(JobServiceReportNoteEntity), this._reportNoteId);
				Entity newParent = this.DomainContext?.FindEntityByKey(typeof(JobServiceReportNoteEntity), value);
				this.RaisePropertyChanging("ReportNoteId");
				this.RaisePropertyChanging("ReportNote");
				oldParent?.RaisePropertyChanging("NoteAttachments");
				newParent?.RaisePropertyChanging("NoteAttachments");
				this._reportNoteId = value;
				base.RaisePropertyChanged("ReportNoteId");
				base.RaisePropertyChanged("ReportNote");
				oldParent?.RaisePropertyChanged("NoteAttachments");
				newParent?.RaisePropertyChanged("NoteAttachments");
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
		public string FileName
		{
			get
			{
				return this._fileName;
			}
			set
			{
				if (this._fileName == value)
				{
					return;
				}
				this.RaisePropertyChanging("FileName");
				this._fileName = value;
				base.RaisePropertyChanged("FileName");
			}
		}

		[JsonProperty]
		[DataMember]
		public int? FileSize
		{
			get
			{
				return this._fileSize;
			}
			set
			{
				int? nullable = this._fileSize;
				int? nullable2 = value;
				// Null and a value count as different even when the value is zero: old null and
				// new 0 give GetValueOrDefault 0 == 0 but HasValue false != true, so the change is
				// raised.
				if (nullable.GetValueOrDefault() == nullable2.GetValueOrDefault() & nullable.HasValue == nullable2.HasValue)
				{
					return;
				}
				this.RaisePropertyChanging("FileSize");
				this._fileSize = value;
				base.RaisePropertyChanged("FileSize");
			}
		}

		public Type AttachmentType { get; set; }

		public byte[] Data
		{
			get
			{
				return this._data;
			}
			set
			{
				// No equality check here: every assignment rebuilds the Base64 string and raises
				// PropertyChanged, and null bytes give a null string.
				this._data = value;
				DataBase64String = ((value == null) ? null : Convert.ToBase64String(value));
				base.RaisePropertyChanged("Data");
			}
		}

		[JsonProperty]
		[DataMember]
		public string DataBase64String { get; set; }

		public string CreatedBy { get; set; }

		public DateTime CreatedOn { get; set; }

		public bool IsReferencedAttachment
		{
			get
			{
				// An attachment counts as referenced whenever ReferenceId is non-empty.
				return !string.IsNullOrEmpty(this.ReferenceId);
			}
		}

		public JobServiceReportEntity Report
		{
			get
			{
				// Returns null when detached or when ReportId is Guid.Empty, the value Report =
				// null stores.
				if (this.DomainContext != null && this.ReportId != default(Guid))
				{
					return this.DomainContext.FindEntityByEntityKey<JobServiceReportEntity>(new EntityKey(typeof(JobServiceReportEntity), this.ReportId));
				}
				return null;
			}
			set
			{
				if (this.Report == value)
				{
					return;
				}
				if (value != null)
				{
					// The new parent must be attached to the same context as this entity,
					// otherwise an exception is thrown and ReportId stays unchanged.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					}
					// The link is stored only as the key, so the parent's Key must be a Guid.
					this.ReportId = (Guid)value.Key;
				}
				else
				{
					this.ReportId = default(Guid);
				}
				base.RaisePropertyChanged("Report");
			}
		}

		public JobServiceReportNoteEntity ReportNote
		{
			get
			{
				if (this.DomainContext != null && this.ReportNoteId != default(Guid))
				{
					return this.DomainContext.FindEntityByEntityKey<JobServiceReportNoteEntity>(new EntityKey(typeof(JobServiceReportNoteEntity), this.ReportNoteId));
				}
				return null;
			}
			set
			{
				if (this.ReportNote == value)
				{
					return;
				}
				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					}
					this.ReportNoteId = (Guid)value.Key;
				}
				else
				{
					this.ReportNoteId = default(Guid);
				}
				base.RaisePropertyChanged("ReportNote");
			}
		}

		protected override void OnCommitted(DomainContext context)
		{
			// After a commit the Base64 copy is dropped, while Data still holds the bytes.
			this.DataBase64String = null;
		}
	}
}
