/*
 * Screen for choosing an item template and applying it. It holds a searchable pick list bound to
 * SelectedTemplate, an optional checkbox bound to ShouldUpdateTemplatePrices, and a read-only
 * warning that is added only when CreatingItemFromTemplate is false. The constructor builds these
 * controls and then binds them in OnBind. The toolbar's Cancel and OK buttons call
 * CancelSelectTemplate and ApplyTemplate.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;

namespace JalneTia
{
    public sealed class ItemTemplateSelectorView<TTemplateType,TBaseEntity> : ToolBarTableView<ItemTemplateSelectorViewModel<TTemplateType, TBaseEntity>>
    where TTemplateType : IItemTemplate
    where TBaseEntity : Entity
    {

        private ListSearchablePickList _selectedTemplate;
        private ListLabelledCheckBox _updatePrices;

        private ListLabelledTextView _warning;

        #region Constructor
        public ItemTemplateSelectorView(MainActivity mainActivity, ItemTemplateSelectorViewModel<TTemplateType, TBaseEntity> viewModel) : base(mainActivity, viewModel)
        {
            // Order matters here: OnBind adds bindings on _selectedTemplate and _updatePrices, and
            // those controls exist only after InitializeItems has run.
            InitializeItems();
            OnBind();
        }
        #endregion

        protected override void OnBind()
        {
            // TemplateType fills the placeholder in the UseItemTemplate title format.
            ToolBar.Title = string.Format(AppStrings.UseItemTemplate, ViewModel.TemplateType);
                        
            _selectedTemplate.Bindings.Add(nameof(_selectedTemplate.SelectedItem), ViewModel, nameof(ItemTemplateSelectorViewModel<TTemplateType, TBaseEntity>.SelectedTemplate));
            // This check must match the one in InitializeItems, because _updatePrices is null
            // whenever it fails. For example, a TemplateType of "Job" with the feature off skips
            // both creating the checkbox and binding it.
            if (AppSettings.IsFeatureEnabled(Feature.TaskMiscCostProductManagement) || ViewModel.TemplateType != "Job")
            {
                _updatePrices.Bindings.Add(nameof(_updatePrices.IsChecked), ViewModel, nameof(ItemTemplateSelectorViewModel<TTemplateType, TBaseEntity>.ShouldUpdateTemplatePrices));
            }
        }

        private void InitializeItems()
        {
            // No ItemsSource is set. Items come through the SearchAsync delegate,
            // ViewModel.SearchTemplates, and each one is shown by its TemplateName.
            _selectedTemplate = new ListSearchablePickList(Context, AppStrings.SelectTemplate)
            {
                DisplayPath = "TemplateName",
                SearchHint = AppStrings.FindTemplate,
                NoItemsHint = string.Format(AppStrings.ItemTemplateNotFound,ViewModel.TemplateType),
                NoItemsExistText = string.Format(AppStrings.ItemTemplateNotCreated, ViewModel.TemplateType),
                IsNoItemsHintVisible = true,
                ListViewItemViewType = typeof(TemplateListItemView),
                Hint = AppStrings.Required,
                IsTextEditable = false,
                Enabled = true,
                UseAsync = true,
                SearchAsync = ViewModel.SearchTemplates
            };

            TableViewSection section = new TableViewSection(Context)
            {
                _selectedTemplate
            };

            if (AppSettings.IsFeatureEnabled(Feature.TaskMiscCostProductManagement) || ViewModel.TemplateType != "Job")
            {
                _updatePrices = new ListLabelledCheckBox(Context, AppStrings.UpdateTemplate)
                {
                    IsLabelTextMultiline = true,
                };
                section.Add(_updatePrices);
            }

            // Read-only note whose text is UseItemTemplateWarning, formatted with the template
            // type.
            if (!ViewModel.CreatingItemFromTemplate)
            {
                _warning = new ListLabelledTextView(Context)
                {
                    LabelTextColor = ColorHelper.Laser,
                    LabelText = "Please Note",
                    Text = string.Format(AppStrings.UseItemTemplateWarning, ViewModel.TemplateType),
                    IsMultiline = true,
                    Orientation = Android.Widget.Orientation.Vertical,
                    Gravity = GravityFlags.Start,
                    IsEnabled = false
                };
                section.Add(_warning);
            }
            
            // The section is added once all optional rows are in, and its rows keep the order they
            // were added: picker, checkbox, warning.
            TableView.Sections.Add(section);
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            ToolBar.LeftViews = new[]
            {
                new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.CancelSelectTemplate)
            };

            ToolBar.RightViews = new[]
            {
                new ToolBarButton(Context, SystemButtonType.OK, ViewModel.ApplyTemplate)
            };
        }        

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            
            base.OnShow();
        }        
    }
}
