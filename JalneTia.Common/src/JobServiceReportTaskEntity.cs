/*
 * Describes one task on a job service report, kept in a DomainContext and keyed by Id, with a
 * ReportId foreign key to its report. Setters raise PropertyChanging before and PropertyChanged
 * after each change. The name, description and staff member setters also announce the derived
 * Title, Subtitle and Detail properties a sortable list shows. Changing ReportId notifies the
 * JobServiceReportTasks collection on both the old and the new report.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace JalneTia
{
	[Metadata(typeof(JobServiceReportTaskEntity.JobServiceReportTaskEntityMetadata))]
	public class JobServiceReportTaskEntity : Entity, ISortableListItem, IJobServiceReportItem
	{
		public class JobServiceReportTaskEntityMetadata
		{
			/// <summary>
			/// Validation for Name: a value is required.
			/// </summary>
			[ValueRequired]
			[Description(typeof(AppStrings), "Name")]
			public string Name { get; set; }
		}

		private Guid _id;
		private Guid _reportId;
		private string _referenceId;
		private string _staffMemberName;
		private string _name;
		private string _description;
		private int _sortOrder;
		private bool _editMode;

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
				if (this._id == value)
				{
					return;
				}
				// The key can only change while detached, because the context finds entities by
				// it; setting the current value returns earlier and never throws.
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
				// Both parents are found before the key changes, since the old one could no longer
				// be found from _reportId afterwards.
				Entity oldParent = this.DomainContext?.FindEntityByKey(typeof(JobServiceReportEntity), this._reportId);
				Entity newParent = this.DomainContext?.FindEntityByKey(typeof(JobServiceReportEntity), value);
				this.RaisePropertyChanging("ReportId");
				this.RaisePropertyChanging("Report");
				// Announcing JobServiceReportTasks on both reports lets the list a task leaves and
				// the list it joins each refresh.
				oldParent?.RaisePropertyChanging("JobServiceReportTasks");
				newParent?.RaisePropertyChanging("JobServiceReportTasks");
				this._reportId = value;
				base.RaisePropertyChanged("ReportId");
				base.RaisePropertyChanged("Report");
				oldParent?.RaisePropertyChanged("JobServiceReportTasks");
				newParent?.RaisePropertyChanged("JobServiceReportTasks");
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
		public string StaffMemberName
		{
			get
			{
				return this._staffMemberName;
			}
			set
			{
				if (this._staffMemberName == value)
				{
					return;
				}
				this.RaisePropertyChanging("StaffMemberName");
				this._staffMemberName = value;
				base.RaisePropertyChanged("StaffMemberName");
				// Detail mirrors StaffMemberName, so its dependants are announced after the name
				// itself.
				this.OnStaffMemberNameChanged();
			}
		}

		[JsonProperty]
		[DataMember]
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				if (this._name == value)
				{
					return;
				}
				this.RaisePropertyChanging("Name");
				this._name = value;
				base.RaisePropertyChanged("Name");
				// Title mirrors Name, so Title and TitleVisible are announced as well.
				this.OnNameChanged();
			}
		}

		[JsonProperty]
		[DataMember]
		public string Description
		{
			get
			{
				return this._description;
			}
			set
			{
				if (this._description == value)
				{
					return;
				}
				this.RaisePropertyChanging("Description");
				this._description = value;
				base.RaisePropertyChanged("Description");
				// Subtitle mirrors Description, so Subtitle and SubtitleVisible are announced as
				// well.
				this.OnDescriptionChanged();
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
					// The new report must be attached to this entity's context, otherwise an
					// exception is thrown and ReportId stays unchanged.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					}
					// Only the key is stored, so the report's Key must be a Guid.
					this.ReportId = (Guid)value.Key;
				}
				else
				{
					this.ReportId = default(Guid);
				}
				base.RaisePropertyChanged("Report");
			}
		}

		private void OnStaffMemberNameChanged()
		{
			base.RaisePropertyChanged("Detail");
			base.RaisePropertyChanged("DetailVisible");
		}

		private void OnNameChanged()
		{
			base.RaisePropertyChanged("Title");
			base.RaisePropertyChanged("TitleVisible");
		}

		private void OnDescriptionChanged()
		{
			base.RaisePropertyChanged("Subtitle");
			base.RaisePropertyChanged("SubtitleVisible");
		}

		string ISortableListItem.Key
		{
			get
			{
				// Exposes the Guid key as a string for the sortable list, or null when there is no
				// key.
				return base.Key?.ToString();
			}
		}

		public string Title
		{
			get
			{
				return Name;
			}
		}

		public string Subtitle
		{
			get
			{
				return Description;
			}
		}

		public string Detail
		{
			get
			{
				return StaffMemberName;
			}
		}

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
				// UI-only state: no PropertyChanging is raised, so it isn't tracked like the
				// persisted fields.
				this._editMode = value;
				base.RaisePropertyChanged("EditMode");
			}
		}

		public bool CanDelete
		{
			get
			{
				// An Added task can't be deleted, and neither can a task whose report is missing
				// or has CanUpdate false.
				if (base.EntityState != EntityState.Added)
				{
					return Report?.CanUpdate ?? false;
				}
				return false;
			}
		}
	}
}
