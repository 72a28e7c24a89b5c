/*
 * Backs the landing screen shown before login. It subscribes to LoginMessage when constructed and
 * unsubscribes on dispose, and it switches to loading when a successful login is broadcast.
 * BeginShowingPreLoginView places the landing view on the main workspace as the only page. The Go
 * methods start login, sign-up or the environment editor.
 */
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Login;

namespace JalneTia
{
    public class PreLoginViewModel : ViewModel
    {
        readonly IMessagingService _messagingService;
        /// <summary>
        /// Joins the localized label and the app version with a colon and a space.
        /// </summary>
        public string Version { get { return AppStrings.Version + ": " + ServiceManager.ApplicationInfoService.AppVersion; } }

        public PreLoginViewModel(IMessagingService messagingService)
        {
            _messagingService = messagingService;
            SetupListeners();
        }

        protected override string GetScreenName()
        {
            return "Landing";
        }

        public async void BeginShowingPreLoginView()
        {
            Workspace = AppContext.Current.MainViewModel.Workspace; //Load into Workspace so push transition is correct, not present transtion

            var workspaceFacade = Workspace as WorkspaceFacade;
            if (workspaceFacade != null)
            {
                var pageCount = workspaceFacade.PageCollection.Count();
                var topMostPage = workspaceFacade.PageCollection.FirstOrDefault();

                // The push and backstack clear are skipped only when the stack holds exactly one
                // page and the first page is already a PreLoginView, so repeated calls do not
                // stack duplicates.
                if (pageCount != 1 || (topMostPage?.GetType() != typeof(PreLoginView)))
                {
                    await workspaceFacade.PushAndClearBackstackAsync(View, TransitionAnimation.None);
                }
            }

            // Runs whether or not a push happened, and also when the workspace is not a
            // WorkspaceFacade.
            ServiceManager.AnalyticsService.CancelLoadTime("JalneTiaStart");
        }

        public void GoToEnvironmentEditorPage()
        {
            var viewModel = new EnvironmentEditorViewModel();
            viewModel.PresentModalView();
        }

        public async Task GoToLoginPageAsync()
        {
            await AppContext.Current.AuthenticationHelper.LoginAsync();
        }

        public void GoToSignupPage()
        {
            var viewModel = new CreateUserAccountViewModel();
            viewModel.BeginCreateTrialAccount();
        }

        protected override void OnDispose()
        {
            TearDownListeners();
        }

        private void SetupListeners()
        {
            _messagingService.Subscribe<LoginMessage>(this, OnLoginMessageReceived);
        }

        private void TearDownListeners()
        {
            _messagingService.Unsubscribe<LoginMessage>(this);
        }


        private void OnLoginMessageReceived(LoginMessage loginMessage)
        {
            // Only a successful login turns on loading; a failed message leaves the state
            // unchanged.
            if (loginMessage.Success)
            {
                IsLoading = true;
            }
        }
    }
}
