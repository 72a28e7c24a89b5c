/*
 * Stores one file attached to an enquiry: its name, size, type id and content, plus a nullable
 * foreign key to its EnquiryEntity. The raw bytes in Data are mirrored into DataBase64String,
 * which carries the JsonProperty and DataMember attributes that Data lacks. The Enquiry navigation
 * property resolves and writes EnquiryId through the shared DomainContext, following the same
 * rules as the navigation properties on EnquiryEntity.
 */
using System;
using Newtonsoft.Json;

namespace JalneTia
{
    public class EnquiryAttachmentEntity : Entity, IAttachmentEntity
    {
        public EnquiryAttachmentEntity()
        {}

        public string TemporaryPath { get; set; }

        /// <summary>
        /// Always DownloadableAttachmentType.Enquiry, whatever the instance holds.
        /// </summary>
        public DownloadableAttachmentType DownloadableAttachmentType
        {
            get { return DownloadableAttachmentType.Enquiry; }
        }

        public override object Key => Id;

        private System.Guid _Id;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public System.Guid Id
        {
            get { return _Id; }
    	    set
    	    {
                if (_Id != value)
                {
                    if (DomainContext != null)
                        throw new System.Exception(KeyPropertyChangeError);

                    RaisePropertyChanging("Id");
                    _Id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        private string _FileName;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string FileName
        {
            get { return _FileName; }
    	    set
    	    {
                if (_FileName != value)
                {
                    RaisePropertyChanging("FileName");
                    _FileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }

        private byte[] _data;

        public byte[] Data
        {
            get { return _data; }
            // Unlike the other setters, this runs on every assignment, even with equal content,
            // and raises only a changed notification for Data. For example, bytes 1, 2, 3 give
            // DataBase64String "AQID", and null gives null. The mirror works one way: setting
            // DataBase64String directly leaves Data unchanged.
            set
            {
                _data = value;
                DataBase64String = value == null ? null : Convert.ToBase64String(value);
                RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// This is the serialized form of Data; Data itself has no serialization attributes.
        /// </summary>
        [JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string DataBase64String { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }

        private int? _FileSize;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public int? FileSize
        {
            get { return _FileSize; }
    	    set
    	    {
                if (_FileSize != value)
                {
                    RaisePropertyChanging("FileSize");
                    _FileSize = value;
                    RaisePropertyChanged("FileSize");
                }
            }
        }

        private int _EnquiryAttachmentTypeId;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public int EnquiryAttachmentTypeId
        {
            get { return _EnquiryAttachmentTypeId; }
    	    set
    	    {
                if (_EnquiryAttachmentTypeId != value)
                {
                    RaisePropertyChanging("EnquiryAttachmentTypeId");
                    _EnquiryAttachmentTypeId = value;
                    RaisePropertyChanged("EnquiryAttachmentTypeId");
                }
            }
        }

        private System.Guid? _EnquiryId;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public System.Guid? EnquiryId
        {
            get { return _EnquiryId; }
    	    set
    	    {
                // Notifications fire for both EnquiryId and Enquiry, so bindings on either
                // refresh.
                if (_EnquiryId != value)
                {
                    if (DomainContext != null)
                         DomainContext.FindEntityByKey(typeof(EnquiryEntity), _EnquiryId);
                    if (DomainContext != null)
                         DomainContext.FindEntityByKey(typeof(EnquiryEntity), value);

                    RaisePropertyChanging(nameof(EnquiryId));
                    RaisePropertyChanging(nameof(Enquiry));
                    _EnquiryId = value;
                    RaisePropertyChanged(nameof(EnquiryId));
                    RaisePropertyChanged(nameof(Enquiry));
                }
            }
        }

        /// <summary>
        /// Returns null when the entity is detached or EnquiryId is null.
        /// </summary>
        public EnquiryEntity Enquiry
        {
            get
            {
                if (DomainContext == null || !EnquiryId.HasValue)
                    return null;
                else
                    return DomainContext.FindEntityByEntityKey<EnquiryEntity>(new EntityKey(typeof(EnquiryEntity), EnquiryId));
            }
            // A non-null value must share this entity's non-null DomainContext, or it throws
            // NavigationPropertyDomainContextError. Null clears EnquiryId.
            set
            {
                if (Enquiry != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                            throw new System.Exception(NavigationPropertyDomainContextError);

                        EnquiryId = (System.Guid?)value.Key;
                    }
                    else
                        EnquiryId = null;

                    RaisePropertyChanged("Enquiry");
                }
            }
        }

        /// <summary>
        /// Defaults to true for every new instance.
        /// </summary>
        [JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool PreviewAvailable { get; set; } = true;
    }
}
