/*
 * Links one invoice to one job by holding both keys as Guids, acting as the join row between
 * InvoiceEntity and JobEntity. When the entity is attached to a DomainContext, the Invoice and Job
 * properties resolve the keys by lookup. Changing either key raises changing and changed
 * notifications on this entity and on the InvoiceJobs collections of the old and new parents.
 * Setting a navigation property only writes the matching key, so the key setters carry all of the
 * notification logic, and Id cannot change once the entity belongs to a context.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JalneTia.Common;

namespace JalneTia
{
    public class InvoiceJobEntity : Entity
    {
        /// <summary>
        /// Identity used by the DomainContext for lookups; it is the Id Guid, boxed as object.
        /// </summary>
        public override object Key
        {
            get { return this.Id; }
        }


        #region InvoiceId

        private System.Guid _InvoiceId;
        [JsonProperty]
        [DataMember]
        public System.Guid InvoiceId
        {
            get
            {
                return _InvoiceId;
            }
            set
            {
                // Both parents are resolved up front so that every Changing event fires before the
                // field is written and every Changed event after it, for this entity's InvoiceId
                // and Invoice and for each parent's InvoiceJobs collection; when detached both
                // parents are null and only this entity is notified.
                if (_InvoiceId != value)
                {
                    var oldValue = _InvoiceId;
                    var oldParent = this.DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(InvoiceEntity), oldValue);
                    var newParent = this.DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(InvoiceEntity), value);
                    this.RaisePropertyChanging("InvoiceId");
                    this.RaisePropertyChanging("Invoice");
                    if (oldParent != null) oldParent.RaisePropertyChanging("InvoiceJobs");
                    if (newParent != null) newParent.RaisePropertyChanging("InvoiceJobs");
                    _InvoiceId = value;
                    this.RaisePropertyChanged("InvoiceId");
                    RaisePropertyChanged("Invoice");
                    if (oldParent != null) oldParent.RaisePropertyChanged("InvoiceJobs");
                    if (newParent != null) newParent.RaisePropertyChanged("InvoiceJobs");
                }
            }
        }


        #endregion

        #region Id

        private System.Guid _Id;
        [JsonProperty]
        [DataMember]
        public System.Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    // Once attached, the key identifies this entity inside the DomainContext, so
                    // changing it throws; a detached entity may be given any Id.
                    if (this.DomainContext != null)
                    {
                        throw new Exception(KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    _Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }


        #endregion

        #region JobId

        private System.Guid _JobId;
        [JsonProperty]
        [DataMember]
        public System.Guid JobId
        {
            get
            {
                return _JobId;
            }
            set
            {
                if (_JobId != value)
                {
                    // Same pattern as InvoiceId: the old and new JobEntity parents both get
                    // InvoiceJobs notifications around the write.
                    var oldValue = _JobId;
                    var oldParent = this.DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(JobEntity), oldValue);
                    var newParent = this.DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(JobEntity), value);
                    this.RaisePropertyChanging("JobId");
                    this.RaisePropertyChanging("Job");
                    if (oldParent != null) oldParent.RaisePropertyChanging("InvoiceJobs");
                    if (newParent != null) newParent.RaisePropertyChanging("InvoiceJobs");
                    _JobId = value;
                    this.RaisePropertyChanged("JobId");
                    RaisePropertyChanged("Job");
                    if (oldParent != null) oldParent.RaisePropertyChanged("InvoiceJobs");
                    if (newParent != null) newParent.RaisePropertyChanged("InvoiceJobs");
                }
            }
        }


        #endregion

        public InvoiceEntity Invoice
        {
            get
            {
                // Returns null when detached or when InvoiceId is the empty Guid, which this class
                // uses for no invoice; otherwise the invoice is looked up by key in the context.
                if (this.DomainContext == null)
                {
                    return null;
                }
                if (this.InvoiceId == default(System.Guid))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<InvoiceEntity>(new EntityKey(typeof(InvoiceEntity), this.InvoiceId));
            }
            set
            {
                if (this.Invoice != value)
                {
                    if (value != null)
                    {
                        // A non-null invoice must belong to this same DomainContext, and a
                        // detached entity on either side also throws; the assignment then goes
                        // through InvoiceId, whose setter raises the notifications.
                        if ((value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext))
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }

                        this.InvoiceId = (System.Guid)value.Key;
                    }
                    else
                    {
                        // Clearing the navigation writes the empty Guid, which the getter reads
                        // back as null.
                        this.InvoiceId = default(System.Guid);
                    }

                    this.RaisePropertyChanged("Invoice");
                }
            }
        }
        public JobEntity Job
        {
            get
            {
                // Same rules as Invoice: null when detached or when JobId is the empty Guid.
                if (this.DomainContext == null)
                {
                    return null;
                }
                if (this.JobId == default(System.Guid))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), this.JobId));
            }
            set
            {
                if (this.Job != value)
                {
                    if (value != null)
                    {
                        // The job must share this entity's DomainContext; the key is written
                        // through JobId so its notifications fire.
                        if ((value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext))
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }

                        this.JobId = (System.Guid)value.Key;
                    }
                    else
                    {
                        this.JobId = default(System.Guid);
                    }

                    this.RaisePropertyChanged("Job");
                }
            }
        }

        /// <summary>
        /// Tells each parent, an invoice and a job, that its InvoiceJobs collection involves this
        /// row, reading the key fields directly.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            RaiseParentCollectionChanged(context, _InvoiceId, typeof(InvoiceEntity), "InvoiceJobs");
            RaiseParentCollectionChanged(context, _JobId, typeof(JobEntity), "InvoiceJobs");
        }
    }
}
