/*
 * Represents a saved email template as an entity with a Guid key and change-notifying fields:
 * description, CC, BCC, subject, plain and formatted body, and an archive flag. Each setter raises
 * changing, assigns the value, then raises changed, and does nothing when the value is equal.
 * Nested metadata supplies the validation rules. EmailParams reads Subject, FormattedBody, CC and
 * BCC from this entity.
 */
using Newtonsoft.Json;

namespace JalneTia
{
    [Metadata(typeof(EmailTemplateEntityMetadata))]
    public class EmailTemplateEntity : Entity
    {
        /// <summary>
        /// A new instance gets a fresh Guid and starts with empty strings rather than null, and is
        /// not archived.
        /// </summary>
        public EmailTemplateEntity()
        {
            _Id = System.Guid.NewGuid();
            _Description = string.Empty;
            _CC = string.Empty;
            _BCC = string.Empty;
            _Subject = string.Empty;
            _Body = string.Empty;
            _FormattedBody = string.Empty;
            _IsArchived = false;
        }

        /// <summary>
        /// True only while EntityState is Added.
        /// </summary>
        public bool IsNew
        {
            get { return EntityState == EntityState.Added; }
        }

        public override object Key => Id;

        private System.Guid _Id;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public System.Guid Id
        {
            get { return _Id; }
    	    // The key can change only while DomainContext is null. Once the entity is attached,
    	    // any different value throws with KeyPropertyChangeError. Assigning the same value
    	    // does nothing.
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

        private string _Description;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string Description
        {
            get { return _Description; }
    	    set
    	    {
                if (_Description != value)
                {
                    RaisePropertyChanging("Description");
                    _Description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        private string _CC;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string CC
        {
            get { return _CC; }
    	    set
    	    {
                if (_CC != value)
                {
                    RaisePropertyChanging("CC");
                    _CC = value;
                    RaisePropertyChanged("CC");
                }
            }
        }

        private string _BCC;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string BCC
        {
            get { return _BCC; }
    	    set
    	    {
                if (_BCC != value)
                {
                    RaisePropertyChanging("BCC");
                    _BCC = value;
                    RaisePropertyChanged("BCC");
                }
            }
        }

        private string _Subject;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string Subject
        {
            get { return _Subject; }
    	    set
    	    {
                if (_Subject != value)
                {
                    RaisePropertyChanging("Subject");
                    _Subject = value;
                    RaisePropertyChanged("Subject");
                }
            }
        }

        private string _Body;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string Body
        {
            get { return _Body; }
    	    set
    	    {
                if (_Body != value)
                {
                    RaisePropertyChanging("Body");
                    _Body = value;
                    RaisePropertyChanged("Body");
                }
            }
        }

        private string _FormattedBody;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string FormattedBody
        {
            get { return _FormattedBody; }
    	    set
    	    {
                if (_FormattedBody != value)
                {
                    RaisePropertyChanging("FormattedBody");
                    _FormattedBody = value;
                    RaisePropertyChanged("FormattedBody");
                }
            }
        }

        private bool _IsArchived;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public bool IsArchived
        {
            get { return _IsArchived; }
    	    set
    	    {
                if (_IsArchived != value)
                {
                    RaisePropertyChanging("IsArchived");
                    _IsArchived = value;
                    RaisePropertyChanged("IsArchived");
                }
            }
        }

        /// <summary>
        /// The empty override means this entity raises no notifications to parent collections.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        { }

        /// <summary>
        /// Body and FormattedBody have no entries here, so they carry no declared rules. The
        /// Subject limit of 100 matches the Length attribute on EmailParams.Subject.
        /// </summary>
        public class EmailTemplateEntityMetadata
        {
            [Description(typeof(AppStrings), "TemplateName")]
            [ValueRequired]
            [Length(50)]
            public string Description { get; set; }

            [Description(typeof(AppStrings), "Cc")]
            [MultipleEmails(10, 70)]
            public string CC { get; set; }

            [Description(typeof(AppStrings), "Bcc")]
            [MultipleEmails(10, 70)]
            public string BCC { get; set; }

            [Description(typeof(AppStrings), "Subject")]
            [ValueRequired]
            [Length(100)]
            public string Subject { get; set; }
        }
    }
}
