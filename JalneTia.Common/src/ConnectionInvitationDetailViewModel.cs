/*
 * Holds the pending connection shown in a slide-in invitation detail view, with change
 * notification through SetProperty; Dismiss closes that view with a slide animation.
 */
using PhoneNumbers;

namespace JalneTia
{
    public class ConnectionInvitationDetailViewModel : ViewModel
    {
        private StaffMemberEntity _pendingConnection;
        public override bool IsDetailView => true;

        public StaffMemberEntity PendingConnection
        {
            get => _pendingConnection;
            set => SetProperty(ref _pendingConnection, value);
        }

        public ConnectionInvitationDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void Dismiss()
        {
            CloseView(TransitionAnimation.Slide);
        }

        public void DisableInvitationLink()
        {

        }
    }
}
