/*
 * Edits one product group entity in a slide-in detail view and tells the caller whether it was
 * saved. ShowDetailView opens the view and awaits a completion source that DismissView completes,
 * so the caller resumes only once the view closes. Saving needs the validator to accept the
 * category, and cancelling reverts the entity in the shared domain context.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    public class CategoryDetailViewModel : ViewModel
    {
        #region Constructors
        public CategoryDetailViewModel(IWorkspace workspace, ProductGroupEntity category)
            : base(workspace)
        {
            if (category == null) throw new ArgumentNullException(nameof(category));

            Category = category;
            SaveCommand = new Command(async () => await SaveCategory());
            CancelCommand = new Command(() => DismissView(false));
        }
        #endregion

        #region Properties
        public override bool IsDetailView => true;

        public ProductGroupEntity Category { get; }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        #region Methods
        private async Task SaveCategory()
        {
            if (Validator.Validate(Category))
            {
                await Save();
            }
        }

        private async Task Save()
        {
            // Only the category is submitted, and the view closes with true only when the submit
            // reports success; otherwise it stays open.
            if (await MellatraDomainContext.Default.SubmitChanges(new Entity[] { Category }))
            {
                DismissView(true);
            }
        }
        #endregion

        #region User Operations
        private TaskCompletionSource<bool> _tcs;

        public async Task<bool> ShowDetailView()
        {
            _tcs = new TaskCompletionSource<bool>();

            OpenView(TransitionAnimation.Slide);

            return await _tcs.Task;
        }

        public void DismissView(bool save = false)
        {
            if (!save)
            {
                MellatraDomainContext.Default.RevertEntity(Category);
            }

            // The null check and TrySetResult let DismissView run even when ShowDetailView was
            // never called or a result was already set.
            _tcs?.TrySetResult(save);

            CloseView(TransitionAnimation.Slide);
        }
        #endregion
    }
}
