/*
 * Defines tracked entities for time zones, task categories, task items, task staff members and tax
 * rates, plus a change-set class per entity type (including system options) that pairs a current
 * and an original copy. Every stored property setter skips equal values, raises PropertyChanging,
 * stores the field and then raises PropertyChanged. Every Id setter throws once the entity belongs
 * to a DomainContext. Child collections are not stored: each read scans the attached
 * DomainContext's entity set for entities whose foreign key equals this entity's Key.
 * TaskStaffMemberEntity links to its task item by id and also notifies that parent's
 * TaskStaffMembers collection when the link changes.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
	/// <summary>
	/// Typed snapshot pair for system option edits; the explicit interface members cast, so
	/// assigning any other Entity subtype through IEntityChangeSet throws InvalidCastException,
	/// while null passes through.
	/// </summary>
	public class SystemOptionEntityChangeSet : IEntityChangeSet
	{
		public SystemOptionEntity CurrentEntity { get; set; }
		public SystemOptionEntity OriginalEntity { get; set; }
		Entity IEntityChangeSet.CurrentEntity { get { return CurrentEntity; } set { CurrentEntity = (SystemOptionEntity)value; } }
		Entity IEntityChangeSet.OriginalEntity { get { return OriginalEntity; } set { OriginalEntity = (SystemOptionEntity)value; } }
	}

	public class SystemTimeZoneEntity : Entity
	{
		/// <summary>
		/// Key boxes the int Id; callers such as SystemOptions unbox it back with (int)Key.
		/// </summary>
		public override object Key { get { return Id; } }
		int _Id = default(int);
		[JsonProperty, DataMember]
		public int Id
		{
			get { return _Id; }
			set
			{
				// Assigning the current value is a no-op, so re-setting an attached entity's key
				// to the same number does not throw.
				if (_Id != value)
				{
					// Once attached, the key is fixed; detach or build a new entity to use another
					// id.
					if (this.DomainContext != null)
					{
						throw new Exception(Entity.KeyPropertyChangeError);
					}

					// Changing is raised before the store so listeners can still read the old
					// value, and Changed after it so they see the new one.
					this.RaisePropertyChanging("Id");
					_Id = value;
					RaisePropertyChanged("Id");
				}
			}
		}
		string _Description = null;
		[JsonProperty, DataMember]
		public string Description
		{
			get { return _Description; }
			set
			{
				if (_Description != value)
				{
					this.RaisePropertyChanging("Description");
					_Description = value;
					RaisePropertyChanged("Description");
				}
			}
		}
		string _SystemId = null;
		[JsonProperty, DataMember]
		public string SystemId
		{
			get { return _SystemId; }
			set
			{
				if (_SystemId != value)
				{
					this.RaisePropertyChanging("SystemId");
					_SystemId = value;
					RaisePropertyChanged("SystemId");
				}
			}
		}
		
		public IEnumerable<SystemOptionEntity> SystemOptions
		{
			// Builds a fresh list on every read by walking all SystemOptionEntity items in the
			// context, so the cost grows with that set; the entity must be attached, as a null
			// DomainContext makes this read throw NullReferenceException.
			get { List<SystemOptionEntity> entities = new List<SystemOptionEntity>(); foreach (SystemOptionEntity entity in this.DomainContext.GetEntitySet<SystemOptionEntity>()) { if (entity.SystemTimeZoneId == (int)Key) { entities.Add(entity); } } return entities; }
		}
		
		/// <summary>
		/// No parent collection refers to time zones here, so there is nothing to notify.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext  context) {
		}
		
	}

	/// <summary>
	/// Typed current/original pair for time zone edits; the interface setters cast and reject other
	/// entity types.
	/// </summary>
	public class SystemTimeZoneEntityChangeSet : IEntityChangeSet
	{
		public SystemTimeZoneEntity CurrentEntity { get; set; }
		public SystemTimeZoneEntity OriginalEntity { get; set; }
		Entity IEntityChangeSet.CurrentEntity { get { return CurrentEntity; } set { CurrentEntity = (SystemTimeZoneEntity)value; } }
		Entity IEntityChangeSet.OriginalEntity { get { return OriginalEntity; } set { OriginalEntity = (SystemTimeZoneEntity)value; } }
	}

	public class TaskCategoryEntity : Entity
	{
		public override object Key { get { return Id; } }
		Guid _id = default(Guid);
		[JsonProperty, DataMember]
		public Guid Id
		{
			get { return _id; }
			set
			{
				if (_id != value)
				{
					if (this.DomainContext != null)
					{
						throw new Exception(Entity.KeyPropertyChangeError);
					}

					this.RaisePropertyChanging("Id");
					_id = value;
					RaisePropertyChanged("Id");
				}
			}
		}
		/// <summary>
		/// Plain ordering value with no range check; zero is the default for new categories.
		/// </summary>
		int _sortOrder = default(int);
		[JsonProperty, DataMember]
		public int SortOrder
		{
			get { return _sortOrder; }
			set
			{
				if (_sortOrder != value)
				{
					this.RaisePropertyChanging("SortOrder");
					_sortOrder = value;
					RaisePropertyChanged("SortOrder");
				}
			}
		}
		/// <summary>
		/// Nullable so a category can have no highlight; null to null raises no events because
		/// lifted != treats two nulls as equal.
		/// </summary>
		int? _highlightColourAsInt = null;
		[JsonProperty, DataMember]
		public int? HighlightColourAsInt
		{
			get { return _highlightColourAsInt; }
			set
			{
				if (_highlightColourAsInt != value)
				{
					this.RaisePropertyChanging("HighlightColourAsInt");
					_highlightColourAsInt = value;
					RaisePropertyChanged("HighlightColourAsInt");
				}
			}
		}
		
		/// <summary>
		/// Categories are not children of another entity here, so no parent notification is raised.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext  context) {
		}
		
	}

	public class TaskCategoryEntityChangeSet : IEntityChangeSet
	{
		public TaskCategoryEntity CurrentEntity { get; set; }
		public TaskCategoryEntity OriginalEntity { get; set; }
		Entity IEntityChangeSet.CurrentEntity { get { return CurrentEntity; } set { CurrentEntity = (TaskCategoryEntity)value; } }
		Entity IEntityChangeSet.OriginalEntity { get { return OriginalEntity; } set { OriginalEntity = (TaskCategoryEntity)value; } }
	}

	public class TaskItemEntity : Entity
	{
		public override object Key { get { return Id; } }
		Guid _id = default(Guid);
		[JsonProperty, DataMember]
		public Guid Id
		{
			get { return _id; }
			set
			{
				if (_id != value)
				{
					if (this.DomainContext != null)
					{
						throw new Exception(Entity.KeyPropertyChangeError);
					}

					this.RaisePropertyChanging("Id");
					_id = value;
					RaisePropertyChanged("Id");
				}
			}
		}
		string _description = null;
		[JsonProperty, DataMember]
		public string Description
		{
			get { return _description; }
			set
			{
				if (_description != value)
				{
					this.RaisePropertyChanging("Description");
					_description = value;
					RaisePropertyChanged("Description");
				}
			}
		}
		DateTime _createdOn = default(DateTime);
		[JsonProperty, DataMember]
		public DateTime CreatedOn
		{
			get { return _createdOn; }
			set
			{
				if (_createdOn != value)
				{
					this.RaisePropertyChanging("CreatedOn");
					_createdOn = value;
					RaisePropertyChanged("CreatedOn");
				}
			}
		}
		Guid _createdBy = default(Guid);
		[JsonProperty, DataMember]
		public Guid CreatedBy
		{
			get { return _createdBy; }
			set
			{
				if (_createdBy != value)
				{
					this.RaisePropertyChanging("CreatedBy");
					_createdBy = value;
					RaisePropertyChanged("CreatedBy");
				}
			}
		}
		/// <summary>
		/// Null means no due date; going from null to a value, or back, counts as a change and
		/// raises events.
		/// </summary>
		DateTime? _dueDate = null;
		[JsonProperty, DataMember]
		public DateTime? DueDate
		{
			get { return _dueDate; }
			set
			{
				if (_dueDate != value)
				{
					this.RaisePropertyChanging("DueDate");
					_dueDate = value;
					RaisePropertyChanged("DueDate");
				}
			}
		}
		/// <summary>
		/// Stays null until a completion time is assigned; nothing here sets it from other
		/// properties.
		/// </summary>
		DateTime? _completedOn = null;
		[JsonProperty, DataMember]
		public DateTime? CompletedOn
		{
			get { return _completedOn; }
			set
			{
				if (_completedOn != value)
				{
					this.RaisePropertyChanging("CompletedOn");
					_completedOn = value;
					RaisePropertyChanged("CompletedOn");
				}
			}
		}
		/// <summary>
		/// Nullable link to a category; this class has no TaskCategory navigation property and
		/// raises no parent notification for it.
		/// </summary>
		Guid? _taskCategoryId = null;
		[JsonProperty, DataMember]
		public Guid? TaskCategoryId
		{
			get { return _taskCategoryId; }
			set
			{
				if (_taskCategoryId != value)
				{
					this.RaisePropertyChanging("TaskCategoryId");
					_taskCategoryId = value;
					RaisePropertyChanged("TaskCategoryId");
				}
			}
		}
		
		public IEnumerable<TaskStaffMemberEntity> TaskStaffMembers
		{
			// Filters the attached context's staff-member set on TaskItemId and materialises with
			// ToList, so the result is a snapshot that later additions do not update.
			get { return this.DomainContext.GetEntitySet<TaskStaffMemberEntity>().Where(entity => entity.TaskItemId == (Guid)Key).ToList(); }
		}
		
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext  context) {
		}
		
	}

	public class TaskItemEntityChangeSet : IEntityChangeSet
	{
		public TaskItemEntity CurrentEntity { get; set; }
		public TaskItemEntity OriginalEntity { get; set; }
		Entity IEntityChangeSet.CurrentEntity { get { return CurrentEntity; } set { CurrentEntity = (TaskItemEntity)value; } }
		Entity IEntityChangeSet.OriginalEntity { get { return OriginalEntity; } set { OriginalEntity = (TaskItemEntity)value; } }
	}

	public class TaskStaffMemberEntity : Entity
	{
		public override object Key { get { return Id; } }
		Guid _id = default(Guid);
		[JsonProperty, DataMember]
		public Guid Id
		{
			get { return _id; }
			set
			{
				if (_id != value)
				{
					if (this.DomainContext != null)
					{
						throw new Exception(Entity.KeyPropertyChangeError);
					}

					this.RaisePropertyChanging("Id");
					_id = value;
					RaisePropertyChanged("Id");
				}
			}
		}
		Guid _taskItemId = default(Guid);
		[JsonProperty, DataMember]
		public Guid TaskItemId
		{
			get { return _taskItemId; }
			set
			{
				if (_taskItemId != value)
				{
					// Both lookups run before the field changes, since the old parent can only be
					// found by the old id; with no DomainContext both are null and only this
					// entity's own events fire.
					var taskStaffMember = this.DomainContext?.FindEntityByKey(typeof(TaskItemEntity), _taskItemId);
					var newTaskStaffMember = this.DomainContext?.FindEntityByKey(typeof(TaskItemEntity), value);
					// Raises Changing for the id, for the TaskItem navigation property and for
					// TaskStaffMembers on both the old and new parent, so bound lists on either
					// task refresh together.
					this.RaisePropertyChanging("TaskItemId");
					this.RaisePropertyChanging("TaskItem");
					taskStaffMember?.RaisePropertyChanging("TaskStaffMembers");
					newTaskStaffMember?.RaisePropertyChanging("TaskStaffMembers");
					// Changed events follow in the same order once the new id is stored.
					_taskItemId = value;
					RaisePropertyChanged("TaskItemId");
					RaisePropertyChanged("TaskItem");
					taskStaffMember?.RaisePropertyChanged("TaskStaffMembers");
					newTaskStaffMember?.RaisePropertyChanged("TaskStaffMembers");
				}
			}
		}
		Guid _staffMemberId = default(Guid);
		[JsonProperty, DataMember]
		public Guid StaffMemberId
		{
			get { return _staffMemberId; }
			set
			{
				if (_staffMemberId != value)
				{
					this.RaisePropertyChanging("StaffMemberId");
					_staffMemberId = value;
					RaisePropertyChanged("StaffMemberId");
				}
			}
		}
		
		public TaskItemEntity TaskItem
		{
			// Returns null when detached or when the id is the empty Guid; otherwise looks the
			// task item up by a typed EntityKey.
			get { return this.DomainContext == null || TaskItemId == default(Guid) ? null : this.DomainContext.FindEntityByEntityKey<TaskItemEntity>(new EntityKey(typeof(TaskItemEntity), TaskItemId)); }
			set
			{
				// Compares against the resolved current parent, so setting null on an entity whose
				// TaskItem already reads null does nothing.
				if (this.TaskItem != value)
				{
					if (value != null)
					{
						// The new parent must be attached to the same DomainContext as this staff
						// member, otherwise the link throws; a detached staff member therefore
						// cannot be given a parent this way.
						if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						{
							throw new Exception(Entity.NavigationPropertyDomainContextError);
						}
				
						// Goes through the TaskItemId setter so the id and parent-collection
						// events fire, which means TaskItem Changed is raised there and again
						// below.
						this.TaskItemId = (Guid)value.Key;
					}
					else
					{
						// Clearing the link stores the empty Guid, which the getter then reads as
						// no parent.
						this.TaskItemId = default(Guid);
					}
					
					RaisePropertyChanged("TaskItem");
				}
			}
		}
		
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext  context) {
			// Uses the stored task item id to tell that parent its TaskStaffMembers collection
			// changed.
			RaiseParentCollectionChanged(context, _taskItemId, typeof(TaskItemEntity), "TaskStaffMembers");
		}
		
	}

	public class TaskStaffMemberEntityChangeSet : IEntityChangeSet
	{
		public TaskStaffMemberEntity CurrentEntity { get; set; }
		public TaskStaffMemberEntity OriginalEntity { get; set; }
		Entity IEntityChangeSet.CurrentEntity { get { return CurrentEntity; } set { CurrentEntity = (TaskStaffMemberEntity)value; } }
		Entity IEntityChangeSet.OriginalEntity { get { return OriginalEntity; } set { OriginalEntity = (TaskStaffMemberEntity)value; } }
	}

	/// <summary>
	/// Validation for this entity is delegated to the Validate member of TaxRateEntityValidator.
	/// </summary>
	[CustomValidator(typeof(TaxRateEntityValidator), "Validate")]
	public class TaxRateEntity : Entity
	{
		/// <summary>
		/// Fields are set directly, bypassing the setters, so construction raises no change events
		/// and skips the attached-key check; every new tax rate gets a fresh Guid, an empty
		/// description, a zero rate and is not archived.
		/// </summary>
		public TaxRateEntity() : base()
		{
            _id = Guid.NewGuid();
            _description = "";
            _rate = 0;
            _isArchived = false;
		}
		
		public override object Key { get { return Id; } }
		Guid _id = default(Guid);
		[JsonProperty, DataMember]
		public Guid Id
		{
			get { return _id; }
			set
			{
				if (_id != value)
				{
					if (this.DomainContext != null)
					{
						throw new Exception(Entity.KeyPropertyChangeError);
					}

					this.RaisePropertyChanging("Id");
					_id = value;
					RaisePropertyChanged("Id");
				}
			}
		}
		string _description = default(string);
		/// <summary>
		/// Marked as required; the constructor's empty string is the starting value until a
		/// description is entered.
		/// </summary>
		[ValueRequired,Description(typeof(AppStrings), "DisplayName")]
		[JsonProperty, DataMember]
		public string Description
		{
			get { return _description; }
			set
			{
				if (_description != value)
				{
					this.RaisePropertyChanging("Description");
					_description = value;
					RaisePropertyChanged("Description");
				}
			}
		}
		/// <summary>
		/// Decimal with no range or sign check here; any such check would come from the custom
		/// validator.
		/// </summary>
		decimal _rate = default(decimal);
		[JsonProperty, DataMember]
		public decimal Rate
		{
			get { return _rate; }
			set
			{
				if (_rate != value)
				{
					this.RaisePropertyChanging("Rate");
					_rate = value;
					RaisePropertyChanged("Rate");
				}
			}
		}
		/// <summary>
		/// Archiving is only a flag; the child collections below do not filter on it.
		/// </summary>
		bool _isArchived = default(bool);
		[JsonProperty, DataMember]
		public bool IsArchived
		{
			get { return _isArchived; }
			set
			{
				if (_isArchived != value)
				{
					this.RaisePropertyChanging("IsArchived");
					_isArchived = value;
					RaisePropertyChanged("IsArchived");
				}
			}
		}
		
		public IEnumerable<BOMComponentEntity> BOMComponents
		{
			// Compares with a nullable cast because the component's MiscTaxRateId can be null, and
			// a null id never matches this rate's Guid key.
			get { List<BOMComponentEntity> entities = new List<BOMComponentEntity>(); foreach (BOMComponentEntity entity in this.DomainContext.GetEntitySet<BOMComponentEntity>()) { if (entity.MiscTaxRateId == (Guid?)Key) { entities.Add(entity); } } return entities; }
		}
		
		public IEnumerable<ProductEntity> Products
		{
			// Returns products whose TaxRateId equals this rate's key; the entity must be
			// attached, as with every collection here.
			get { List<ProductEntity> entities = new List<ProductEntity>(); foreach (ProductEntity entity in this.DomainContext.GetEntitySet<ProductEntity>()) { if (entity.TaxRateId == (Guid)Key) { entities.Add(entity); } } return entities; }
		}
		
		public IEnumerable<SystemOptionEntity> SystemOptions
		{
			get { List<SystemOptionEntity> entities = new List<SystemOptionEntity>(); foreach (SystemOptionEntity entity in this.DomainContext.GetEntitySet<SystemOptionEntity>()) { if (entity.DefaultTaxRateId == (Guid)Key) { entities.Add(entity); } } return entities; }
		}
		
		public IEnumerable<WorkTypeEntity> WorkTypes
		{
			get { List<WorkTypeEntity> entities = new List<WorkTypeEntity>(); foreach (WorkTypeEntity entity in this.DomainContext.GetEntitySet<WorkTypeEntity>()) { if (entity.TaxRateId == (Guid)Key) { entities.Add(entity); } } return entities; }
		}
		
		public IEnumerable<ProductEntity> PurchaseProducts
		{
			// Uses the same filter as Products, so both properties return the same products.
			get { List<ProductEntity> entities = new List<ProductEntity>(); foreach (ProductEntity entity in this.DomainContext.GetEntitySet<ProductEntity>()) { if (entity.TaxRateId == (Guid)Key) { entities.Add(entity); } } return entities; }
		}
		
		public IEnumerable<SystemOptionEntity> SystemOptions1
		{
			// Uses the same DefaultTaxRateId filter as SystemOptions, so both return the same
			// options.
			get { List<SystemOptionEntity> entities = new List<SystemOptionEntity>(); foreach (SystemOptionEntity entity in this.DomainContext.GetEntitySet<SystemOptionEntity>()) { if (entity.DefaultTaxRateId == (Guid)Key) { entities.Add(entity); } } return entities; }
		}
		
		/// <summary>
		/// Tax rates are not children of another entity here, so no parent notification is raised.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext  context) 
		{
		}
		
		public bool IsDefault 
		{ 
			get 
			{ 
				// Reads the application-wide system options on each call, so AppContext.Current
				// and its SystemOptions must be set; the result changes as soon as the default
				// rate id there changes.
				return this.Id.Equals(AppContext.Current.SystemOptions.DefaultTaxRateId); 
			}
		}

		/// <summary>
		/// True only in the Added state; unchanged, modified, deleted or detached rates give false.
		/// </summary>
		public bool IsNew { get { return this.EntityState == EntityState.Added; } }
	}

	/// <summary>
	/// Typed current/original pair for tax rate edits; the explicit interface setters cast and
	/// reject other entity types.
	/// </summary>
	public class TaxRateEntityChangeSet : IEntityChangeSet
	{
		public TaxRateEntity CurrentEntity { get; set; }
		public TaxRateEntity OriginalEntity { get; set; }
		Entity IEntityChangeSet.CurrentEntity { get { return CurrentEntity; } set { CurrentEntity = (TaxRateEntity)value; } }
		Entity IEntityChangeSet.OriginalEntity { get { return OriginalEntity; } set { OriginalEntity = (TaxRateEntity)value; } }
	}
}
