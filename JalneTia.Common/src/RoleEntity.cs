/*
 * Describes a role: an int Id, a name and a set of boolean permission flags. Each setter raises
 * changing and changed only when the value actually changes. StaffMembers collects the staff whose
 * RoleId equals this role's Id by scanning the DomainContext. CheckCanAccessPurchases combines the
 * purchases flag with LanguageHelper.FeatureAvailableForLanguages. The role holds no foreign keys,
 * so there are no parent collections to notify.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;


namespace JalneTia
{
    public class RoleEntity : Entity
    {
        /// <summary>
        /// Unlike the other entities here, the key boxes an int, so code that unboxes it must cast
        /// to int, as StaffMembers does.
        /// </summary>
        public override object Key
        {
            get
            {
                return this.Id;
            }
        }

        
        private int _Id;
        
        [DataMember()]
        [JsonProperty()]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    // Once a DomainContext is set the Id is frozen and any change throws with
                    // Entity.KeyPropertyChangeError, so assign it before attaching.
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
        
        private string _name;
        
        [DataMember()]
        [JsonProperty()]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // String inequality compares contents, so reassigning an equal name raises
                // nothing, while null and an empty string count as different.
                if ((this._name != value))
                {
                    this.RaisePropertyChanging("Name");
                    this._name = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// Each permission flag below follows the same rule: notifications fire only when the bool
        /// flips, so setting true twice raises one pair of events.
        /// </summary>
        private bool _CanAccessTimesheets;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanAccessTimesheets
        {
            get
            {
                return this._CanAccessTimesheets;
            }
            set
            {
                if ((this._CanAccessTimesheets != value))
                {
                    this.RaisePropertyChanging("CanAccessTimesheets");
                    this._CanAccessTimesheets = value;
                    this.RaisePropertyChanged("CanAccessTimesheets");
                }
            }
        }
        
        private bool _CanAccessJobs;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanAccessJobs
        {
            get
            {
                return this._CanAccessJobs;
            }
            set
            {
                if ((this._CanAccessJobs != value))
                {
                    this.RaisePropertyChanging("CanAccessJobs");
                    this._CanAccessJobs = value;
                    this.RaisePropertyChanged("CanAccessJobs");
                }
            }
        }
        
        private bool _CanAccessInvoices;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanAccessInvoices
        {
            get
            {
                return this._CanAccessInvoices;
            }
            set
            {
                if ((this._CanAccessInvoices != value))
                {
                    this.RaisePropertyChanging("CanAccessInvoices");
                    this._CanAccessInvoices = value;
                    this.RaisePropertyChanged("CanAccessInvoices");
                }
            }
        }
        
        private bool _CanAccessEstimates;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanAccessEstimates
        {
            get
            {
                return this._CanAccessEstimates;
            }
            set
            {
                if ((this._CanAccessEstimates != value))
                {
                    this.RaisePropertyChanging("CanAccessEstimates");
                    this._CanAccessEstimates = value;
                    this.RaisePropertyChanged("CanAccessEstimates");
                }
            }
        }
        
        /// <summary>
        /// This is the raw stored flag. CheckCanAccessPurchases adds the language check on top of
        /// it, so the two can disagree.
        /// </summary>
        private bool _CanAccessPurchases;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanAccessPurchases
        {
            get
            {
                return this._CanAccessPurchases;
            }
            set
            {
                if ((this._CanAccessPurchases != value))
                {
                    this.RaisePropertyChanging("CanAccessPurchases");
                    this._CanAccessPurchases = value;
                    this.RaisePropertyChanged("CanAccessPurchases");
                }
            }
        }
        
        private bool _CanAccessReports;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanAccessReports
        {
            get
            {
                return this._CanAccessReports;
            }
            set
            {
                if ((this._CanAccessReports != value))
                {
                    this.RaisePropertyChanging("CanAccessReports");
                    this._CanAccessReports = value;
                    this.RaisePropertyChanged("CanAccessReports");
                }
            }
        }
        
        /// <summary>
        /// A separate flag from CanAccessJobs; nothing in this class ties one to the other.
        /// </summary>
        private bool _CanDispatchJobs;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanDispatchJobs
        {
            get
            {
                return this._CanDispatchJobs;
            }
            set
            {
                if ((this._CanDispatchJobs != value))
                {
                    this.RaisePropertyChanging("CanDispatchJobs");
                    this._CanDispatchJobs = value;
                    this.RaisePropertyChanged("CanDispatchJobs");
                }
            }
        }
        
        private bool _CanTrackStaff;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanTrackStaff
        {
            get
            {
                return this._CanTrackStaff;
            }
            set
            {
                if ((this._CanTrackStaff != value))
                {
                    this.RaisePropertyChanging("CanTrackStaff");
                    this._CanTrackStaff = value;
                    this.RaisePropertyChanged("CanTrackStaff");
                }
            }
        }
        
        private bool _CanAccessSettings;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanAccessSettings
        {
            get
            {
                return this._CanAccessSettings;
            }
            set
            {
                if ((this._CanAccessSettings != value))
                {
                    this.RaisePropertyChanging("CanAccessSettings");
                    this._CanAccessSettings = value;
                    this.RaisePropertyChanged("CanAccessSettings");
                }
            }
        }
        
        /// <summary>
        /// Independent of CanAccessSettings in this class; setting one does not change the other.
        /// </summary>
        private bool _CanAccessStaffSettings;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanAccessStaffSettings
        {
            get
            {
                return this._CanAccessStaffSettings;
            }
            set
            {
                if ((this._CanAccessStaffSettings != value))
                {
                    this.RaisePropertyChanging("CanAccessStaffSettings");
                    this._CanAccessStaffSettings = value;
                    this.RaisePropertyChanged("CanAccessStaffSettings");
                }
            }
        }
        
        private bool _CanAccessPlanAndBilling;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanAccessPlanAndBilling
        {
            get
            {
                return this._CanAccessPlanAndBilling;
            }
            set
            {
                if ((this._CanAccessPlanAndBilling != value))
                {
                    this.RaisePropertyChanging("CanAccessPlanAndBilling");
                    this._CanAccessPlanAndBilling = value;
                    this.RaisePropertyChanged("CanAccessPlanAndBilling");
                }
            }
        }
        
        private bool _CanAccessEnquiries;
        
        [DataMember()]
        [JsonProperty()]
        public bool CanAccessEnquiries
        {
            get
            {
                return this._CanAccessEnquiries;
            }
            set
            {
                if ((this._CanAccessEnquiries != value))
                {
                    this.RaisePropertyChanging("CanAccessEnquiries");
                    this._CanAccessEnquiries = value;
                    this.RaisePropertyChanged("CanAccessEnquiries");
                }
            }
        }

		/// <summary>
		/// Builds a fresh list on each read by scanning every StaffMemberEntity in the context, so
		/// the result is a snapshot.
		/// </summary>
		public System.Collections.Generic.IEnumerable<StaffMemberEntity> StaffMembers
		{
			get
			{
				System.Collections.Generic.List<StaffMemberEntity> result = new System.Collections.Generic.List<StaffMemberEntity>();
				// Requires the role to be attached, since DomainContext is used without a null
				// check.
				foreach (StaffMemberEntity e in this.DomainContext.GetEntitySet<StaffMemberEntity>())
				{
					// Unboxes Key as int, matching the type of Id; members of other roles are
					// skipped.
					if ((e.RoleId != ((int)(this.Key))))
					{
						continue;
					}
					result.Add(e);
				}
				return result;
			}
		}

        /// <summary>
        /// Left empty because a role holds no foreign keys, so there is no parent collection to
        /// notify.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
        }

        /// <summary>
        /// True only when the stored flag is set and the language check passes. The &amp;&amp;
        /// short-circuits, so the helper is not called when the flag is false. Example: with
        /// CanAccessPurchases true and the helper returning false, this gives false while the
        /// property still reads true.
        /// </summary>
        public bool CheckCanAccessPurchases()
        {
            return (CanAccessPurchases && LanguageHelper.FeatureAvailableForLanguages());
        }
    }
}
