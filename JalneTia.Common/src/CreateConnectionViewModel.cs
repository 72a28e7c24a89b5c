/*
 * Collects an e-mail for a new pending connection and hands the entity back to the caller instead
 * of saving it. ShowPage opens the view and awaits a completion source. AddConnection completes it
 * with the validated entity, while a plain DismissView or an outside dismiss completes it with
 * null. Here the entity is neither added to the domain context nor reverted.
 */
namespace JalneTia
{
    using SkiaSharp.Views.Maui;
    using System.Threading.Tasks;

    public class CreateConnectionViewModel : ViewModel
    {
        #region Private members
        private TaskCompletionSource<StaffMemberEntity> _tcs;
        private StaffMemberEntity _pendingConnection;

        #endregion

        #region Public properties

        public override bool IsDetailView => true;
        public bool ShouldShowInfoText => !string.IsNullOrEmpty(InfoText);
        public string InfoText { get; set; }

        #endregion

        #region Constructors

        public CreateConnectionViewModel(IWorkspace workspace)
            : base(workspace)
        {
            // The defaults match those the invitation view model uses for its pending connection.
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
        }

        #endregion

        public StaffMemberEntity PendingConnection
        {
            get => _pendingConnection;
            set => SetProperty(ref _pendingConnection, value);
        }

        #region Public methods

        public async Task<StaffMemberEntity> ShowPage()
        {
            _tcs = new TaskCompletionSource<StaffMemberEntity>();
            OpenView(TransitionAnimation.Slide);
            return await _tcs.Task;
        }

        public async Task AddConnection()
        {
            // Trimmed before validation, so surrounding spaces neither fail the check nor get
            // stored. The trimmed e-mail then also becomes the full name.
            _pendingConnection.Email = _pendingConnection.Email?.Trim();
            var valid = Validator.Validate(PendingConnection);
            if (!valid)
            {
                return;
            }

            _pendingConnection.FullName = _pendingConnection.Email;
            DismissView(PendingConnection);
        }

        /// <summary>
        /// TrySetResult keeps the first result, so calling this after AddConnection has completed
        /// still closes the view without changing what the caller received.
        /// </summary>
        public void DismissView(StaffMemberEntity staffMemberEntity = null)
        {
            _tcs.TrySetResult(staffMemberEntity);
            CloseView(TransitionAnimation.Slide);
        }

        #endregion

        #region Event handlers


        /// <summary>
        /// Self-requests pass through. Others resolve the caller with null, unless a result is
        /// already set.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
            {
                return true;
            }

            _tcs.TrySetResult(null);
            return base.OnDismissViewRequested(requestor);
        }
        #endregion
    }
}
