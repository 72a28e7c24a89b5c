/*
 * Builds a small dialog that names a new template, made from the new_template layout. It has a
 * single name field bound to TemplateName and a toolbar with Cancel and OK, which call the view
 * model's cancel and create actions.
 */
using Android.Widget;

namespace JalneTia
{
	public sealed class NewItemTemplateView<TTemplateType, TEntity> : MonoDroidView<NewItemTemplateViewModel<TTemplateType, TEntity>> where TTemplateType : Entity, JalneTia.IItemTemplate where TEntity : Entity
	{
		private ToolBar _toolBar;
		private ListLabelledEditText _templateName;

		public NewItemTemplateView(MainActivity mainActivity, NewItemTemplateViewModel<TTemplateType, TEntity> viewModel) : base(mainActivity, viewModel)
		{
			// The layout must be set before the FindViewById lookups in the next two calls, or
			// they would find nothing.
			SetContentView(Resource.Layout.new_template);

			// The name field is looked up here, before OnBind, because OnBind binds _templateName.
			InitializeTemplateName();

			OnBind();
		}

		protected override void OnBind()
		{
			UpdateToolBarButtons();

			// The title fills the template type into the NewItemTemplate format string.
			_toolBar.Title = string.Format(AppStrings.NewItemTemplate, ViewModel.TemplateType);

			_templateName.LegacyBindings.Add("Text", ViewModel, "TemplateName");
		}

		private void InitializeTemplateName()
		{
			_templateName = FindViewById<ListLabelledEditText>(Resource.Id.template_name);
			_templateName.LabelText = AppStrings.TemplateName;
			_templateName.Orientation = Android.Widget.Orientation.Vertical;
			_templateName.Hint = AppStrings.Required;
		}

		private void UpdateToolBarButtons()
		{
			_toolBar = FindViewById<ToolBar>(Resource.Id.new_template_toolbar);
			// Each call replaces the toolbar's left and right button arrays, instead of appending
			// to them.
			_toolBar.LeftViews = new[] { new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelCreateTemplate) };
			_toolBar.RightViews = new[] { new ToolBarButton(Context, SystemButtonType.OK, ViewModel.CreateTemplate) };
		}

		protected override void OnShow()
		{
			base.OnShow();

			// The keyboard is raised only once the view is shown, so the user can start typing the
			// name straight away.
			_templateName.ShowKeyboardForView();
		}
	}
}
