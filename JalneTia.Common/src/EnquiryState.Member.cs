using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

/// <summary>
/// Mellatra business entity for EnquiryStateEntity.
/// </summary>
namespace JalneTia
{
    /// <summary>
    /// Enquiry state record keyed by a Guid; it holds no links to other records, so it has no
    /// parent lists to notify.
    /// </summary>
    public class EnquiryStateEntity : Entity
    {
        /// <summary>
        /// Gets the Key for the entity, which is the value of the Id property.
        /// </summary>
        public override object Key
        {
            get
            {
                return this.Id;
            }
        }

        private Guid _Id;
        /// <summary>
        /// Primary key
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if (this._Id != value)
                {
                    // The key is fixed once the record is in a DomainContext, because the context
                    // finds records by key; changing it there throws.
                    if (this.DomainContext != null)
                    {
                        throw new Exception(KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        private string _Description;
        /// <summary>
        /// Description
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                if (this._Description != value)
                {
                    this.RaisePropertyChanging("Description");
                    this._Description = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Raises parent collection change notifications for all reference properties.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
        }
    }
}
