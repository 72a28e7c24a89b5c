/*
 * Holds one staff member's preference flags, linked to a StaffMemberEntity by StaffMemberId and
 * resolved through the attached DomainContext. Each setter skips equal values, raises a changing
 * notice, stores the value, then raises a changed notice, so observers see both sides of every
 * edit. The nullable flags use null to mean not chosen yet. Four of them also re-announce
 * PreferencesHaveBeenSet, which is true only when the BetterModals feature is on and at least one
 * of those four has a value. Changing StaffMemberId also notifies the StaffMemberPreference
 * property of both the old and the new StaffMember.
 */
using System;

namespace JalneTia
{
    public class StaffMemberPreferenceEntity : Entity
    {
        private Guid _id;
        private Guid _staffMemberId;
        private bool? _showEmailModalAfterApproveInvoice;
        private bool? _automaticallyEmailAfterApproveInvoice;
        private bool? _showConfirmationModalBeforeApprove;
        private bool? _showConfirmationModalBeforeCopyToCosts;
        private bool? _automaticallyCopyBillsToCosts;
        public override object Key => Id;

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public Guid Id
        {
            get { return _id; }
            set
            {
                if(_id == value) { return; }
                // Once the entity is attached to a DomainContext the key is frozen. An Id must be
                // assigned before attaching, and any different value afterwards throws, although
                // an equal value returns early above.
                if(DomainContext != null) { throw new Exception(Entity.KeyPropertyChangeError); }
                RaisePropertyChanging("Id");
                _id = value;
                RaisePropertyChanged("Id");
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public Guid StaffMemberId
        {
            get { return _staffMemberId; }
            set
            {
                if(_staffMemberId == value) { return; }
                // Both parents are looked up before the field changes, because the old one can
                // only be found by the old id. With no context both stay null and only this entity
                // is notified.
                var oldParent = DomainContext?.FindEntityByKey(typeof(StaffMemberEntity), _staffMemberId);
                var newParent = DomainContext?.FindEntityByKey(typeof(StaffMemberEntity), value);
                RaisePropertyChanging("StaffMemberId");
                RaisePropertyChanging("StaffMember");
                // The parents' StaffMemberPreference views depend on this id, so they get changing
                // notices before the assignment and changed notices after it.
                oldParent?.RaisePropertyChanging("StaffMemberPreference");
                newParent?.RaisePropertyChanging("StaffMemberPreference");
                _staffMemberId = value;
                RaisePropertyChanged("StaffMemberId");
                RaisePropertyChanged("StaffMember");
                oldParent?.RaisePropertyChanged("StaffMemberPreference");
                newParent?.RaisePropertyChanged("StaffMemberPreference");
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool? ShowEmailModalAfterApproveInvoice
        {
            get { return _showEmailModalAfterApproveInvoice; }
            set
            {
                // Nullable comparison treats null and false as different, so clearing a false flag
                // to null still raises notices.
                if(_showEmailModalAfterApproveInvoice == value) { return; }
                RaisePropertyChanging("ShowEmailModalAfterApproveInvoice");
                _showEmailModalAfterApproveInvoice = value;
                RaisePropertyChanged("ShowEmailModalAfterApproveInvoice");
                OnShowEmailModalAfterApproveInvoiceChanged();
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool? AutomaticallyEmailAfterApproveInvoice
        {
            get { return _automaticallyEmailAfterApproveInvoice; }
            set
            {
                // This flag has no hook into PreferencesHaveBeenSet, which matches that getter,
                // because the getter does not read it.
                if(_automaticallyEmailAfterApproveInvoice == value) { return; }
                RaisePropertyChanging("AutomaticallyEmailAfterApproveInvoice");
                _automaticallyEmailAfterApproveInvoice = value;
                RaisePropertyChanged("AutomaticallyEmailAfterApproveInvoice");
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool? ShowConfirmationModalBeforeApprove
        {
            get { return _showConfirmationModalBeforeApprove; }
            set
            {
                if(_showConfirmationModalBeforeApprove == value) { return; }
                RaisePropertyChanging("ShowConfirmationModalBeforeApprove");
                _showConfirmationModalBeforeApprove = value;
                RaisePropertyChanged("ShowConfirmationModalBeforeApprove");
                OnShowConfirmationModalBeforeApproveChanged();
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool? ShowConfirmationModalBeforeCopyToCosts
        {
            get { return _showConfirmationModalBeforeCopyToCosts; }
            set
            {
                if(_showConfirmationModalBeforeCopyToCosts == value) { return; }
                RaisePropertyChanging("ShowConfirmationModalBeforeCopyToCosts");
                _showConfirmationModalBeforeCopyToCosts = value;
                RaisePropertyChanged("ShowConfirmationModalBeforeCopyToCosts");
                OnShowConfirmationModalBeforeCopyToCostsChanged();
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool? AutomaticallyCopyBillsToCosts
        {
            get { return _automaticallyCopyBillsToCosts; }
            set
            {
                if(_automaticallyCopyBillsToCosts == value) { return; }
                RaisePropertyChanging("AutomaticallyCopyBillsToCosts");
                _automaticallyCopyBillsToCosts = value;
                RaisePropertyChanged("AutomaticallyCopyBillsToCosts");
                OnAutomaticallyCopyBillsToCostsChanged();
            }
        }

        public StaffMemberEntity StaffMember
        {
            get
            {
                // Guid.Empty stands for no staff member, and a detached entity resolves no
                // navigation, so both cases return null.
                if(DomainContext == null || StaffMemberId == default(Guid)) { return null; }
                return DomainContext.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof(StaffMemberEntity), StaffMemberId));
            }
            set
            {
                // This compares against the resolved entity, so assigning null while detached
                // returns here without error.
                if(StaffMember == value) { return; }
                if(value != null)
                {
                    // A non-null target must live in the same attached DomainContext as this
                    // entity, otherwise the getter could not find it again. The check throws
                    // before any field changes.
                    if(value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext) { throw new Exception(Entity.NavigationPropertyDomainContextError); }
                    // Going through StaffMemberId raises its own notices for this entity and for
                    // both parents.
                    StaffMemberId = value.Id;
                }
                else
                {
                    StaffMemberId = default(Guid);
                }
                // StaffMemberId's setter has already raised StaffMember changed, so listeners see
                // that notice a second time here.
                RaisePropertyChanged("StaffMember");
            }
        }
        
        /// <summary>
        /// Each of these four hooks runs after its flag's changed notice and re-announces
        /// PreferencesHaveBeenSet, which derives from those same four flags. No changing notice is
        /// raised for it.
        /// </summary>
        private void OnShowEmailModalAfterApproveInvoiceChanged()
        {
            RaisePropertyChanged(nameof(PreferencesHaveBeenSet));
        }

        private void OnShowConfirmationModalBeforeApproveChanged()
        {
            RaisePropertyChanged(nameof(PreferencesHaveBeenSet));
        }

        private void OnShowConfirmationModalBeforeCopyToCostsChanged()
        {
            RaisePropertyChanged(nameof(PreferencesHaveBeenSet));
        }

        private void OnAutomaticallyCopyBillsToCostsChanged()
        {
            RaisePropertyChanged(nameof(PreferencesHaveBeenSet));
        }
        

        public bool PreferencesHaveBeenSet
        {
            get
            {
                // With the BetterModals feature off the result is always false, whatever flags are
                // stored.
                if(FeatureToggleHelper.IsFeatureEnabled(Feature.BetterModals))
                {
                    // HasValue counts an explicit false as set. With only
                    // AutomaticallyCopyBillsToCosts = false the result is true, and with all four
                    // null it is false.
                    return ShowConfirmationModalBeforeApprove.HasValue
                        || ShowEmailModalAfterApproveInvoice.HasValue
                        || ShowConfirmationModalBeforeCopyToCosts.HasValue
                        || AutomaticallyCopyBillsToCosts.HasValue;
                }

                return false;
            }
        }
    } 
}
