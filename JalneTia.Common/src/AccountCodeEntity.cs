/*
 * Holds one account code record as a change-tracked entity: a Guid key, a description, a code, an
 * external id and six boolean flags. Each setter returns early when the value is unchanged.
 * Otherwise it calls RaisePropertyChanging, writes the field and calls RaisePropertyChanged, so
 * listeners get a before-and-after pair only for real changes. The Id doubles as the entity Key
 * and can change only while the entity has no DomainContext. Every public property carries both
 * the Json.NET and the DataContract member attributes, so it takes part in either serializer.
 */
using System;
using JalneTia;

namespace JalneTia
{
	public class AccountCodeEntity : Entity
    {
		private System.Guid _id;
		private string _description;
		private string _code;
		private string _externalId;
		/// <summary>
		/// Backs SupportsPayments; the field name is singular, but notifications use the property
		/// name "SupportsPayments".
		/// </summary>
		private bool _supportsPayment;
		private bool _supportsSales;
		private bool _supportsCIS;
		private bool _supportsPurchases;
		private bool _supportsLabour;
		private bool _supportsProduct;
			
        #region Key
        /// <summary>
        /// Returns the Id boxed as an object, so two entities with the same Guid produce keys that
        /// are equal under Equals.
        /// </summary>
        public override object Key
		{
			get { return this.Id; }
		}
        #endregion Key

        #region Primitive Properties

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Guid Id
		{
			get
			{
				return this._id;
			}
			set
			{
				// Equal values return before the DomainContext check, so assigning the same Guid
				// again is harmless even when attached.
				if ((this._id == value)) return;
				// Once the entity belongs to a DomainContext its key is fixed, and any real change
				// throws with Entity.KeyPropertyChangeError.
				if (this.DomainContext != null)
				{
					throw new System.Exception(Entity.KeyPropertyChangeError);
				}
				this.RaisePropertyChanging("Id");
				this._id = value;
				this.RaisePropertyChanged("Id");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string Description
		{
			get
			{
				return this._description;
			}
			set
			{
				// Strings compare by value here, but null and empty differ, so switching between
				// them still raises both notifications.
				if ((this._description == value)) return;
				this.RaisePropertyChanging("Description");
				this._description = value;
				this.RaisePropertyChanged("Description");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string Code
		{
			get
			{
				return this._code;
			}
			set
			{
				if ((this._code == value)) return;
				this.RaisePropertyChanging("Code");
				this._code = value;
				this.RaisePropertyChanged("Code");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string ExternalId
		{
			get
			{
				return this._externalId;
			}
			set
			{
				if ((this._externalId == value)) return;
				this.RaisePropertyChanging("ExternalId");
				this._externalId = value;
				this.RaisePropertyChanged("ExternalId");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool SupportsPayments
		{
			get
			{
				return this._supportsPayment;
			}
			set
			{
				if ((this._supportsPayment == value)) return;
				this.RaisePropertyChanging("SupportsPayments");
				this._supportsPayment = value;
				this.RaisePropertyChanged("SupportsPayments");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool SupportsSales
		{
			get
			{
				return this._supportsSales;
			}
			set
			{
				if ((this._supportsSales == value)) return;
				this.RaisePropertyChanging("SupportsSales");
				this._supportsSales = value;
				this.RaisePropertyChanged("SupportsSales");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool SupportsCIS
		{
			get
			{
				return this._supportsCIS;
			}
			set
			{
				if ((this._supportsCIS == value)) return;
				this.RaisePropertyChanging("SupportsCIS");
				this._supportsCIS = value;
				this.RaisePropertyChanged("SupportsCIS");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool SupportsPurchases
		{
			get
			{
				return this._supportsPurchases;
			}
			set
			{
				if ((this._supportsPurchases == value)) return;
				this.RaisePropertyChanging("SupportsPurchases");
				this._supportsPurchases = value;
				this.RaisePropertyChanged("SupportsPurchases");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool SupportsLabour
		{
			get
			{
				return this._supportsLabour;
			}
			set
			{
				if ((this._supportsLabour == value)) return;
				this.RaisePropertyChanging("SupportsLabour");
				this._supportsLabour = value;
				this.RaisePropertyChanged("SupportsLabour");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool SupportsProduct
		{
			get
			{
				return this._supportsProduct;
			}
			set
			{
				if ((this._supportsProduct == value)) return;
				this.RaisePropertyChanging("SupportsProduct");
				this._supportsProduct = value;
				this.RaisePropertyChanged("SupportsProduct");
			}
		}
        #endregion Primitive Properties

        #region Parent Change Notifications
        /// <summary>
        /// Deliberately empty: unlike FormEntity.JobId, no property of this type points at a parent
        /// whose collection would need notifying.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
        }
        #endregion Parent Change Notifications
    }
}
