/*
 * Displays one enquiry and runs its actions: copying it to a job, quote or invoice through a
 * customer match, scheduling an appointment, changing its state, deleting it, and contacting the
 * enquirer. EditAsync is the entry point: it sets BaseEntity, loads the detail and attachments,
 * records the starting state, and opens the view only if the load succeeded. That recorded state
 * is the baseline EnquiryNavBadgeManager compares against when a state change is saved or the
 * enquiry is deleted, so the To do badge moves once per real change. Closing sends
 * RefreshListMessage so that subscribed lists reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mindscape.Raygun4Net;
using Mellatra.Core.Application.Messaging.Models.Utilities;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Data;
using Mellatra.Core.Extensions;

namespace JalneTia
{
    public class EnquiryDetailViewModel : DetailBaseViewModel<EnquiryEntity>
    {

        /// <summary>
        /// Resolved in the constructor and used by CloseView to ask subscribed lists to refresh.
        /// </summary>
        private readonly Mellatra.Core.Application.Messaging.Interfaces.IMessagingService _messagingService;

        /// <summary>
        /// Holds the enquiry's attachments except those with type id 2, which PrepareAttachments
        /// places in EmailHTML instead.
        /// </summary>
        public FastObservableCollection<EnquiryAttachmentEntity> Attachments { get; }

        /// <summary>
        /// Set by PrepareAttachments after each detail load.
        /// </summary>
        public bool HasAttachments { get; private set; }

        public override PageNavigationKey? NavigationKey => PageNavigationKey.Jobs;

        public EnquiryAttachmentEntity EmailHTML
        {
            get => _emailHTML;
            private set
            {
                // Change notification is raised only when a different attachment is assigned.
                if (_emailHTML == value)
                {
                    return;
                }

                _emailHTML = value;
                RaisePropertyChanged(nameof(EmailHTML));
            }
        }

        /// <summary>
        /// True for every state other than To do, including Rejected. For example, a rejected
        /// enquiry therefore shows Mark as unactioned in the options menu.
        /// </summary>
        private bool IsActioned => !(BaseEntity.StateId == DefaultEnquiryStateIds.ToDo);

        private readonly EnquiryRequests _enquiryRequests = new EnquiryRequests();

        private EnquiryAttachmentEntity _emailHTML;

        /// <summary>
        /// The state the enquiry had when it was opened, or at its last state save. It is the
        /// baseline for badge updates.
        /// </summary>
        private Guid _originalEnquiryStateId;

        public EnquiryDetailViewModel(IWorkspace workspace, FastObservableCollection<EnquiryEntity> list, Entity parent) : 
            base(workspace, list, "EnquiryId", MellatraDomainContext.Default.Enquiries)
        {
            _messagingService = AppContext.GetService<Mellatra.Core.Application.Messaging.Interfaces.IMessagingService>();
            Attachments = new FastObservableCollection<EnquiryAttachmentEntity>();

            //when the view model is deleted, also update the tab navigation items as the enquiry may have been previously checked off as done.
            Deleted += (sender, args) =>
            {
                EnquiryNavBadgeManager.UpdateBadgeNumber(_originalEnquiryStateId, BaseEntity);
            };
        }

        /// <summary>
        /// The add check is captured before the revert, which runs later on the main thread. A
        /// cancelled new enquiry gives its sequence number back to the server and is removed from
        /// the shared list.
        /// </summary>
        public async void CancelAsync()
        {
            ShowBusyIndicator(AppStrings.Cancelling);

            //if this is an add we must return the number
            var isAdd = BaseEntity.EntityState == EntityState.Added;
            if (isAdd)
            {
                await _enquiryRequests.ReturnEnquiryNumberAsync(new SequenceNumberQueryParams
                {
                    SequenceNumber = BaseEntity.EnquirySequence
                });

                //if created a new enquiry and cancelled remove from the list
                BaseEntityList?.Remove(BaseEntity);
            }

            InvokeOnMainThread(() =>
            {
                MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

                // A cancelled new enquiry always closes its view. An existing one closes only when
                // PopViewFromWorkspaceWhenDone is set.
                if (PopViewFromWorkspaceWhenDone || isAdd)
                    CloseView(TransitionAnimation.Slide);

                HideBusyIndicator();

                RaiseCancelled(this, EventArgs.Empty);
            });
        }
        

        /// <summary>
        /// The starting state is read after the detail load has attached its data. The view opens
        /// only when that load returned true.
        /// </summary>
        public async Task EditAsync(EnquiryEntity enquiry)
        {
            BaseEntity = enquiry;

            var enquiryDetailDataLoaded = await GetEnquiryDetailAsync(enquiry);

            _originalEnquiryStateId = enquiry.StateId;

            if (enquiryDetailDataLoaded)
            {
                //post presentation
                InvokeOnMainThread(() =>
                {
                    OpenView(TransitionAnimation.Slide);
                });
            }
        }

        /// <summary>
        /// Returns false without an alert when a login screen has come to the top during the
        /// request, and with a deleted alert when no detail came back. Otherwise it attaches the
        /// detail and rebuilds the attachment lists.
        /// </summary>
        private async Task<bool> GetEnquiryDetailAsync(EnquiryEntity enquiry)
        {
            //load data
            ShowBusyIndicator();

            var queryParams = new EnquiryDetailDataQueryParams
            {
                EnquiryId = enquiry.Id
            };

            var enquiryDetailData = await _enquiryRequests.GetEnquiryDetailAsync(queryParams);
            if (AppContext.Current.ViewModelStack.IsLoginTypeViewModelOnTop())
            {
                //we got logged out during the add, so should do nothing. 
                //We probably shouldn't even start this task, but fixing that requires major changes in the basic design and is risky during iOS deployment 
                HideBusyIndicator();
                return false;
            }

            if (enquiryDetailData == null)
            {
                await AlertAsync(string.Format(AppStrings.ObjectDeletedError, AppStrings.Enquiry));
                HideBusyIndicator();
                return false;
            }

            enquiryDetailData.AttachToDomainContext(MellatraDomainContext.Default);

            PrepareAttachments();

            HideBusyIndicator();

            EndLoadingAnalytics();

            return true;
        }
        /// <summary>
        /// Rebuilds the lists from BaseEntity. If several attachments have type id 2, the last one
        /// becomes EmailHTML.
        /// </summary>
        private void PrepareAttachments()
        {
            Attachments.Clear();
            foreach (var attachment in BaseEntity.EnquiryAttachments)
            {
                if (attachment.EnquiryAttachmentTypeId == 2)
                {
                    EmailHTML = attachment;
                }
                else
                {
                    Attachments.Add(attachment);
                }
            }

            HasAttachments = Attachments.Any();
        }

        public async Task<IEnumerable> SearchForAddressAsync(string searchText)
        {
            return await SearchRequests.SearchForAddress(searchText);
        }

        /// <summary>
        /// Nothing is shown while the account is overdue. Copy and schedule entries depend on the
        /// staff member's role, Mark as rejected is hidden for enquiries already rejected, and the
        /// actioned and unactioned entries replace each other. Help and delete are always offered.
        /// </summary>
        public async Task ShowOptions()
        {
            if (!await CheckAccountNotOverdueAsync())
            {
                return;
            }

            var actionSheet = new ActionSheetItems(Workspace);

            if (AppContext.Current.StaffMember.Role.CanAccessJobs)
                actionSheet.Add(AppStrings.CopyToJob, CopyToJob, ActionSheetButtonType.Other);

            if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
                actionSheet.Add(AppStrings.CopyToQuote, CopyToQuote, ActionSheetButtonType.Other);

            if (AppContext.Current.StaffMember.Role.CanAccessInvoices)
                actionSheet.Add(AppStrings.CopyEnquiryToInvoice, CopyToInvoice, ActionSheetButtonType.Other);

            if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
                actionSheet.Add(AppStrings.ScheduleAppointment, ScheduleAppointment, ActionSheetButtonType.Other);

            if (BaseEntity.StateId != DefaultEnquiryStateIds.Rejected)
                actionSheet.Add(AppStrings.MarkAsRejected, MarkAsRejected, ActionSheetButtonType.Other);

            if (IsActioned)
                actionSheet.Add(AppStrings.MarkAsUnactioned, MarkAsUnactioned, ActionSheetButtonType.Other);
            else
                actionSheet.Add(AppStrings.MarkAsActioned, MarkAsActioned, ActionSheetButtonType.Other);

            actionSheet.AddHelp(ScreenName);
            actionSheet.Add(AppStrings.DeleteEnquiry, Delete, ActionSheetButtonType.Destructive);
            actionSheet.PresentActionSheet();
        }

        private void CopyToJob()
        {
            StartCustomerMatch(EntityRelatedActions.CopyToJob);
        }

        private void CopyToQuote()
        {
            StartCustomerMatch(EntityRelatedActions.CopyToQuote);
        }

        private void CopyToInvoice()
        {
            StartCustomerMatch(EntityRelatedActions.CopyToInvoice);
        }

        /// <summary>
        /// The enquiry is saved first, and nothing happens if that save fails. The scheduler opens
        /// only when the schedule item editor finishes with Save; it saves the changes, reloads,
        /// and is shown modally with a wrapper that links it to this enquiry.
        /// </summary>
        private async void ScheduleAppointment()
        {
            var enquiryDetailDataLoaded = await DoSave(false);
            if (!enquiryDetailDataLoaded) return;

            //setup schedule item
            var scheduleItemDetailViewModel = new ScheduleItemDetailViewModel(null, null);
            var scheduleItem = scheduleItemDetailViewModel.CreateDefaultScheduleItem();
            scheduleItem.Notes = CreateScheduledItemNotes();
            scheduleItemDetailViewModel.AddNew(scheduleItem, async (schedulerChanges, action) =>
            {
                switch (action)
                {
                    case EditAction.Save:
                        //open scheduler with new data
                        var schedulerViewModel = new SchedulerViewModel(Workspace, null)
                        {
                            WrappedAction =  new ActionableWrapper(BaseEntity, EntityRelatedActions.ScheduleAppointment),
                        };
                        await schedulerViewModel.Save(schedulerChanges);
                        schedulerViewModel.LoadDefaultData();
						schedulerViewModel.PresentModalView(TransitionAnimation.Slide);

                        break;
                }
            });
        }

        /// <summary>
        /// Each mark action saves the new state, closes the view and shows a message naming the new
        /// state.
        /// </summary>
        private void MarkAsActioned()
        {
            SaveAndUpdateBadge(true, GetMarkedEnquiryMessage(AppStrings.Actioned), DefaultEnquiryStateIds.Actioned);
        }

        private void MarkAsRejected()
        {
            SaveAndUpdateBadge(true, GetMarkedEnquiryMessage(AppStrings.Rejected), DefaultEnquiryStateIds.Rejected);
        }

        private void MarkAsUnactioned()
        {
            SaveAndUpdateBadge(true, GetMarkedEnquiryMessage(AppStrings.Unactioned), DefaultEnquiryStateIds.ToDo);
        }

        /// <summary>
        /// The enquiry is saved before matching, so the match screen works from the stored enquiry.
        /// CustomerMatchListViewModel.StartCustomerMatch then loads the matches and pushes its own
        /// view.
        /// </summary>
        private async void StartCustomerMatch(EntityRelatedActions entityAction)
        {
            //save current enquiry
            var enquiryDetailDataLoaded = await DoSave(false);
            if (!enquiryDetailDataLoaded) return;

            //load customer match
            var customerMatchListViewModel = new CustomerMatchListViewModel(Workspace);
            customerMatchListViewModel.StartCustomerMatch(BaseEntity, entityAction);


        }

        private string GetMarkedEnquiryMessage(string enquiryAction)
        {
            return string.Format(AppStrings.EnquiryHasBeenMarkedAs, enquiryAction);
        }

        /// <summary>
        /// The notes contain, in order, the enquiry number, name, phone, email, location and
        /// description, each passed through AddLineBreak.
        /// </summary>
        private string CreateScheduledItemNotes()
        {
            return
                $"{StringExtensions.AddLineBreak(BaseEntity.EnquiryNumber)}" +
                $"{StringExtensions.AddLineBreak(BaseEntity.Name)}" +
                $"{StringExtensions.AddLineBreak(BaseEntity.Phone)}" +
                $"{StringExtensions.AddLineBreak(BaseEntity.Email)}" +
                $"{StringExtensions.AddLineBreak(BaseEntity.Location)}" +
                $"{StringExtensions.AddLineBreak(BaseEntity.Description)}";
        }

        /// <summary>
        /// The state is set before Save so that it is included in the save. A failed save returns
        /// before the badge and the baseline are touched. For example, starting from To do, marking
        /// as rejected lowers the badge by one and sets the baseline to Rejected, so saving
        /// Rejected again changes nothing.
        /// </summary>
        private async void SaveAndUpdateBadge(bool close, string afterSaveMessage, Guid finalEnquiryStateId)
        {

            //set to StateId
            BaseEntity.StateId = finalEnquiryStateId;

            //save data
            var success = await Save(close, afterSaveMessage);
            if (!success) return;

            //update the badge after saving if necessary - if now actioned or rejected take one off the badge, if going back to todo, add one to the badge.
            EnquiryNavBadgeManager.UpdateBadgeNumber(_originalEnquiryStateId, BaseEntity);

            //update the originalstateId with the newStateId so when saved twice, the badge is not constantly updated
            _originalEnquiryStateId = BaseEntity.StateId;

        }

        public void ShowCallingOptions()
        {
            var actionSheet = new ActionSheetItems(Workspace);
            actionSheet.Add(AppStrings.SendTextMessage, SendTextMessage, ActionSheetButtonType.Other);
            actionSheet.Add(AppStrings.MakePhoneCall, MakePhoneCall, ActionSheetButtonType.Other);
            actionSheet.PresentActionSheet();
        }

        /// <summary>
        /// Shows an alert when the phone service reports that it could not send the text.
        /// </summary>
        private void SendTextMessage()
        {
            if (!ServiceManager.PhoneService.SendTextMessage(BaseEntity.Phone))
                Alert(null, AppStrings.CannotSendTextMessage);
        }

        private void MakePhoneCall()
        {
            if (!ServiceManager.PhoneService.MakePhoneCall(BaseEntity.Phone))
                Alert(null, AppStrings.CannotMakePhoneCall);
        }

        /// <summary>
        /// Opens the device mail client addressed to the enquiry email, with a subject built from
        /// the location and enquiry number and an empty body.
        /// </summary>
        public void ShowMailComposer()
        {
            var message = string.Format(AppStrings.YourEnquiryEmailSubject, BaseEntity.Location, BaseEntity.EnquiryNumber);
            ServiceManager.DeviceService.DeviceEmailClient.Open(new[] { BaseEntity.Email }, message, string.Empty);
        }

        public void GetDirections()
        {
            ServiceManager.NavigationService.GetDirectionsToLocation(BaseEntity.Location);
        }

        public override void DeleteRelatedEntities()
        {
            // The attachments are removed from the context before the base class deletes the other
            // related entities.
            MellatraDomainContext.Default.EnquiryAttachments.RemoveAll(BaseEntity.EnquiryAttachments);
            base.DeleteRelatedEntities();
        }

        public override void CloseView(TransitionAnimation transitionAnimation = TransitionAnimation.Slide)
        {
            // The refresh is sent before the view closes. EnquiryListViewModel reloads on this
            // message.
            _messagingService.Send(new RefreshListMessage());
            base.CloseView(transitionAnimation);
        }

        /// <summary>
        /// Uses the same suppression key that MarkEnquiryActionsTooltipAsUsed updates.
        /// </summary>
        public UserCoachMark CreateEnquiryActionsButtonCoachMark() => new UserCoachMark
        {
            CoachMarkType = EasyCoachMark.CoachMarkType.Tooltip,
            FieldName = UserCoachMarkNames.EnquiryDetailEnquiryActionButton,
            ScreenName = ScreenName,
            Text = AppStrings.EnquiryActions,
            SurpressionKey = UserCoachmarkKeys.EnquiryActionsButton
        };

        /// <summary>
        /// Once tapped, the enquiry actions tip is not shown again.
        /// </summary>
        public void MarkEnquiryActionsTooltipAsUsed()
        {
            UserCoachMarkManager.Instance.UpdateCoachMarkStatus(UserCoachmarkKeys.EnquiryActionsButton);
        }
    }
}
