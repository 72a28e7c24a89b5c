/*
 * Holds one job service report as a change-notifying entity attached to a domain context. It keeps
 * stored fields marked for JSON and data-contract serialization, foreign keys to a job, a document
 * format and a staff member, and live lookups of child costs, tasks, timesheets, notes and note
 * attachments. Most setters skip equal values, raise PropertyChanging before the write and
 * PropertyChanged after it, and some then run a hook that announces computed properties. Status
 * drives the Can flags. Changing the document format copies that format's footer and section and
 * column visibility flags onto the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using guid = System.Guid;

namespace JalneTia
{
	/// <summary>
	/// Most relationship members read DomainContext, so they give useful results only once the
	/// entity is attached to one; navigation properties and child lists are never stored, only
	/// resolved by key on each read.
	/// </summary>
	public class JobServiceReportEntity : Entity
	{
		/// <summary>
		/// Raised with no arguments at the end of OnDocumentFormatChanged, after Terms and every
		/// Show flag have been copied, so handlers see the finished state; it is not raised when
		/// the new format id does not resolve to a format.
		/// </summary>
		public event Action DocumentFormatChanged;

		/// <summary>
		/// True when Terms is neither null nor empty; for example Terms = "" gives false, and
		/// OnTermsChanged re-announces it whenever Terms changes.
		/// </summary>
		public bool HasFooter
		{
			get { return !string.IsNullOrEmpty(Terms); }
		}

		/// <summary>
		/// For the statuses named in this class: Draft allows update, approve and email;
		/// AwaitingAcceptance allows response, revise, sign, cancel, email and reset; Declined
		/// allows revise, cancel and reset; Accepted allows cancel, email and reset; Cancelled
		/// allows only reset to draft. OnStatusChanged re-announces all of these flags when Status
		/// changes.
		/// </summary>
		public override bool CanUpdate
		{
			get { return Status == JobServiceReportStatus.Draft; }
		}

		public bool CanApprove
		{
			get { return Status == JobServiceReportStatus.Draft; }
		}

		public bool CanResponse
		{
			get { return Status == JobServiceReportStatus.AwaitingAcceptance; }
		}

		public bool CanRevise
		{
			get { return Status == JobServiceReportStatus.AwaitingAcceptance || Status == JobServiceReportStatus.Declined; }
		}

		/// <summary>
		/// Any EntityState other than Added allows a copy, so an entity that is still in the Added
		/// state cannot be copied.
		/// </summary>
		public bool CanCopy
		{
			get { return EntityState != JalneTia.EntityState.Added; }
		}

		/// <summary>
		/// Draft and Cancelled are the only two statuses excluded, so Accepted, AwaitingAcceptance
		/// and Declined reports can all be cancelled.
		/// </summary>
		public bool CanCancel
		{
			get
			{
				return
					Status != JobServiceReportStatus.Draft
					&& Status != JobServiceReportStatus.Cancelled;
			}
		}

		/// <summary>
		/// A Draft report can be emailed; only Declined and Cancelled block it.
		/// </summary>
		public bool CanEmail
		{
			get
			{
				return
					Status != JobServiceReportStatus.Declined
					&& Status != JobServiceReportStatus.Cancelled;
			}
		}

		public bool CanResetToDraft
		{
			get { return Status != JobServiceReportStatus.Draft; }
		}

		public bool CanSign
		{
			get { return (Status == JobServiceReportStatus.AwaitingAcceptance); }
		}

		/// <summary>
		/// Needs both an outcome status and a non-empty ActionedBy; an Accepted report with
		/// ActionedBy null gives false here even though ActionText returns a label for it.
		/// </summary>
		public bool IsActionedByCustomer
		{
			get
			{
				return
					(Status == JobServiceReportStatus.Accepted || Status == JobServiceReportStatus.Declined)
					&& !string.IsNullOrEmpty(ActionedBy);
			}
		}

		/// <summary>
		/// Picks the label resource for the customer outcome; any status other than Accepted or
		/// Declined yields null, so callers must handle null.
		/// </summary>
		public string ActionText
		{
			get
			{
				if (Status == JobServiceReportStatus.Accepted)
				{
					return AppStrings.JobServiceReportAcceptedBy;
				}
				else if (Status == JobServiceReportStatus.Declined)
				{
					return AppStrings.JobServiceReportDeclinedBy;
				}

				return null;
			}
		}

		/// <summary>
		/// Byte form of the signature, kept in step with SignatureBase64String. Setting it stores
		/// the bytes and assigns their Base64 text, whose setter decodes that text back into this
		/// property. The string setter's equality check ends the loop: bytes {1,2,3} encode to
		/// "AQID", which decodes to a new {1,2,3} array, which re-encodes to the stored "AQID".
		/// When the text changes, the field therefore ends up holding that decoded copy rather than
		/// the array passed in, and SignatureData is announced twice. This setter has no equality
		/// check and raises no PropertyChanging.
		/// </summary>
		public byte[] SignatureData
		{
			get { return _signatureData; }
			set
			{
				_signatureData = value;
				SignatureBase64String = value == null ? null : Convert.ToBase64String(value);
				RaisePropertyChanged("SignatureData");
			}
		}

		/// <summary>
		/// Footer returns the report's Terms. The document format's footer is copied into Terms
		/// when the format changes, so Terms edited by hand are kept when Footer is read.
		/// </summary>
		public string Footer
		{
			get
			{
				return Terms;
			}
		}

		private guid _id;

		private guid _jobId;

		private guid _documentFormatId;

		private guid _createdByStaffMemberId;

		private string _reportNumber;

		/// <summary>
		/// New reports start as Draft, which makes CanUpdate and CanApprove true until Status is
		/// changed.
		/// </summary>
		private JobServiceReportStatus _status = JobServiceReportStatus.Draft;

		private DateTime _reportDate;

		private DateTime _createdOn;

		private string _description;

		private string _terms;

		private int _descriptionsSectionPosition;

		private int _tasksSectionPosition;

		private int _timesheetsSectionPosition;

		private int _costsSectionPosition;

		private int _notesSectionPosition;

		private int _termsSectionPosition;

		private bool _showDescriptionSection;

		private bool _showTasksSection;

		private bool _showTimesheetsSection;

		private bool _showCostsSection;

		private bool _showNotesSection;

		private bool _showTermsSection;

		private bool _showTaskName;

		private bool _showTaskDescription;

		private bool _showTaskStaffMember;

		private bool _showTimesheetStaffMember;

		private bool _showTimesheetNote;

		private bool _showCostDescription;

		private bool _showCostQuantity;

		private bool _showNoteDescription;

		private bool _showNoteThumbnail;

		/// <summary>
		/// Nullable, so null stays distinct from zero; the setter's equality check treats null
		/// against null as unchanged and null against 0 as a change.
		/// </summary>
		private int? _numberSequence;

		private int? _lastEmailStatus;

		private bool _isSentToCustomer;

		private bool _published;

		private string _actionedBy;

		private DateTime _actionedOn;

		/// <summary>
		/// Stored on its own; nothing in this class derives it from SignatureData or
		/// SignatureBase64String.
		/// </summary>
		private bool _hasSignature;

		public string _signatureBase64String;

		/// <summary>
		/// Decoded bytes behind SignatureData; written only through that setter, which also
		/// rewrites the Base64 text.
		/// </summary>
		private byte[] _signatureData;

		/// <summary>
		/// Returns Id boxed as object; the child lists cast it back with (guid)Key to compare it
		/// with each child's ReportId.
		/// </summary>
		public override object Key
		{
			get { return Id; }
		}

		[JsonProperty]
		[DataMember]
		public guid Id
		{
			get { return _id; }
			// The equal-value check comes before the DomainContext check, so reassigning the same
			// Id while attached is allowed. Any different value while attached throws, because
			// lookups such as FindEntityByKey locate the entity by this key.
			set
			{
				if (_id == value)
				{
					return;
				}

				if (DomainContext != null)
				{
					throw new Exception(KeyPropertyChangeError);
				}

				RaisePropertyChanging("Id");

				_id = value;

				RaisePropertyChanged("Id");
			}
		}

		[JsonProperty]
		[DataMember]
		public guid JobId
		{
			get { return _jobId; }
			// Both related jobs are looked up before _jobId changes, because the old job can only
			// be found by the old key. Notices bracket the write: this entity's JobId and Job,
			// plus the JobServiceReports property of the old and the new job, get Changing before
			// and Changed after, so listeners on either job can refresh their lists. Without a
			// DomainContext only this entity's own notices fire.
			set
			{
				if (_jobId == value)
				{
					return;
				}

				Entity oldEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(JobEntity), _jobId);
				Entity newEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(JobEntity), value);

				string navigationProperty = "JobServiceReports";

				RaisePropertyChanging("JobId");
				RaisePropertyChanging("Job");

				if (oldEntity != null)
				{
					oldEntity.RaisePropertyChanging(navigationProperty);
				}

				if (newEntity != null)
				{
					newEntity.RaisePropertyChanging(navigationProperty);
				}

				_jobId = value;

				RaisePropertyChanged("JobId");
				RaisePropertyChanged("Job");

				if (oldEntity != null)
				{
					oldEntity.RaisePropertyChanged(navigationProperty);
				}

				if (newEntity != null)
				{
					newEntity.RaisePropertyChanged(navigationProperty);
				}
			}
		}

		[JsonProperty]
		[DataMember]
		public guid DocumentFormatId
		{
			get { return _documentFormatId; }
			// Follows the same bracketing as JobId, using the formats' JobServiceReports property.
			// OnDocumentFormatChanged then runs last, so the copied settings are applied after the
			// id change has been announced. Assigning the id the report already holds returns
			// early, so the format's settings are not copied again.
			set
			{
				if (_documentFormatId == value)
				{
					return;
				}

				Entity oldEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), _documentFormatId);
				Entity newEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), value);

				RaisePropertyChanging("DocumentFormatId");
				RaisePropertyChanging("DocumentFormat");

				if (oldEntity != null)
				{
					oldEntity.RaisePropertyChanging("JobServiceReports");
				}

				if (newEntity != null)
				{
					newEntity.RaisePropertyChanging("JobServiceReports");
				}

				_documentFormatId = value;

				RaisePropertyChanged("DocumentFormatId");
				RaisePropertyChanged("DocumentFormat");

				if (oldEntity != null)
				{
					oldEntity.RaisePropertyChanged("JobServiceReports");
				}

				if (newEntity != null)
				{
					newEntity.RaisePropertyChanged("JobServiceReports");
				}

				OnDocumentFormatChanged();
			}
		}

		[JsonProperty]
		[DataMember]
		public guid CreatedByStaffMemberId
		{
			get { return _createdByStaffMemberId; }
			// Follows the JobId pattern for StaffMember; on the old and the new staff member it
			// raises notices for their ScheduleItems property.
			set
			{
				if (_createdByStaffMemberId == value)
				{
					return;
				}

				Entity oldEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(StaffMemberEntity), _createdByStaffMemberId);
				Entity newEntity = DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(StaffMemberEntity), value);

				RaisePropertyChanging("CreatedByStaffMemberId");
				RaisePropertyChanging("StaffMember");

				if (oldEntity != null)
				{
					oldEntity.RaisePropertyChanging("ScheduleItems");
				}

				if (newEntity != null)
				{
					newEntity.RaisePropertyChanging("ScheduleItems");
				}

				_createdByStaffMemberId = value;

				RaisePropertyChanged("CreatedByStaffMemberId");
				RaisePropertyChanged("StaffMember");

				if (oldEntity != null)
				{
					oldEntity.RaisePropertyChanged("ScheduleItems");
				}

				if (newEntity != null)
				{
					newEntity.RaisePropertyChanged("ScheduleItems");
				}
			}
		}

		[JsonProperty]
		[DataMember]
		public string ReportNumber
		{
			get { return _reportNumber; }
			set
			{
				if (_reportNumber == value)
				{
					return;
				}

				RaisePropertyChanging("ReportNumber");

				_reportNumber = value;

				RaisePropertyChanged("ReportNumber");
			}
		}

		[JsonProperty]
		[DataMember]
		public JobServiceReportStatus Status
		{
			get { return _status; }
			// A set to the current status returns early and announces nothing; otherwise
			// OnStatusChanged runs after the Status notice, so listeners see the new value when
			// the derived flags are announced.
			set
			{
				if (_status == value)
				{
					return;
				}

				RaisePropertyChanging("Status");

				_status = value;

				RaisePropertyChanged("Status");

				OnStatusChanged();
			}
		}

		[JsonProperty]
		[DataMember]
		public DateTime ReportDate
		{
			get { return _reportDate; }
			set
			{
				if (_reportDate == value)
				{
					return;
				}

				RaisePropertyChanging("ReportDate");

				_reportDate = value;

				RaisePropertyChanged("ReportDate");
			}
		}

		[JsonProperty]
		[DataMember]
		public DateTime CreatedOn
		{
			get { return _createdOn; }
			set
			{
				if (_createdOn == value)
				{
					return;
				}

				RaisePropertyChanging("CreatedOn");

				_createdOn = value;

				RaisePropertyChanged("CreatedOn");
			}
		}

		[JsonProperty]
		[DataMember]
		public string Description
		{
			get { return _description; }
			set
			{
				if (_description == value)
				{
					return;
				}

				RaisePropertyChanging("Description");

				_description = value;

				RaisePropertyChanged("Description");
			}
		}

		[JsonProperty]
		[DataMember]
		public string Terms
		{
			get { return _terms; }
			// OnDocumentFormatChanged also writes this property, so a new format replaces any
			// hand-edited Terms with the format's footer; OnTermsChanged then re-announces Footer
			// and HasFooter.
			set
			{
				if (_terms == value)
				{
					return;
				}

				RaisePropertyChanging("Terms");

				_terms = value;

				RaisePropertyChanged("Terms");

				OnTermsChanged();
			}
		}

		/// <summary>
		/// The six section positions are plain stored values: this class does not validate or
		/// reorder them, and a document format change leaves them as they are.
		/// </summary>
		[JsonProperty]
		[DataMember]
		public int DescriptionsSectionPosition
		{
			get { return _descriptionsSectionPosition; }
			set
			{
				if (_descriptionsSectionPosition == value)
				{
					return;
				}

				RaisePropertyChanging("DescriptionsSectionPosition");

				_descriptionsSectionPosition = value;

				RaisePropertyChanged("DescriptionsSectionPosition");
			}
		}

		[JsonProperty]
		[DataMember]
		public int TasksSectionPosition
		{
			get { return _tasksSectionPosition; }
			set
			{
				if (_tasksSectionPosition == value)
				{
					return;
				}

				RaisePropertyChanging("TasksSectionPosition");

				_tasksSectionPosition = value;

				RaisePropertyChanged("TasksSectionPosition");
			}
		}

		[JsonProperty]
		[DataMember]
		public int TimesheetsSectionPosition
		{
			get { return _timesheetsSectionPosition; }
			set
			{
				if (_timesheetsSectionPosition == value)
				{
					return;
				}

				RaisePropertyChanging("TimesheetsSectionPosition");

				_timesheetsSectionPosition = value;

				RaisePropertyChanged("TimesheetsSectionPosition");
			}
		}

		[JsonProperty]
		[DataMember]
		public int CostsSectionPosition
		{
			get { return _costsSectionPosition; }
			set
			{
				if (_costsSectionPosition == value)
				{
					return;
				}

				RaisePropertyChanging("CostsSectionPosition");

				_costsSectionPosition = value;

				RaisePropertyChanged("CostsSectionPosition");
			}
		}

		[JsonProperty]
		[DataMember]
		public int NotesSectionPosition
		{
			get { return _notesSectionPosition; }
			set
			{
				if (_notesSectionPosition == value)
				{
					return;
				}

				RaisePropertyChanging("NotesSectionPosition");

				_notesSectionPosition = value;

				RaisePropertyChanged("NotesSectionPosition");
			}
		}

		[JsonProperty]
		[DataMember]
		public int TermsSectionPosition
		{
			get { return _termsSectionPosition; }
			set
			{
				if (_termsSectionPosition == value)
				{
					return;
				}

				RaisePropertyChanging("TermsSectionPosition");

				_termsSectionPosition = value;

				RaisePropertyChanged("TermsSectionPosition");
			}
		}

		/// <summary>
		/// The Show flags are plain stored values that OnDocumentFormatChanged overwrites from the
		/// new format. Edits made before a format change are lost, and edits made after it stay
		/// until the next change.
		/// </summary>
		[JsonProperty]
		[DataMember]
		public bool ShowDescriptionSection
		{
			get { return _showDescriptionSection; }
			set
			{
				if (_showDescriptionSection == value)
				{
					return;
				}

				RaisePropertyChanging("ShowDescriptionSection");

				_showDescriptionSection = value;

				RaisePropertyChanged("ShowDescriptionSection");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowTasksSection
		{
			get { return _showTasksSection; }
			set
			{
				if (_showTasksSection == value)
				{
					return;
				}

				RaisePropertyChanging("ShowTasksSection");

				_showTasksSection = value;

				RaisePropertyChanged("ShowTasksSection");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowTimesheetsSection
		{
			get { return _showTimesheetsSection; }
			set
			{
				if (_showTimesheetsSection == value)
				{
					return;
				}

				RaisePropertyChanging("ShowTimesheetsSection");

				_showTimesheetsSection = value;

				RaisePropertyChanged("ShowTimesheetsSection");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowCostsSection
		{
			get { return _showCostsSection; }
			set
			{
				if (_showCostsSection == value)
				{
					return;
				}

				RaisePropertyChanging("ShowCostsSection");

				_showCostsSection = value;

				RaisePropertyChanged("ShowCostsSection");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowNotesSection
		{
			get { return _showNotesSection; }
			set
			{
				if (_showNotesSection == value)
				{
					return;
				}

				RaisePropertyChanging("ShowNotesSection");

				_showNotesSection = value;

				RaisePropertyChanged("ShowNotesSection");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowTermsSection
		{
			get { return _showTermsSection; }
			set
			{
				if (_showTermsSection == value)
				{
					return;
				}

				RaisePropertyChanging("ShowTermsSection");

				_showTermsSection = value;

				RaisePropertyChanged("ShowTermsSection");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowTaskName
		{
			get { return _showTaskName; }
			set
			{
				if (_showTaskName == value)
				{
					return;
				}

				RaisePropertyChanging("ShowTaskName");

				_showTaskName = value;

				RaisePropertyChanged("ShowTaskName");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowTaskDescription
		{
			get { return _showTaskDescription; }
			set
			{
				if (_showTaskDescription == value)
				{
					return;
				}

				RaisePropertyChanging("ShowTaskDescription");

				_showTaskDescription = value;

				RaisePropertyChanged("ShowTaskDescription");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowTaskStaffMember
		{
			get { return _showTaskStaffMember; }
			set
			{
				if (_showTaskStaffMember == value)
				{
					return;
				}

				RaisePropertyChanging("ShowTaskStaffMember");

				_showTaskStaffMember = value;

				RaisePropertyChanged("ShowTaskStaffMember");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowTimesheetStaffMember
		{
			get { return _showTimesheetStaffMember; }
			set
			{
				if (_showTimesheetStaffMember == value)
				{
					return;
				}

				RaisePropertyChanging("ShowTimesheetStaffMember");

				_showTimesheetStaffMember = value;

				RaisePropertyChanged("ShowTimesheetStaffMember");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowTimesheetNote
		{
			get { return _showTimesheetNote; }
			set
			{
				if (_showTimesheetNote == value)
				{
					return;
				}

				RaisePropertyChanging("ShowTimesheetNote");

				_showTimesheetNote = value;

				RaisePropertyChanged("ShowTimesheetNote");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowCostDescription
		{
			get { return _showCostDescription; }
			set
			{
				if (_showCostDescription == value)
				{
					return;
				}

				RaisePropertyChanging("ShowCostDescription");

				_showCostDescription = value;

				RaisePropertyChanged("ShowCostDescription");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowCostQuantity
		{
			get { return _showCostQuantity; }
			set
			{
				if (_showCostQuantity == value)
				{
					return;
				}

				RaisePropertyChanging("ShowCostQuantity");

				_showCostQuantity = value;

				RaisePropertyChanged("ShowCostQuantity");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowNoteDescription
		{
			get { return _showNoteDescription; }
			set
			{
				if (_showNoteDescription == value)
				{
					return;
				}

				RaisePropertyChanging("ShowNoteDescription");

				_showNoteDescription = value;

				RaisePropertyChanged("ShowNoteDescription");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool ShowNoteThumbnail
		{
			get { return _showNoteThumbnail; }
			set
			{
				if (_showNoteThumbnail == value)
				{
					return;
				}

				RaisePropertyChanging("ShowNoteThumbnail");

				_showNoteThumbnail = value;

				RaisePropertyChanged("ShowNoteThumbnail");
			}
		}

		[JsonProperty]
		[DataMember]
		public int? NumberSequence
		{
			get { return _numberSequence; }
			set
			{
				if (_numberSequence == value)
				{
					return;
				}

				RaisePropertyChanging("NumberSequence");

				_numberSequence = value;

				RaisePropertyChanged("NumberSequence");
			}
		}

		[JsonProperty]
		[DataMember]
		public int? LastEmailStatus
		{
			get { return _lastEmailStatus; }
			set
			{
				if (_lastEmailStatus == value)
				{
					return;
				}

				RaisePropertyChanging("LastEmailStatus");

				_lastEmailStatus = value;

				RaisePropertyChanged("LastEmailStatus");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool IsSentToCustomer
		{
			get { return _isSentToCustomer; }
			set
			{
				if (_isSentToCustomer == value)
				{
					return;
				}

				RaisePropertyChanging("IsSentToCustomer");

				_isSentToCustomer = value;

				RaisePropertyChanged("IsSentToCustomer");
			}
		}

		[JsonProperty]
		[DataMember]
		public bool Published
		{
			get { return _published; }
			set
			{
				if (_published == value)
				{
					return;
				}

				RaisePropertyChanging("Published");

				_published = value;

				RaisePropertyChanged("Published");
			}
		}

		[JsonProperty]
		[DataMember]
		public string ActionedBy
		{
			get { return _actionedBy; }
			set
			{
				if (_actionedBy == value)
				{
					return;
				}

				RaisePropertyChanging("ActionedBy");

				_actionedBy = value;

				RaisePropertyChanged("ActionedBy");
			}
		}

		[JsonProperty]
		[DataMember]
		public DateTime ActionedOn
		{
			get { return _actionedOn; }
			set
			{
				if (_actionedOn == value)
				{
					return;
				}

				RaisePropertyChanging("ActionedOn");

				_actionedOn = value;

				RaisePropertyChanged("ActionedOn");
			}
		}

		/// <summary>
		/// OnHasSignatureChanged runs after the notice and re-announces CanSign and
		/// IsActionedByCustomer.
		/// </summary>
		[JsonProperty]
		[DataMember]
		public bool HasSignature
		{
			get { return _hasSignature; }
			set
			{
				if (_hasSignature == value)
				{
					return;
				}

				RaisePropertyChanging("HasSignature");

				_hasSignature = value;

				RaisePropertyChanged("HasSignature");

				OnHasSignatureChanged();
			}
		}

		[JsonProperty]
		[DataMember]
		public string SignatureBase64String
		{
			get { return _signatureBase64String; }
			// The equality check ends the round trip with SignatureData. After the notice,
			// OnSignatureBase64StringChanged decodes the new text, and null or empty text clears
			// the bytes.
			set
			{
				if (_signatureBase64String == value)
				{
					return;
				}

				RaisePropertyChanging("SignatureBase64String");

				_signatureBase64String = value;

				RaisePropertyChanged("SignatureBase64String");

				OnSignatureBase64StringChanged();
			}
		}

		/// <summary>
		/// Resolved on each read: an empty JobId or a null DomainContext gives null without any
		/// lookup.
		/// </summary>
		public JobEntity Job
		{
			get
			{
				return
					JobId == default(guid)
					? null
					: DomainContext?.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), JobId));
			}
			// The early return compares against the job currently looked up, so assigning the job
			// that is already referenced does nothing. A non-null job must belong to this entity's
			// own DomainContext, or the setter throws. Null clears JobId to the empty Guid.
			set
			{
				if (Job == value)
				{
					return;
				}

				if (value != null)
				{
					if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					JobId = (guid)value.Key;
				}
				else
				{
					JobId = default(guid);
				}

				RaisePropertyChanged("Job");
			}
		}

		/// <summary>
		/// Unlike Job, the getter checks DomainContext explicitly before the lookup. Setting it
		/// goes through DocumentFormatId, so assigning a different format also copies that format's
		/// settings. Assigning null sets the empty id, which resolves to no format, so Terms and
		/// the Show flags keep their values.
		/// </summary>
		public DocumentFormatEntity DocumentFormat
		{
			get
			{
				return
					DomainContext == null || DocumentFormatId == default(guid)
					? null
					: DomainContext.FindEntityByEntityKey<DocumentFormatEntity>(new EntityKey(typeof(DocumentFormatEntity), DocumentFormatId));
			}
			set
			{
				if (DocumentFormat == value)
				{
					return;
				}

				if (value != null)
				{
					if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					DocumentFormatId = (guid)value.Key;
				}
				else
				{
					DocumentFormatId = default(guid);
				}

				RaisePropertyChanged("DocumentFormat");
			}
		}

		/// <summary>
		/// Navigation for CreatedByStaffMemberId, with the same rules as Job and DocumentFormat: a
		/// related entity from another context throws, and null clears the id.
		/// </summary>
		public StaffMemberEntity StaffMember
		{
			get
			{
				return
					DomainContext == null || CreatedByStaffMemberId == default(guid)
					? null
					: DomainContext.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof(StaffMemberEntity), CreatedByStaffMemberId));
			}
			set
			{
				if (StaffMember == value)
				{
					return;
				}

				if (value != null)
				{
					if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					CreatedByStaffMemberId = (guid)value.Key;
				}
				else
				{
					CreatedByStaffMemberId = default(guid);
				}

				RaisePropertyChanged("StaffMember");
			}
		}

		/// <summary>
		/// Rebuilt on each read by scanning every cost entity in the context and keeping those
		/// whose ReportId equals this report's Id, so the cost grows with the whole set rather than
		/// with this report's share. The filtered list is fixed at read time. The OrderBy applied
		/// by the sort hook is deferred and runs when the result is enumerated, and because it is
		/// stable, costs with equal SortOrder keep their set order.
		/// </summary>
		public IEnumerable<JobServiceReportCostEntity> JobServiceReportCosts
		{
			get
			{
				List<JobServiceReportCostEntity> jobServiceReportCosts = new List<JobServiceReportCostEntity>();

				foreach (JobServiceReportCostEntity entity in DomainContext.GetEntitySet<JobServiceReportCostEntity>())
				{
					if (entity.ReportId == (guid)Key)
					{
						jobServiceReportCosts.Add(entity);
					}
				}

				IEnumerable<JobServiceReportCostEntity> sortedJobServiceReportCosts = jobServiceReportCosts;

				// The ref parameter lets the hook replace the sequence; the unsorted list is only
				// a starting value, and the result is whatever the hook assigns.
				OnSortJobServiceReportCosts(jobServiceReportCosts, ref sortedJobServiceReportCosts);

				return sortedJobServiceReportCosts;
			}
		}

		/// <summary>
		/// Uses the same scan, filter and deferred SortOrder ordering as JobServiceReportCosts,
		/// over task entities.
		/// </summary>
		public IEnumerable<JobServiceReportTaskEntity> JobServiceReportTasks
		{
			get
			{
				List<JobServiceReportTaskEntity> jobServiceReportTasks = new List<JobServiceReportTaskEntity>();

				foreach (JobServiceReportTaskEntity entity in DomainContext.GetEntitySet<JobServiceReportTaskEntity>())
				{
					if (entity.ReportId == (guid)Key)
					{
						jobServiceReportTasks.Add(entity);
					}
				}

				IEnumerable<JobServiceReportTaskEntity> sortedJobServiceReportTasks = jobServiceReportTasks;

				OnSortJobServiceReportTasks(jobServiceReportTasks, ref sortedJobServiceReportTasks);

				return sortedJobServiceReportTasks;
			}
		}

		/// <summary>
		/// Uses the same scan, filter and deferred SortOrder ordering as JobServiceReportCosts,
		/// over timesheet entities.
		/// </summary>
		public IEnumerable<JobServiceReportTimesheetEntity> JobServiceReportTimesheets
		{
			get
			{
				List<JobServiceReportTimesheetEntity> jobServiceReportTimesheets = new List<JobServiceReportTimesheetEntity>();

				foreach (JobServiceReportTimesheetEntity entity in DomainContext.GetEntitySet<JobServiceReportTimesheetEntity>())
				{
					if (entity.ReportId == (guid)Key)
					{
						jobServiceReportTimesheets.Add(entity);
					}
				}

				IEnumerable<JobServiceReportTimesheetEntity> sortedJobServiceReportTimesheets = jobServiceReportTimesheets;

				OnSortJobServiceReportTimesheets(jobServiceReportTimesheets, ref sortedJobServiceReportTimesheets);

				return sortedJobServiceReportTimesheets;
			}
		}

		/// <summary>
		/// Uses the same scan, filter and deferred SortOrder ordering as JobServiceReportCosts,
		/// over note entities.
		/// </summary>
		public IEnumerable<JobServiceReportNoteEntity> JobServiceReportNotes
		{
			get
			{
				List<JobServiceReportNoteEntity> jobServiceReportNotes = new List<JobServiceReportNoteEntity>();

				foreach (JobServiceReportNoteEntity entity in DomainContext.GetEntitySet<JobServiceReportNoteEntity>())
				{
					if (entity.ReportId == (guid)Key)
					{
						jobServiceReportNotes.Add(entity);
					}
				}

				IEnumerable<JobServiceReportNoteEntity> sortedJobServiceReportNotes = jobServiceReportNotes;

				OnSortJobServiceReportNotes(jobServiceReportNotes, ref sortedJobServiceReportNotes);

				return sortedJobServiceReportNotes;
			}
		}

		/// <summary>
		/// Differs from the other child lists in three ways: the set is copied with ToArray before
		/// filtering, a null context or set yields an empty list, and no sort hook runs, so
		/// attachments come back in set order.
		/// </summary>
		public IEnumerable<JobServiceReportNoteAttachmentEntity> JobServiceReportNoteAttachments
		{
			get
			{
				List<JobServiceReportNoteAttachmentEntity> jobServiceReportNoteAttachments = new List<JobServiceReportNoteAttachmentEntity>();

				foreach (JobServiceReportNoteAttachmentEntity entity in DomainContext?.GetEntitySet<JobServiceReportNoteAttachmentEntity>()?.ToArray() ?? Array.Empty<JobServiceReportNoteAttachmentEntity>())
				{
					if (entity.ReportId == (guid)Key)
					{
						jobServiceReportNoteAttachments.Add(entity);
					}
				}

				return jobServiceReportNoteAttachments;
			}
		}

		/// <summary>
		/// Returns without changes when the id does not resolve to a format, for example an empty
		/// id or no DomainContext, so earlier settings stay. Otherwise it sets Terms first, which
		/// announces Footer and HasFooter, then sets each Show flag through its setter so each real
		/// change is announced, and raises DocumentFormatChanged last.
		/// </summary>
		private void OnDocumentFormatChanged()
		{
			if (DocumentFormat == null)
			{
				return;
			}

			Terms = DocumentFormat.JobServiceReportFooter;

			ShowDescriptionSection = DocumentFormat.JobServiceReportJobDescription;
			ShowTasksSection = DocumentFormat.JobServiceReportTask;
			ShowTimesheetsSection = DocumentFormat.JobServiceReportTimesheet;
			ShowCostsSection = DocumentFormat.JobServiceReportCost;
			ShowNotesSection = DocumentFormat.JobServiceReportJobNote;
			// This flag is derived rather than copied: a footer of null or "" hides the terms
			// section and any other text shows it. It agrees with HasFooter, because Terms was
			// just set to the same footer.
			ShowTermsSection = !string.IsNullOrEmpty(DocumentFormat.JobServiceReportFooter);

			ShowTaskName = DocumentFormat.JobServiceReportTaskName;
			ShowTaskDescription = DocumentFormat.JobServiceReportTaskDescription;
			ShowTaskStaffMember = DocumentFormat.JobServiceReportTaskStaffMember;
			ShowTimesheetStaffMember = DocumentFormat.JobServiceReportTimesheetStaffMember;
			ShowTimesheetNote = DocumentFormat.JobServiceReportTimesheetNote;
			ShowCostDescription = DocumentFormat.JobServiceReportCostDescription;
			ShowCostQuantity = DocumentFormat.JobServiceReportCostQuantity;
			ShowNoteDescription = DocumentFormat.JobServiceReportJobNoteDescription;
			ShowNoteThumbnail = DocumentFormat.JobServiceReportJobNoteThumbnail;

			DocumentFormatChanged?.Invoke();
		}

		/// <summary>
		/// Every computed property that depends on Status must be listed here, or bound UI keeps a
		/// stale value.
		/// </summary>
		private void OnStatusChanged()
		{
			RaisePropertyChanged("CanApprove");
			RaisePropertyChanged("CanResponse");
			RaisePropertyChanged("CanRevise");
			RaisePropertyChanged("CanSign");
			RaisePropertyChanged("IsActionedByCustomer");
			RaisePropertyChanged("ActionText");
			RaisePropertyChanged("CanUpdate");
			RaisePropertyChanged("CanCancel");
			RaisePropertyChanged("CanEmail");
			RaisePropertyChanged("CanResetToDraft");
		}

		/// <summary>
		/// Footer and HasFooter are both computed from Terms, so they are announced here, after the
		/// Terms notice.
		/// </summary>
		private void OnTermsChanged()
		{
			RaisePropertyChanged("Footer");
			RaisePropertyChanged("HasFooter");
		}

		private void OnHasSignatureChanged()
		{
			RaisePropertyChanged("CanSign");
			RaisePropertyChanged("IsActionedByCustomer");
		}

		private void OnSignatureBase64StringChanged()
		{
			try
			{
				SignatureData = string.IsNullOrEmpty(SignatureBase64String) ? null : Convert.FromBase64String(SignatureBase64String);
			}
			catch
			{
				SignatureData = null;
			}
		}

		/// <summary>
		/// Orders by SortOrder ascending. The assigned value is a deferred query over the list
		/// passed in and is evaluated when the caller enumerates it. The three hooks below do the
		/// same for tasks, timesheets and notes.
		/// </summary>
		private void OnSortJobServiceReportCosts(IEnumerable<JobServiceReportCostEntity> jobServiceReportCosts, ref IEnumerable<JobServiceReportCostEntity> sortedJobServiceReportCosts)
		{
			sortedJobServiceReportCosts = jobServiceReportCosts.OrderBy(j => j.SortOrder);
		}

		private void OnSortJobServiceReportTasks(IEnumerable<JobServiceReportTaskEntity> jobServiceReportTasks, ref IEnumerable<JobServiceReportTaskEntity> sortedJobServiceReportTasks)
		{
			sortedJobServiceReportTasks = jobServiceReportTasks.OrderBy(j => j.SortOrder);
		}

		private void OnSortJobServiceReportTimesheets(IEnumerable<JobServiceReportTimesheetEntity> jobServiceReportTimesheets, ref IEnumerable<JobServiceReportTimesheetEntity> sortedJobServiceReportTimesheets)
		{
			sortedJobServiceReportTimesheets = jobServiceReportTimesheets.OrderBy(j => j.SortOrder);
		}

		private void OnSortJobServiceReportNotes(IEnumerable<JobServiceReportNoteEntity> jobServiceReportNotes, ref IEnumerable<JobServiceReportNoteEntity> sortedJobServiceReportNotes)
		{
			sortedJobServiceReportNotes = jobServiceReportNotes.OrderBy(j => j.SortOrder);
		}
	}
}
