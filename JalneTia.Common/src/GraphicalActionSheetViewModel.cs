/*
 * Drives a modal action sheet in which pressing a button or cancelling first dismisses the modal
 * and then runs the chosen action. A shared flag set under a lock lets only the first interaction
 * through, so a double tap or a tap racing a cancel runs one action at most. The flag is never
 * reset, so each instance handles one interaction.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Models;

namespace JalneTia
{
    public class GraphicalActionSheetViewModel : ViewModel
    {
        readonly IPageNavigationService _pageNavigationService;

        readonly object _userInteractionLock = new();

        bool _hasUserInteracted;

        List<GraphicalActionSheetButton> _buttons;

        public List<GraphicalActionSheetButton> Buttons
        {
            get => _buttons;
            set => SetProperty(ref _buttons, value);
        }

        public ICommand ClientCancelCommand { get; set; }

        ICommand _buttonCommand;

        /// <summary>
        /// Created lazily. Null buttons, and buttons whose own command cannot run, are disabled.
        /// </summary>
        public ICommand ButtonCommand => _buttonCommand ??= new AsyncRelayCommand<GraphicalActionSheetButton>(OnButtonPressedAsync, (button) => CanExecuteButtonCommand(button));


        ICommand _cancelCommand;
        public ICommand CancelCommand => _cancelCommand ??= new AsyncRelayCommand(OnCancelledAsync);


        public GraphicalActionSheetViewModel(IPageNavigationService pageNavigationService)
        {
            _pageNavigationService = pageNavigationService ?? throw new ArgumentNullException(nameof(pageNavigationService));
        }

        async Task OnButtonPressedAsync(GraphicalActionSheetButton button)
        {
            bool hasGoneBack = false;
            lock (_userInteractionLock)
            {
                if (!_hasUserInteracted)
                {
                    hasGoneBack = true;
                    _hasUserInteracted = true;
                }
            }

            if (hasGoneBack)
            {
                // The dismissal is awaited first, so the button's action runs after the sheet is
                // gone.
                await _pageNavigationService.DismissModalAsync(this, TransitionAnimation.None);
                button.Command.Execute(null);
            }
        }

        bool CanExecuteButtonCommand(GraphicalActionSheetButton button)
        {
            return button != null && button.Command.CanExecute(null);
        }

        async Task OnCancelledAsync()
        {
            bool allowCancel = false;
            lock (_userInteractionLock)
            {
                if (!_hasUserInteracted)
                {
                    allowCancel = true;
                    _hasUserInteracted = true;
                }
            }

            if (allowCancel)
            {
                await _pageNavigationService.DismissModalAsync(this, TransitionAnimation.None);
                // Without a client cancel command, cancelling only dismisses the sheet.
                ClientCancelCommand?.Execute(null);
            }
        }
    }
}
