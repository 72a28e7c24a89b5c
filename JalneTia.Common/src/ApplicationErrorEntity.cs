/*
 * Holds one recorded application error, optionally linked to a login and a company by nullable
 * Guid ids. Every setter returns early on an unchanged value and otherwise raises PropertyChanging
 * before the field write and PropertyChanged after it. The Login and Company navigation properties
 * hold no state of their own: they resolve the stored ids through the attached DomainContext, and
 * on assignment they write the ids back. Each id setter looks up the old and new parent entities
 * and notifies their ApplicationErrors property around the change. A detached entity can change
 * its Id freely, but its navigation reads give null and its navigation writes of a non-null value
 * throw.
 */
using System;
using System.Collections.Generic;
using JalneTia;

namespace JalneTia
{
	public class ApplicationErrorEntity : Entity
    {
		/// <summary>
		/// Backing field for Key, so it identifies this error in the DomainContext and must stay
		/// fixed once attached.
		/// </summary>
		private System.Guid _Id;
		private System.Nullable<System.Guid> _LoginId;
		private System.Nullable<System.Guid> _CompanyId;
		private int _ClientType;
		private string _ClientInfo;
		private string _Message;
		private string _StackTrace;
		private System.DateTime _OccurredAt;
			
        #region Key
        /// <summary>
        /// Returns the Guid boxed, which is the value that key lookups and EntityKey comparisons
        /// see.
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
				return this._Id;
			}
			set
			{
				// The equality check runs before the context check, so assigning the current Id to
				// an attached entity does nothing instead of throwing.
				if ((this._Id == value)) return;
				// Key cannot change once attached to a DomainContext.
				if (this.DomainContext != null)
				{
					throw new System.Exception(Entity.KeyPropertyChangeError);
				}
				this.RaisePropertyChanging("Id");
				this._Id = value;
				this.RaisePropertyChanged("Id");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Nullable<System.Guid> LoginId
		{
			get
			{
				return this._LoginId;
			}
			set
			{
				// Null and a value equal to the default are treated as different.
				if ((this._LoginId.GetValueOrDefault() == value.GetValueOrDefault()) && (this._LoginId.HasValue == value.HasValue)) return;
				// Old and new logins are fetched before the write so both ApplicationErrors
				// collections get notified.
				Entity oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(LoginEntity), this._LoginId) : null;
				// When the entity is detached, both parents are null and only this entity's own
				// notifications fire. Moving an attached error from login A to login B gives A and
				// B each an ApplicationErrors Changing before the write and a Changed after it.
				Entity newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(LoginEntity), value) : null;
				// Changing notifications precede the write; changed ones follow it.
				this.RaisePropertyChanging("LoginId");
				this.RaisePropertyChanging("Login");
                if (oldParent != null)
                    oldParent.RaisePropertyChanging("ApplicationErrors");
                if (newParent != null)
                    newParent.RaisePropertyChanging("ApplicationErrors");
                this._LoginId = value;
				this.RaisePropertyChanged("LoginId");
				this.RaisePropertyChanged("Login");
                if (oldParent != null)
                    oldParent.RaisePropertyChanged("ApplicationErrors");
                if (newParent != null)
                    newParent.RaisePropertyChanged("ApplicationErrors");
            }
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Nullable<System.Guid> CompanyId
		{
			get
			{
				return this._CompanyId;
			}
			set
			{
				// Clearing runs the full notification path, because the values differ in HasValue
				// even though both give Guid.Empty from GetValueOrDefault. For example, null to
				// Guid.Empty counts as a change, while null to null returns early.
				if ((this._CompanyId.GetValueOrDefault() == value.GetValueOrDefault()) && (this._CompanyId.HasValue == value.HasValue)) return;
				// Old and new companies are fetched before the write so both ApplicationErrors
				// collections get notified.
				Entity oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CompanyEntity), this._CompanyId) : null;
				// A parent that the lookup does not find stays null and is skipped in both
				// notification rounds below.
				Entity newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CompanyEntity), value) : null;
				this.RaisePropertyChanging("CompanyId");
				this.RaisePropertyChanging("Company");
                if (oldParent != null)
                    oldParent.RaisePropertyChanging("ApplicationErrors");
                if (newParent != null)
                    newParent.RaisePropertyChanging("ApplicationErrors");
                this._CompanyId = value;
				this.RaisePropertyChanged("CompanyId");
				this.RaisePropertyChanged("Company");
                if (oldParent != null)
                    oldParent.RaisePropertyChanged("ApplicationErrors");
                if (newParent != null)
                    newParent.RaisePropertyChanged("ApplicationErrors");
            }
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public int ClientType
		{
			get
			{
				return this._ClientType;
			}
			set
			{
				if ((this._ClientType == value)) return;
				this.RaisePropertyChanging("ClientType");
				this._ClientType = value;
				this.RaisePropertyChanged("ClientType");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string ClientInfo
		{
			get
			{
				return this._ClientInfo;
			}
			set
			{
				if ((this._ClientInfo == value)) return;
				this.RaisePropertyChanging("ClientInfo");
				this._ClientInfo = value;
				this.RaisePropertyChanged("ClientInfo");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string Message
		{
			get
			{
				return this._Message;
			}
			set
			{
				if ((this._Message == value)) return;
				this.RaisePropertyChanging("Message");
				this._Message = value;
				this.RaisePropertyChanged("Message");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string StackTrace
		{
			get
			{
				return this._StackTrace;
			}
			set
			{
				if ((this._StackTrace == value)) return;
				this.RaisePropertyChanging("StackTrace");
				this._StackTrace = value;
				this.RaisePropertyChanged("StackTrace");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.DateTime OccurredAt
		{
			get
			{
				return this._OccurredAt;
			}
			set
			{
				if ((this._OccurredAt == value)) return;
				this.RaisePropertyChanging("OccurredAt");
				this._OccurredAt = value;
				this.RaisePropertyChanged("OccurredAt");
			}
		}
        #endregion Primitive Properties

        #region Navigation Properties
        public CompanyEntity Company
		{
			get
			{
				// A null CompanyId or a detached entity gives no company.
				if (((this.DomainContext == null) 
							|| (this.CompanyId == null)))
				{
					return null;
				}
				return this.DomainContext.FindEntityByEntityKey<CompanyEntity>(new EntityKey(typeof(CompanyEntity), this.CompanyId));
			}
			set
			{
				// The comparison is against the company currently resolved from CompanyId, so
				// assigning null when none resolves returns before any check or write.
				if ((this.Company == value)) return;
				if ((value != null))
				{
					// The company must live in this entity's own context.
					if (((value.DomainContext == null) 
								|| ((this.DomainContext == null) 
								|| (value.DomainContext != this.DomainContext))))
					{
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					}
					// The CompanyId setter raises the CompanyId and Company notifications and
					// updates both companies' ApplicationErrors before the final Company
					// notification below.
					this.CompanyId = ((System.Nullable<System.Guid>)(value.Key));
				}
				else
				{
					// Clearing the company sets CompanyId to null, not an empty Guid.
					this.CompanyId = default(System.Nullable<System.Guid>);
				}
				// Runs after either branch, so subscribers get one more Company change after those
				// raised by the CompanyId setter.
				this.RaisePropertyChanged("Company");
			}
		}
		
		public LoginEntity Login
		{
			get
			{
				// A null LoginId or a detached entity gives no login.
				if (((this.DomainContext == null) 
							|| (this.LoginId == null)))
				{
					return null;
				}
				return this.DomainContext.FindEntityByEntityKey<LoginEntity>(new EntityKey(typeof(LoginEntity), this.LoginId));
			}
			set
			{
				// Re-assigning the login that already resolves returns early, even when this
				// entity is detached.
				if ((this.Login == value)) return;
				if ((value != null))
				{
					if (((value.DomainContext == null) 
								|| ((this.DomainContext == null) 
								|| (value.DomainContext != this.DomainContext))))
					{
						// Thrown before LoginId is touched, so a rejected assignment leaves the
						// link unchanged.
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					}
					// The link is stored only as LoginId, whose setter raises the notifications.
					this.LoginId = ((System.Nullable<System.Guid>)(value.Key));
				}
				else
				{
					// Writes null rather than an empty Guid, which the getter above reads as no
					// login.
					this.LoginId = default(System.Nullable<System.Guid>);
				}
				this.RaisePropertyChanged("Login");
			}
		}
        #endregion Navigation Properties

        #region Parent Change Notifications
        /// <summary>
        /// Tells the current login and company that their ApplicationErrors collections changed.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			// Passes the stored ids as they are, including null, so the login and company resolved
			// from those ids receive the ApplicationErrors notification.
			this.RaiseParentCollectionChanged(context, this._LoginId, typeof(LoginEntity), "ApplicationErrors");
			this.RaiseParentCollectionChanged(context, this._CompanyId, typeof(CompanyEntity), "ApplicationErrors");
        }
        #endregion Parent Change Notifications
    }
}
