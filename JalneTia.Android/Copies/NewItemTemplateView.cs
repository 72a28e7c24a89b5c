/*
 * Shows a small screen for naming a new template of a given entity type. The constructor loads the
 * layout, finds and sets up the name field, then binds. The toolbar's Cancel and OK buttons call
 * the view model's CancelCreateTemplate and CreateTemplate, and showing the screen opens the
 * keyboard on the name field.
 */
using JalneTia.Framework;
using JalneTia.Framework.Controls;
using JalneTia.Framework.Views;

namespace JalneTia
{
    public sealed class NewItemTemplateView<TTemplateType, TEntity> : MonoDroidView<NewItemTemplateViewModel<TTemplateType, TEntity>>
        where TTemplateType : Entity, IItemTemplate
        where TEntity : Entity
    {
        #region Initialization

        private ToolBar _toolBar;
        private ListLabelledEditText _templateName;

        public NewItemTemplateView(MainActivity mainActivity, NewItemTemplateViewModel<TTemplateType, TEntity> viewModel)
            : base(mainActivity, viewModel)
        {
            // The layout must be set first, because InitializeTemplateName and
            // UpdateToolBarButtons both find their controls by id in it.
            SetContentView(Resource.Layout.NewItemTemplateView_NoMellatraToolBar);

            InitializeTemplateName();

            OnBind();
        }

        #endregion

        #region BindAndUnbind

        protected override void OnBind()
        {
            // This call assigns _toolBar, so it must run before the title line below.
            UpdateToolBarButtons();

            // The title is set once from ViewModel.TemplateType and is not bound, so later changes
            // to that value do not update it.
            _toolBar.Title = string.Format(AppStrings.NewItemTemplate, ViewModel.TemplateType);
            _templateName.Bindings.Add("Text", ViewModel, "TemplateName", BindingMode.TwoWay);
        }


        #endregion

        #region Template Name

        private void InitializeTemplateName()
        {
            _templateName = FindViewById<ListLabelledEditText>(Resource.Id.templateName);
            _templateName.LabelText = AppStrings.TemplateName;
            _templateName.Orientation = Android.Widget.Orientation.Vertical;
            _templateName.Hint = AppStrings.Required;
        }

        #endregion

        #region ToolBar

        private void UpdateToolBarButtons()
        {
            _toolBar = FindViewById<ToolBar>(Resource.Id.toolBar);
            _toolBar.LeftViews = new[]
            {
                new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelCreateTemplate),
            };
            _toolBar.RightViews = new[]
            {
                new ToolBarButton(Context, SystemButtonType.OK, ViewModel.CreateTemplate),
            };
        }

        #endregion

        protected override void OnShow()
        {
            // Screen data is sent before the base show logic runs, and the keyboard is requested
            // last, once the view has been shown.
            ViewModel.SendScreenData();
            base.OnShow();
            _templateName.ShowKeyboardForView();
        }

    }
}
