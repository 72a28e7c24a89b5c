/*
 * Edits four free-text custom fields for a job on a pushed workspace view and returns the values
 * through a callback. Edit loads the current values and the update flag, then pushes the view.
 * SaveCommand validates the view model, and only when no validation reasons come back does it pop
 * the view and pass all four values to the callback. The field captions are read from the system
 * options on each access.
 */
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    public class CustomInformationViewModel : ViewModel
    {
        private readonly CustomInformationCallback _callback;

        /// <summary>
        /// Bound by the view to decide whether the fields can be edited; the model itself never
        /// checks it, so SaveCommand still runs when it is false.
        /// </summary>
        private bool _canUpdate;
        private string _custom1;
        private string _custom2;
        private string _custom3;
        private string _custom4;

        public bool CanUpdate
        {
            get => _canUpdate;
            set => SetProperty(ref _canUpdate, value);
        }

        /// <summary>
        /// Not stored: each read returns the current option value, so a changed option shows on the
        /// next binding refresh.
        /// </summary>
        public string Custom1DisplayName => AppContext.Current.SystemOptions.JobCustom1DisplayName;
        public string Custom2DisplayName => AppContext.Current.SystemOptions.JobCustom2DisplayName;
        public string Custom3DisplayName => AppContext.Current.SystemOptions.JobCustom3DisplayName;
        public string Custom4DisplayName => AppContext.Current.SystemOptions.JobCustom4DisplayName;

        /// <summary>
        /// Each custom field carries a length limit of 100, which ValidateWithReasons enforces
        /// before saving.
        /// </summary>
        [Length(100)]
        [Description(typeof(AppStrings), nameof(AppStrings.Custom1))]
        public string Custom1
        {
            get => _custom1;
            set => SetProperty(ref _custom1, value);
        }

        [Length(100)]
        [Description(typeof(AppStrings), nameof(AppStrings.Custom2))]
        public string Custom2
        {
            get => _custom2;
            set => SetProperty(ref _custom2, value);
        }

        [Length(100)]
        [Description(typeof(AppStrings), nameof(AppStrings.Custom3))]
        public string Custom3
        {
            get => _custom3;
            set => SetProperty(ref _custom3, value);
        }

        [Length(100)]
        [Description(typeof(AppStrings), nameof(AppStrings.Custom4))]
        public string Custom4
        {
            get => _custom4;
            set => SetProperty(ref _custom4, value);
        }

        public ICommand SaveCommand { get; }

        public CustomInformationViewModel(IWorkspace workspace, CustomInformationCallback saveCallback) : base(
            workspace)
        {
            _callback = saveCallback;
            SaveCommand = new Command(() =>
            {
                var validationResults = Validator.ValidateWithReasons(this, false);
                // A null result and an empty collection both count as valid.
                if (validationResults == null || !validationResults.Any())
                {
                    // The view is popped before the callback runs, so the callback sees the
                    // workspace without this screen. A null callback is skipped, but the pop still
                    // happens.
                    PopViewFromWorkspace(TransitionAnimation.Slide);
                    _callback?.Invoke(Custom1, Custom2, Custom3, Custom4);
                }
            });
        }

        public void Edit(bool canUpdate, string custom1, string custom2, string custom3, string custom4)
        {
            CanUpdate = canUpdate;
            Custom1 = custom1;
            Custom2 = custom2;
            Custom3 = custom3;
            Custom4 = custom4;

            // Properties are set before the push, so the view binds to the loaded values and not
            // to stale ones.
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }
    }
}
