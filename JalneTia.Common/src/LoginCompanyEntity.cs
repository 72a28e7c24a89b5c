/*
 * Links one login to one company through a pair of Guid foreign keys, acting as the join row
 * between LoginEntity and CompanyEntity. Setting either key first looks up the old and new parent
 * in the DomainContext. It then raises changing events on this row and on each parent's
 * LoginCompanies list, writes the field, and raises the changed events in the same order. The
 * Login and Company properties look up their parents from the keys on each read and write back
 * through the key setters. They refuse parents that have no context or belong to a different one.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Mellatra.Core;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Only keys are stored, never parent references, so a row with no DomainContext returns null
    /// for both Login and Company.
    /// </summary>
    public class LoginCompanyEntity : Entity
    {
        private System.Guid _LoginId;
        private System.Guid _Id;
        private System.Guid _CompanyId;
        
        public override object Key
        {
            get
            {
                // Returns Id boxed, so the context can find this row by key.
                return Id;
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid LoginId
        {
            get
            {
                return this._LoginId;
            }
            set
            {
                if ((this._LoginId != value))
                {
                    // Both parents are looked up before the field changes, because the old key is
                    // needed to find the old login. With no DomainContext both are null, and only
                    // this row's own events fire.
                    Entity oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(LoginEntity), this._LoginId);
                    Entity newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(LoginEntity), value);
                    // Login is announced together with LoginId because its getter is derived from
                    // that key. Moving a row from login A to login B notifies the LoginCompanies
                    // list of both A and B, with changing events before the write and changed
                    // events after it.
                    this.RaisePropertyChanging("LoginId");
                    this.RaisePropertyChanging("Login");
                    if ((oldParent != null))
                    {
                        oldParent.RaisePropertyChanging("LoginCompanies");
                    }
                    if ((newParent != null))
                    {
                        newParent.RaisePropertyChanging("LoginCompanies");
                    }
                    this._LoginId = value;
                    this.RaisePropertyChanged("LoginId");
                    this.RaisePropertyChanged("Login");
                    if ((oldParent != null))
                    {
                        oldParent.RaisePropertyChanged("LoginCompanies");
                    }
                    if ((newParent != null))
                    {
                        newParent.RaisePropertyChanged("LoginCompanies");
                    }
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    // The key cannot change once the row is attached to a DomainContext, because
                    // lookups by key depend on it. Set Id before attaching; setting the same value
                    // again never throws.
                    if ((this.DomainContext != null))
                    {
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid CompanyId
        {
            get
            {
                return this._CompanyId;
            }
            set
            {
                if ((this._CompanyId != value))
                {
                    // Same pattern as LoginId, against CompanyEntity. Both kinds of parent expose
                    // a list named LoginCompanies, so a company and a login each see this row in
                    // their own list.
                    Entity oldParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(CompanyEntity), this._CompanyId);
                    Entity newParent = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(CompanyEntity), value);
                    this.RaisePropertyChanging("CompanyId");
                    this.RaisePropertyChanging("Company");
                    if ((oldParent != null))
                    {
                        oldParent.RaisePropertyChanging("LoginCompanies");
                    }
                    if ((newParent != null))
                    {
                        newParent.RaisePropertyChanging("LoginCompanies");
                    }
                    this._CompanyId = value;
                    this.RaisePropertyChanged("CompanyId");
                    this.RaisePropertyChanged("Company");
                    if ((oldParent != null))
                    {
                        oldParent.RaisePropertyChanged("LoginCompanies");
                    }
                    if ((newParent != null))
                    {
                        newParent.RaisePropertyChanged("LoginCompanies");
                    }
                }
            }
        }
        
        public CompanyEntity Company
        {
            get
            {
                // Returns null when detached or when CompanyId is Guid.Empty, which is the value
                // the setter writes when the company is cleared.
                if ((this.DomainContext == null) 
                            || (this.CompanyId == default(System.Guid)))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<CompanyEntity>(new EntityKey(typeof(CompanyEntity), this.CompanyId));
            }
            set
            {
                // Compares against the company the getter finds now, so assigning the same entity
                // again does nothing.
                if ((this.Company != value))
                {
                    if ((value != null))
                    {
                        // The new company must belong to the same DomainContext as this row.
                        // Otherwise an exception is thrown before CompanyId changes.
                        if (((value.DomainContext == null) 
                                    || ((this.DomainContext == null) 
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // The cast expects the company's Key to be a boxed Guid. The CompanyId
                        // setter raises the Company event, and it is raised once more below.
                        this.CompanyId = ((System.Guid)(value.Key));
                    }
                    else
                    {
                        this.CompanyId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("Company");
                }
            }
        }
        
        public LoginEntity Login
        {
            get
            {
                if ((this.DomainContext == null) 
                            || (this.LoginId == default(System.Guid)))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<LoginEntity>(new EntityKey(typeof(LoginEntity), this.LoginId));
            }
            set
            {
                // Same rules as Company: no change when the value is the same, a same-context
                // check for non-null values, and Guid.Empty on clear.
                if ((this.Login != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null) 
                                    || ((this.DomainContext == null) 
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.LoginId = ((System.Guid)(value.Key));
                    }
                    else
                    {
                        this.LoginId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("Login");
                }
            }
        }

        /// <summary>
        /// Notifies the LoginCompanies list on both the login and the company, using the current
        /// key fields and the context passed in.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, this._LoginId, typeof(LoginEntity), "LoginCompanies");
            this.RaiseParentCollectionChanged(context, this._CompanyId, typeof(CompanyEntity), "LoginCompanies");
        }
        
    }

	/// <summary>
	/// Pairs the current and the original state of one login-company row for change tracking.
	/// </summary>
	public class LoginCompanyEntityChangeSet : IEntityChangeSet
    {
	    public LoginCompanyEntity CurrentEntity { get; set; }
        
	    public LoginCompanyEntity OriginalEntity { get; set; }
        
	    Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return CurrentEntity;
            }
            set
            {
                // Casts to LoginCompanyEntity, so assigning any other Entity type through the
                // interface throws InvalidCastException.
                CurrentEntity = (LoginCompanyEntity)value;
            }
        }
        
	    Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return OriginalEntity;
            }
            set
            {
                OriginalEntity = (LoginCompanyEntity)value;
            }
        }
        
    }

}
