/*
 * Runs a modal email dialog whose result is awaited by the caller. SendEmailAsync stores the
 * params and the send delegate, presents the view, checks whether custom sending is available,
 * then waits on a completion source that only SentEmail (reached from DoneAsync) or Cancel
 * completes. DoneAsync validates EmailParams, runs the supplied delegate under a busy indicator,
 * and reports problems through OnValidationErrors. Attachment details are fetched one by one;
 * valid ones can be added to the email, while oversized ones are dropped from Files and an info
 * message is shown. When custom sending is unavailable, EnrolDeviceAuthenticationAsync either
 * starts device enrolment or shows who can change the settings, then checks again. A
 * template-saved subscription made in the constructor is re-raised as EmailTemplatesChanged and
 * removed on dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalneTia.Common.Application;
using JalneTia.Common.Application.Email.Interfaces;
using JalneTia.Common.Application.Email.Models;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.EmailTemplates;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// Modal email composer; SendEmailAsync completes with true once sent or false when cancelled.
    /// </summary>
    public class EmailDialogViewModel : ViewModel
    {
        private readonly IMessagingService _messagingService;
        private readonly IBusyIndicatorService _busyIndicatorService;
        private readonly IEmailService _emailService;
        private readonly ICurrentStaffMemberProvider _currentStaffMemberProvider;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Replaced on each SendEmailAsync call. Cancel and SentEmail call SetResult on it, so both
        /// depend on SendEmailAsync having run first.
        /// </summary>
        private TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Together with _sendingEmail this flag gates DoneAsync and Cancel. Once either is left
        /// set, both methods return without doing anything.
        /// </summary>
        private bool _cancelled;
        private bool _sendingEmail;
        private Func<Task<EmailResult>> _sendEmailFunc;

        private bool _checkingCanSendCustomEmail;
        /// <summary>
        /// Set only by CheckCanSendCustomEmail after it has queried the service, and never cleared.
        /// Until then InfoLinkText stays empty.
        /// </summary>
        private bool _canShowCannotSendEmailMessage;
        private EmailParams _emailParams;
        private string _attachmentInfoText;

        /// <summary>
        /// Receives errors from DoneAsync, both from local validation of EmailParams and from a
        /// failed send that carries a message.
        /// </summary>
        public EventHandler<ICollection<ValidationResult>> OnValidationErrors;

        public event Action EmailTemplatesChanged;

        /// <summary>
        /// Read from the current staff member's role on each access. It decides whether enrolment
        /// starts or the account-owner alert is shown.
        /// </summary>
        private bool CanAccessSettings =>
            _currentStaffMemberProvider.StaffMember.Role.CanAccessSettings;

        public EntityType? TextAssistantEntityType { get; set; }

        public EmailParams EmailParams
        {
            get => _emailParams;
            private set => SetProperty(ref _emailParams, value);
        }

        /// <summary>
        /// InfoLinkText returns an empty string rather than null, so both texts are tested with
        /// IsNullOrEmpty.
        /// </summary>
        public bool HasInfo =>
            !string.IsNullOrEmpty(InfoText) || !string.IsNullOrEmpty(InfoLinkText);

        public string InfoText
        {
            get
            {
                // InfoText and InfoLinkText never both have content. The attachment message shows
                // only while custom sending works, and the link only once a check has found that
                // it does not.
                if (!CanSendCustomEmail)
                    return null;

                if (!string.IsNullOrEmpty(AttachmentInfoText))
                    return AttachmentInfoText;

                return null;
            }
        }

        public string AttachmentInfoText
        {
            get => _attachmentInfoText;
            set
            {
                // SetProperty returns true only when the value actually changed, so the dependent
                // properties are re-raised only on a real change.
                if (SetProperty(ref _attachmentInfoText, value))
                {
                    RaisePropertyChanged(nameof(HasInfo));
                    RaisePropertyChanged(nameof(InfoText));
                    RaisePropertyChanged(nameof(InfoLinkText));
                }
            }
        }

        public string InfoLinkText
        {
            get
            {
                // The link appears only after a capability check has run and found custom sending
                // unavailable.
                if (CanSendCustomEmail || !_canShowCannotSendEmailMessage)
                    return string.Empty;

                return AppStrings.EmailDialogCannotSendEmailLink;
            }
        }

        /// <summary>
        /// Reads the backing field directly, so it can only be used after SendEmailAsync has
        /// assigned EmailParams.
        /// </summary>
        public bool AllowSelectEmailTemplate => _emailParams.AllowSelectEmailTemplate;

        /// <summary>
        /// Delegates to the email service each time. CheckCanSendCustomEmail raises change
        /// notifications after refreshing the service, so bindings read the new value.
        /// </summary>
        public bool CanSendCustomEmail => _emailService.CanSendCustomEmail;

        public EmailDialogViewModel(IMessagingService messagingService, IBusyIndicatorService busyIndicatorService,
            IEmailService emailService, ICurrentStaffMemberProvider currentStaffMemberProvider,
            IDialogService dialogService)
        {
            _messagingService = messagingService;
            _busyIndicatorService = busyIndicatorService;
            _emailService = emailService;
            _currentStaffMemberProvider = currentStaffMemberProvider;
            _dialogService = dialogService;

            // The subscription is made at construction, so OnDispose must run to remove it.
            SetupListeners();
        }

        public async Task<bool> SendEmailAsync(EmailParams emailParams, Func<Task<EmailResult>> sendEmailFunc)
        {
            EmailParams = emailParams;
            // A fresh completion source per call; the returned task finishes only through
            // SentEmail or Cancel.
            _tcs = new TaskCompletionSource<bool>();
            _sendEmailFunc = sendEmailFunc;

            PresentModalView(TransitionAnimation.Slide);
            // The view is shown first so the capability check can update its info text while
            // visible.
            await CheckCanSendCustomEmail();
            return await _tcs.Task;
        }

        public async void EditAttachments()
        {
            // The current AttachmentInfoText is copied before loading. The linked-source load
            // passes attachToEmail as false, so it fills in names and sizes but leaves
            // Attachments, Files and AttachmentInfoText unchanged.
            var viewModel = new SelectEmailParamsAttachmentsViewModel(CurrentWorkspace)
            {
                InfoText = AttachmentInfoText
            };

            await LoadLinkedFileSourcesAttachmentInfo();
            viewModel.SelectAttachments(_emailParams, null);
        }

        public async Task DoneAsync()
        {
            // Guards against a double tap or sending after cancel; _sendingEmail stays true after
            // success so the dialog cannot send twice.
            if (_sendingEmail || _cancelled)
                return;

            _sendingEmail = true;
            // If validation fails, the errors are read from EmailParams.ValidationErrors and the
            // flag is cleared so the user can correct the form and tap Done again.
            if (!Validator.Validate(EmailParams))
            {
                HandleValidationErrors(EmailParams.ValidationErrors);

                _sendingEmail = false;
                return;
            }

            await _busyIndicatorService.ShowAsync(AppStrings.SendingEmail);
            var result = await _sendEmailFunc();
            await _busyIndicatorService.HideAsync();

            // On success SentEmail dismisses the view and completes the awaited task with true.
            if (result.Success)
            {
                SentEmail();
            }
            else
            {
                // A failure with no message reports nothing, but sending is re-enabled.
                var error = CreateValidationError(result.ErrorMessage);
                if (error != null)
                {
                    HandleValidationErrors(error.ValidationErrors);
                }

                _sendingEmail = false;
            }
        }

        public void Cancel()
        {
            // Cancel is ignored while a send is in progress, so the completion source is never set
            // twice.
            if (_sendingEmail || _cancelled)
                return;

            _cancelled = true;

            DismissModalView(TransitionAnimation.Slide);
            _tcs.SetResult(false);
        }

        public async Task AddNewEmailTemplate()
        {
            await SettingsHelper.AddNewEmailTemplate(Workspace);
        }

        public async void LoadEmailParamFilesAttachmentsInfo()
        {
            // A null EmailParams or Files gives a null list, and LoadAttachmentsInfo returns at
            // once for null.
            var files = EmailParams?.Files?.ToList();
            await LoadAttachmentsInfo(files, true);
        }

        public Task LoadLinkedFileSourcesAttachmentInfo()
        {
            // Flattens the files of every linked source into one list. If EmailParams or
            // LinkedFilesSources is null, the null-conditional stops the whole chain and null is
            // passed on.
            var attachments = EmailParams?.LinkedFilesSources
                ?.SelectMany(s => s.Files)
                .ToList();
            return LoadAttachmentsInfo(attachments);
        }

        public async Task LoadAttachmentsInfo(List<AttachmentParams> files, bool attachToEmail = false)
        {
            // Covers both a null list, where null != true, and a list where no item needs info.
            // Either case returns before the busy indicator is shown.
            if (files?.Any(a => a.RequireLoadInfo()) != true)
                return;

            ShowBusyIndicator(AppStrings.Loading);

            var attachmentsToLoad = files.Where(a => a.RequireLoadInfo()).ToList();
            // The filtered sequence is materialised once, so marking IsLoaded, which drops items
            // from RequireLoadInfo, does not shift the indices used below.
            for (var i = 0; i < attachmentsToLoad.Count(); i++)
            {
                var attachment = attachmentsToLoad.ItemAtIndex(i);
                // Requests are awaited one at a time, so attachments load in list order, not in
                // parallel.
                var info = await AttachmentRequests.GetAttachmentInfo(attachment.AttachmentType, attachment.AttachmentId);

                // Marked loaded even when info is null, so a missing attachment is not fetched
                // again.
                attachment.IsLoaded = true;

                // Starts as whether info came back; when it did, the size check decides. The
                // comparison is <=, so a file exactly at the limit still counts: with a limit of
                // 10, a size of 10 is attached and 11 is not.
                var validAttachment = info != null;
                if (validAttachment)
                {
                    attachment.FileName = info.FileName;
                    attachment.FileSize = info.FileSize;
                    attachment.DisplayName = info.DisplayName;
                    // Files larger than AppSettings.MaximumAttachmentSize are treated as invalid
                    // and handled as links rather than attachments.
                    validAttachment = attachment.FileSize <= AppSettings.MaximumAttachmentSize;
                }

                // Without attachToEmail only the attachment's own fields are updated, and the
                // email's lists stay as they were.
                if (attachToEmail)
                {
                    ProcessAttachmentInEmail(attachment, validAttachment);
                }
            }

            HideBusyIndicator();
        }

        /// <summary>
        /// An empty message gives null, which DoneAsync checks before reporting errors.
        /// </summary>
        private ValidationObject CreateValidationError(string errorMessage)
        {
            if (string.IsNullOrEmpty(errorMessage))
                return null;

            return new ValidationObject()
            {
                ValidationErrors = {new ValidationResult(errorMessage)}
            };
        }

        private void SentEmail()
        {
            DismissModalView(TransitionAnimation.Slide);
            _tcs.SetResult(true);
        }

        private void HandleValidationErrors(ICollection<ValidationResult> validationErrors)
        {
            OnValidationErrors?.Invoke(this, validationErrors);
        }

        /// <summary>
        /// A valid attachment is added to Attachments whether or not it is in Files. An invalid one
        /// that is not in Files changes nothing.
        /// </summary>
        private void ProcessAttachmentInEmail(AttachmentParams attachment, bool validAttachment)
        {
            // Checked before any change because an oversized file is removed from Files below.
            var containsFile = EmailParams.Files.Contains(attachment);

            if (validAttachment)
            {
                EmailParams.Attachments.Add(attachment);
            }
            else if (containsFile)
            {
                EmailParams.Files.Remove(attachment);
                // The message uses the megabyte setting, which is assumed to match
                // MaximumAttachmentSize.
                AttachmentInfoText = string.Format(AppStrings.FileAboveMaxSizeWillBeIncludedAsLink,
                    AppSettings.MaximumAttachmentSizeInMegaByte.ToString());
            }
        }


        public async Task EnrolDeviceAuthenticationAsync()
        {
            // Re-entry guard; skipped entirely when custom sending already works.
            if (CanSendCustomEmail || _checkingCanSendCustomEmail)
                return;
            _checkingCanSendCustomEmail = true;

            // Staff who can access settings go through enrolment. Everyone else gets an alert
            // naming the account owner.
            if (CanAccessSettings)
            {
                await EnrolDeviceAuthentication();
            }
            else
            {
                await AlertCannotEnrol();
            }

            // Re-checks afterwards so the dialog reflects whether enrolment succeeded.
            await _busyIndicatorService.ShowAsync(null);
            await CheckCanSendCustomEmail();
            await _busyIndicatorService.HideAsync();

            _checkingCanSendCustomEmail = false;
        }

        private async Task CheckCanSendCustomEmail()
        {
            // Returns early when sending already works, so _canShowCannotSendEmailMessage becomes
            // true only after a query made while sending was unavailable.
            if (CanSendCustomEmail)
                return;

            // The awaited value is not used. The notifications below make bindings read
            // CanSendCustomEmail again from the service.
            await _emailService.GetCanSendCustomEmailAsync();

            _canShowCannotSendEmailMessage = true;
            RaisePropertyChanged(nameof(CanSendCustomEmail));
            RaisePropertyChanged(nameof(InfoText));
            RaisePropertyChanged(nameof(InfoLinkText));
            RaisePropertyChanged(nameof(HasInfo));
        }

        private async Task EnrolDeviceAuthentication()
        {
            // Built from the session and startup data currently held by the app context.
            var loginInfo = new LoginWithStartupData()
            {
                SessionInfo = AppContext.Current.SessionInfo,
                StartupData = AppContext.Current.StartUpDataHelper.StartupData
            };

            // Back is allowed and skip is not, so the user can only complete enrolment or leave
            // it. The flag asks for device authentication to be turned on for the company.
            var viewModel = new EnrolDeviceViewModel(Workspace, loginInfo)
            {
                AllowBack = true,
                AllowSkip = false,
                TurnOnDeviceAuthenticationForCompany = true
            };

            await viewModel.StartEnrolmentAsync();
        }

        private async Task AlertCannotEnrol()
        {
            // First throws if no staff member is marked as account owner.
            var ownerStaffMemberName = MellatraDomainContext.Default.StaffMembers.First(s => s.IsAccountOwner).FullName;
            var message = string.Format(AppStrings.EmailDialogCannotUpdateSettings, ownerStaffMemberName);
            // Shown with an empty title; only the message names the owner.
            await _dialogService.AlertAsync(string.Empty, message, null, false);
        }

        private void SetupListeners()
        {
            // Unsubscribed in OnDispose; without it the messaging service keeps this view model
            // reachable.
            _messagingService.Subscribe<EmailTemplateSavedMessage>(this, _ => EmailTemplatesChanged?.Invoke());
        }

        private void TearDownListeners()
        {
            _messagingService.Unsubscribe<EmailTemplateSavedMessage>(this);
        }

        protected override void OnDispose()
        {
            // Listeners are removed before the base class disposes.
            TearDownListeners();

            base.OnDispose();
        }
    }
}
