/*
 * Holds one password-reset request as a change-tracked entity, linked to a login by the LoginId
 * Guid. Setting LoginId brackets the write with changing and changed notifications on this entity
 * and on the PasswordResetRequests collection of the old and the new LoginEntity. The Login
 * navigation property reads and writes that key through the shared DomainContext, and
 * PasswordResetRequestEntityChangeSet pairs a current and an original instance for
 * IEntityChangeSet.
 */
using Newtonsoft.Json;
using Mellatra.Core;
using System;
using System.Runtime.Serialization;

namespace JalneTia
{
    /// <summary>
    /// Stores requests to reset logins passwords.
    /// </summary>
    public partial class PasswordResetRequestEntity : Entity
    {

        #region Primitive Properties

        public override object Key
        {
            get { return this.Id; }
        }


        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid LoginId
        {
            get { return this._LoginId; }
            set
            {
                if ((this._LoginId != value))
                {
                    // The old and new logins are both found before the write, because the old one
                    // can only be located with the key still held in _LoginId. A detached request
                    // skips both lookups.
                    Entity _LoginIdEntity = (DomainContext != null) ? DomainContext.FindEntityByKey(typeof(LoginEntity), _LoginId) : null;
                    Entity valueEntity = (DomainContext != null) ? DomainContext.FindEntityByKey(typeof(LoginEntity), value) : null;
                    this.RaisePropertyChanging("LoginId");
                    this.RaisePropertyChanging("Login");
                    if (_LoginIdEntity != null) 
                    { 
                        _LoginIdEntity.RaisePropertyChanging("PasswordResetRequests");
                    }
                    if (valueEntity != null) 
                    { 
                        valueEntity.RaisePropertyChanging("PasswordResetRequests");
                    }
                    this._LoginId = value;
                    this.RaisePropertyChanged("LoginId");
                    this.RaisePropertyChanged("Login");
                    if (_LoginIdEntity != null) 
                    { 
                        _LoginIdEntity.RaisePropertyChanged("PasswordResetRequests");
                    }
                    if (valueEntity != null) 
                    { 
                        valueEntity.RaisePropertyChanged("PasswordResetRequests");
                    }
                }
            }
        }
        private global::System.Guid _LoginId;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid Id
        {
            get { return this._Id; }
            set
            {
                if ((this._Id != value))
                {
                    // The Id can change only while the request is detached. With a DomainContext
                    // set, any new value throws with KeyPropertyChangeError.
                    if ((this.DomainContext != null))
                    {
                        throw new global::System.Exception(global::JalneTia.Entity.KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        private global::System.Guid _Id;


        #endregion

        /// <summary>
        /// Gets or sets the Login entity related to this PasswordResetRequest entity.
        /// </summary>
        public LoginEntity Login
        {
            get
            {
                // Guid.Empty is the "no login" value, playing the role that 0 plays for integer
                // keys. With it, or without a context, the getter returns null.
                if (((this.DomainContext == null) 
                            || (this.LoginId == default(global::System.Guid))))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<global::JalneTia.LoginEntity>(new global::JalneTia.EntityKey(typeof(global::JalneTia.LoginEntity), this.LoginId));
            }
            set
            {
                if ((this.Login != value))
                {
                    if ((value != null))
                    {
                        // The login must share this request's DomainContext. Otherwise
                        // NavigationPropertyDomainContextError is thrown and LoginId is left
                        // unchanged.
                        if (((value.DomainContext == null) 
                                    || ((this.DomainContext == null) 
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new global::System.Exception(global::JalneTia.Entity.NavigationPropertyDomainContextError);
                        }
                        // Unboxes the login's key as a Guid, so LoginEntity must key on a Guid.
                        // The LoginId setter then raises the collection notifications.
                        this.LoginId = ((global::System.Guid)(value.Key));
                    }
                    else
                    {
                        // Clearing the link writes Guid.Empty, which the getter reads back as
                        // null.
                        this.LoginId = default(global::System.Guid);
                    }
                    this.RaisePropertyChanged("Login");
                }
            }
        }

        /// <summary>
        /// Called by AttachAsOriginal and DeleteEntity to raise change notifications for collections.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Handle _LoginId value as a change on the parent collection of the _LoginId value.


            RaiseParentCollectionChanged(context, this._LoginId, typeof(LoginEntity), "PasswordResetRequests");

        }
    }

    /// <summary>
    /// Holds the current and original request. The explicit interface setters cast, so a different
    /// Entity subtype throws InvalidCastException.
    /// </summary>
    public class PasswordResetRequestEntityChangeSet : IEntityChangeSet
    {
        public PasswordResetRequestEntity CurrentEntity { get; set; }
        public PasswordResetRequestEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return this.CurrentEntity; }
            set { this.CurrentEntity = (PasswordResetRequestEntity)value; }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return this.OriginalEntity; }
            set { this.OriginalEntity = (PasswordResetRequestEntity)value; }
        }
    }
}
