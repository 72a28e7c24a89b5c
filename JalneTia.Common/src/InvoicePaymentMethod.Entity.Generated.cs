/*
 * Models a payment method with a description, an accounting code, archive, system and default
 * flags, and an integration reference. It has no parent of its own; instead InvoicePayments finds
 * its payments by scanning the context. Two static lookups in the default context pick the unknown
 * and the default methods used when new payments are created. A typed change set wraps the current
 * and original versions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
	public class InvoicePaymentMethodEntity : Entity
	{
		public override object Key { get { return this.Id; } }

		private System.Guid _Id;

		[JsonProperty]
		[DataMember]
		public System.Guid Id
		{
			get { return this._Id; }
			set
			{
				if (this._Id == value) return;
				// As in the other entities, the key is frozen once the entity is attached to a
				// DomainContext.
				if (this.DomainContext != null)
					throw new System.Exception(Entity.KeyPropertyChangeError);
				this.RaisePropertyChanging("Id");
				this._Id = value;
				this.RaisePropertyChanged("Id");
			}
		}

		private string _Description;

		[JsonProperty]
		[DataMember]
		public string Description
		{
			get { return this._Description; }
			set
			{
				if (this._Description == value) return;
				this.RaisePropertyChanging("Description");
				this._Description = value;
				this.RaisePropertyChanged("Description");
			}
		}

		private string _AccountingCode;

		[JsonProperty]
		[DataMember]
		public string AccountingCode
		{
			get { return this._AccountingCode; }
			set
			{
				if (this._AccountingCode == value) return;
				this.RaisePropertyChanging("AccountingCode");
				this._AccountingCode = value;
				this.RaisePropertyChanged("AccountingCode");
			}
		}

		private bool _IsArchived;

		[JsonProperty]
		[DataMember]
		public bool IsArchived
		{
			get { return this._IsArchived; }
			set
			{
				if (this._IsArchived == value) return;
				this.RaisePropertyChanging("IsArchived");
				this._IsArchived = value;
				this.RaisePropertyChanged("IsArchived");
			}
		}

		private bool _isSystem;

		[JsonProperty]
		[DataMember]
		public bool IsSystem
		{
			get { return this._isSystem; }
			// These three properties go through SetProperty instead of the inline changing and
			// changed pattern used above.
			set { this.SetProperty(ref this._isSystem, value, "IsSystem"); }
		}

		private string _integrationReference;

		[JsonProperty]
		[DataMember]
		public string IntegrationReference
		{
			get { return this._integrationReference; }
			set { this.SetProperty(ref this._integrationReference, value, "IntegrationReference"); }
		}

		private bool _defaultPaymentMethod;

		[JsonProperty]
		[DataMember]
		public bool DefaultPaymentMethod
		{
			get { return this._defaultPaymentMethod; }
			set { this.SetProperty(ref this._defaultPaymentMethod, value, "DefaultPaymentMethod"); }
		}

		public System.Collections.Generic.IEnumerable<InvoicePaymentEntity> InvoicePayments
		{
			get
			{
				var list = new System.Collections.Generic.List<InvoicePaymentEntity>();
				// Builds a fresh list on every read by scanning every InvoicePaymentEntity in the
				// context and keeping those whose InvoicePaymentMethodId equals this Id; it reads
				// DomainContext directly, so the entity must be attached.
				foreach (var entity in this.DomainContext.GetEntitySet<InvoicePaymentEntity>())
				{
					if (entity.InvoicePaymentMethodId != (Guid)this.Key) continue;
					list.Add(entity);
				}
				return list;
			}
		}
		/// <summary>
		/// Left empty because the method has no foreign keys to parent entities.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
		}

		public static InvoicePaymentMethodEntity GetUnknownInvoicePaymentMethod()
		{
			// Matches Description against AppStrings.Unknown and returns null when no method
			// carries that description.
			return MellatraDomainContext.Default.InvoicePaymentMethods.FirstOrDefault(ipm => ipm.Description == AppStrings.Unknown);
		}

		public static InvoicePaymentMethodEntity GetDefaultInvoicePaymentMethod()
		{
			// Returns the first method flagged DefaultPaymentMethod, or null; if several are
			// flagged, the set's enumeration order decides.
			return MellatraDomainContext.Default.InvoicePaymentMethods.FirstOrDefault(ipm => ipm.DefaultPaymentMethod);
		}
	}

public class InvoicePaymentMethodEntityChangeSet : IEntityChangeSet
{
	public InvoicePaymentMethodEntity CurrentEntity { get; set; }
	public InvoicePaymentMethodEntity OriginalEntity { get; set; }

	Entity IEntityChangeSet.CurrentEntity
	{
		get { return this.CurrentEntity; }
		set { this.CurrentEntity = (InvoicePaymentMethodEntity)value; }
	}

	Entity IEntityChangeSet.OriginalEntity
	{
		get { return this.OriginalEntity; }
		set { this.OriginalEntity = (InvoicePaymentMethodEntity)value; }
	}
}

}
