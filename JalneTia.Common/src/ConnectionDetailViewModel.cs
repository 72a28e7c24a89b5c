/*
 * Shows one staff connection in a slide-in detail view and lets the user email, call, text or
 * disconnect it. ShowDetailView opens the view and returns a task completed through _tcs: true
 * only after a successful disconnect, and false when the view is dismissed any other way. Contact
 * actions go to the device's email client and phone service, and an alert appears when the phone
 * service reports failure.
 */
using static JalneTia.DomainContext;
using PhoneNumbers;


namespace JalneTia
{
    public class ConnectionDetailViewModel : ViewModel
    {
        /// <summary>
        /// Set by ShowDetailView; it is null when the view was shown another way, hence the
        /// null-conditional completions.
        /// </summary>
        private TaskCompletionSource<bool> _tcs;
        private StaffMemberEntity _connection;
        public override bool IsDetailView => true;

        public StaffMemberEntity Connection
        {
            get => _connection;
            set => SetProperty(ref _connection, value);
        }

        public string PageTitle => IsActiveConnection ? AppStrings.ConnectionTitle : AppStrings.InactiveConnectionTitle;

        /// <summary>
        /// A connection counts as active when it is not archived and is a direct connection; this
        /// chooses the page title.
        /// </summary>
        public bool IsActiveConnection => !Connection.IsArchived && Connection.IsDirectConnection;


        public bool NumberIsAvailable
            => !string.IsNullOrEmpty(Connection.Phone) || !string.IsNullOrEmpty(Connection.Mobile);


        /// <summary>
        /// Prefers the mobile number, falls back to the phone number, and gives null when both are
        /// empty. Example: an empty Mobile and a set Phone gives Phone.
        /// </summary>
        public string PhoneNumberForOverview
        {
            get
            {
                return string.IsNullOrEmpty(Connection.Mobile)
                    ? string.IsNullOrEmpty(Connection.Phone) ? null : Connection.Phone
                    : Connection.Mobile;
            }
        }

        public ConnectionDetailViewModel(IWorkspace workspace) : base(workspace)
        { }

        public void DismissView()
        {
            _tcs?.TrySetResult(false);
            CloseView(TransitionAnimation.Slide);
        }

        public void ShowEmailOptions()
        {
            // Opens the device mail client addressed to the connection, with an empty subject and
            // body.
            var recipients = new[] { Connection.Email };
            ServiceManager.DeviceService.DeviceEmailClient.Open(recipients, string.Empty, string.Empty);
        }

        public void ShowCallingOptions()
        {
            // Offers only what the stored numbers allow: a landline call when Phone is set, and a
            // mobile call plus a text message when Mobile is set. With neither number the sheet
            // has no items.
            var action = new ActionSheetItems(Workspace);

            if (!string.IsNullOrEmpty(Connection.Phone))
            {
                action.Add(AppStrings.MakePhoneCall, () => MakePhoneCall());
            }

            if (!string.IsNullOrEmpty(Connection.Mobile))
            {
                action.Add(AppStrings.MakeMobileCall, () => CallMobile());
                action.Add(AppStrings.SendTextMessage, () => SendTextMessage());
            }

            action.PresentActionSheet();
        }

        /// <summary>
        /// Runs as an action sheet callback; the phone service reports failure by returning false.
        /// </summary>
        private async void SendTextMessage()
        {
            if (!ServiceManager.PhoneService.SendTextMessage(Connection.Mobile))
            {
                await AlertAsync(null, AppStrings.CannotSendTextMessage);
            }
        }

        private async void CallMobile()
        {
            if (!ServiceManager.PhoneService.MakePhoneCall(Connection.Mobile))
            {
                await AlertAsync(null, AppStrings.CannotMakePhoneCall);
            }
        }

        private async void MakePhoneCall()
        {
            if (!ServiceManager.PhoneService.MakePhoneCall(Connection.Phone))
            {
                await AlertAsync(null, AppStrings.CannotMakePhoneCall);
            }
        }

        public async Task Disconnect()
        {
            var result = await ConfirmAsync("",
                string.Format(AppStrings.DisconnectConfirmation, Connection.FullName),
                AppStrings.Cancel,
                AppStrings.Disconnect);

            // A false result from the confirmation returns before any request is made.
            if (!result)
                return;

            ShowBusyIndicator();

            // The removal is requested for the connection's direct connection id and returns a
            // success flag and an optional web error.
            var (isSucceed, webException) = await ConnectionRequests.RemoveConnection(_connection.DirectConnection.Id);

            // Either a false flag or an error aborts. The alert shows the error's reason text,
            // which is null when only the flag was false.
            if (!isSucceed || webException != null)
            {
                await AlertAsync(AppStrings.DisconnectErrorTitle, webException?.ReasonText);
                HideBusyIndicator();
                return;
            }

            // The local status is marked inactive only after the request succeeded; the caller
            // then receives true.
            Connection.DirectConnection.Status = ConnectionStatus.Inactive;
            HideBusyIndicator();

            _tcs?.TrySetResult(true);
            CloseView(TransitionAnimation.Slide);
        }

        public async Task<bool> ShowDetailView()
        {
            _tcs = new TaskCompletionSource<bool>();
            OpenView(TransitionAnimation.Slide);
            return await _tcs.Task;
        }
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
                return true;

            // _tcs is null if the view was opened without ShowDetailView, so there is nothing to
            // complete in that case.
            _tcs?.TrySetResult(false);

            // After completing the task, the base class decides whether the dismissal goes ahead.
            return base.OnDismissViewRequested(requestor);
        }
    }
}
