/*
 * Collects a new staff connection through a pushed page and hands it back to the awaiting caller.
 * The constructor prepares a pending StaffMemberEntity. ShowPage creates a TaskCompletionSource,
 * pushes the view and waits on it. AddConnection (once validation passes) or DismissView completes
 * that task and pops the view, and a dismiss request from any other requestor completes it with
 * null. ShowPage must run first, since _tcs is null until then.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace JalneTia
{
    public class CreateAppointmentConnectionViewModel : ViewModel
    {
        TaskCompletionSource<StaffMemberEntity> _tcs;
        StaffMemberEntity _pendingConnection;
        public StaffMemberEntity PendingConnection { get => _pendingConnection; set => SetProperty(ref _pendingConnection, value); }

        public CreateAppointmentConnectionViewModel(IWorkspace workspace) : base(workspace)
        {
            PendingConnection = new StaffMemberEntity
            {
                Id = Guid.NewGuid(),
                RoleId = 1,
                Type = StaffMemberType.PendingConnection,
                HighlightColourAsInt = StyleHelper.FromColorHexToColorInt(StyleHelper.Zinc.ToArgbHex()),
                CreatedOn = AppContext.Current.GetNow(),  
                CreatedBy = AppStrings.Mellatra,
            };
        }

        public async Task<StaffMemberEntity > ShowPage()
        {
            _tcs = new TaskCompletionSource<StaffMemberEntity>();
            PushViewOnToWorkspace();
            return await _tcs.Task;
        }

        public async Task AddConnection()
        {
            // Trims the email before validation so stray spaces neither fail validation nor get
            // stored; a null email stays null.
            _pendingConnection.Email = _pendingConnection.Email?.Trim();
            if (!Validator.Validate(PendingConnection))
                return;

            // The email doubles as the display name.
            _pendingConnection.FullName = _pendingConnection.Email;

            DismissView(PendingConnection);
        }

        public void DismissView(StaffMemberEntity staffMemberEntity = null)
        {
            // TrySetResult ignores later completions, so only the first result reaches the
            // ShowPage caller.
            _tcs.TrySetResult(staffMemberEntity);
            PopViewFromWorkspace();
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
                return true;

            _tcs.TrySetResult(null);                        
            return base.OnDismissViewRequested(requestor);
        }
    }
}
