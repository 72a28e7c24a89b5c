/*
 * Runs the create-invitation view. The constructor builds a pending-connection staff member and
 * adds it to the shared domain context at once. CreateNewInvitation opens the view and awaits a
 * completion source, which DismissView or an outside dismiss request completes. SendInvitation
 * trims and validates the e-mail and refuses an address already pending. It then submits the
 * related dirty entities and dismisses with success. A dismiss without sending reverts those
 * entities, and the awaiting caller receives whether an e-mail was sent and which address.
 */
using System.Windows.Input;
using SkiaSharp.Views.Maui;

namespace JalneTia
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class CreateConnectionInvitationViewModel : ViewModel
    {
        #region Private members

        private StaffMemberEntity _pendingConnection;
        /// <summary>
        /// Created by CreateNewInvitation. DismissView and OnDismissViewRequested both complete it,
        /// so the view is expected to be opened through that method.
        /// </summary>
        private TaskCompletionSource<(bool emailWasSent, string email)> _tcs;
        private ICommand _moreInfoCommand;

        #endregion

        #region Public properties

        public override bool IsDetailView => true;
        public StaffMemberEntity PendingConnection
        {
            get => _pendingConnection;
            set => SetProperty(ref _pendingConnection, value);
        }

        public ICommand MoreInfoCommand => _moreInfoCommand ??= new Command(GoToInvitationHelp);

        #endregion

        #region Constructors

        public CreateConnectionInvitationViewModel(IWorkspace workspace)
            : base(workspace)
        {
            // Because this entity is already in the context, the duplicate check in SendInvitation
            // must exclude it by reference.
            PendingConnection = new StaffMemberEntity
            {
                Id = Guid.NewGuid(),
                RoleId = 1,
                WorkTypeId = AppContext.Current.SystemOptions.DefaultWorkTypeId,
                Type = StaffMemberType.PendingConnection,
                HighlightColourAsInt = StyleHelper.FromSKColorToColorInt(StyleHelper.Zinc.ToSKColor()),
                CreatedOn = AppContext.Current.GetNow(),
                CreatedBy = AppStrings.Mellatra
            };
            MellatraDomainContext.Default.StaffMembers.Add(PendingConnection);
        }

        #endregion

        #region Public methods

        public async Task SendInvitation()
        {
            _pendingConnection.Email = _pendingConnection.Email?.Trim();
            var valid = Validator.Validate(PendingConnection);
            if (!valid)
            {
                return;
            }

            // The e-mail is also used as the full name, which is what the list's pending filter
            // searches.
            _pendingConnection.FullName = _pendingConnection.Email;
            var existingPendingConnection = MellatraDomainContext.Default.PendingConnections.Any(p => p.Email == _pendingConnection.Email && !ReferenceEquals(p, _pendingConnection));
            if (existingPendingConnection)
            {
                await AlertAsync(AppStrings.PendingConnectionAlreadyExists);
                return;
            }

            ShowBusyIndicator();
            // A failed submit returns without dismissing, so the view stays open and the entities
            // are not reverted.
            var response = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave());
            HideBusyIndicator();
            if (!response)
            {
                return;
            }

            DismissView(true);
        }

        public void DismissView(bool emailWasSent = false)
        {
            if (!emailWasSent)
            {
                MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
            }
            // TrySetResult ignores a second completion, so a later outside dismiss cannot
            // overwrite this result.
            _tcs.TrySetResult((emailWasSent, _pendingConnection.Email));
            CloseView(TransitionAnimation.Slide);
        }

        private IEnumerable<Entity> GetEntitiesToSave()
            => MellatraDomainContext.Default.GetRelatedDirtyEntities(PendingConnection, "StaffMemberId").ToList();

        public async void GoToInvitationHelp()
            => await AppContext.GetService<ISupportService>().GoToArticleAsync("5544034755737");

        public async Task<(bool emailWasSent, string email)> CreateNewInvitation()
        {
            _tcs = new TaskCompletionSource<(bool emailWasSent, string email)>();
            OpenView(TransitionAnimation.Slide);
            return await _tcs.Task;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// A request from this instance passes straight through. Otherwise the caller gets (false,
        /// empty) and the entities are reverted, but only if no result was set yet, so a completed
        /// send is never reverted.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
            {
                return true;
            }

            // Closing from elsewhere reports no email sent and reverts the pending entity.
            if (_tcs.TrySetResult((false, string.Empty)))
            {
                MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
            }
            return base.OnDismissViewRequested(requestor);
        }
        #endregion
    }
}
