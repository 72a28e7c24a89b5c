/*
 * Screen for choosing an item template to apply. It has a searchable template picker, an optional
 * checkbox for updating prices and an optional warning row. The constructor builds the rows first
 * and then calls OnBind, which needs those fields set before it binds the picker to
 * SelectedTemplate and the checkbox to ShouldUpdateTemplatePrices. The checkbox exists only when
 * the MigrationJobTemplates feature is on or the template type is not "Job", and the warning
 * appears only when the view model is not creating an item from a template. The Cancel and OK
 * toolbar buttons call CancelSelectTemplate and ApplyTemplate on the view model.
 */
using Android.Views;
using Mellatra.Core;
using JalneTia.Common;
using static Android.Widget.ListView;

namespace JalneTia
{
    /// <remarks />
    public sealed class ItemTemplateSelectorView<TTemplateType, TBaseEntity> : ToolBarTableView<ItemTemplateSelectorViewModel<TTemplateType, TBaseEntity>> where TTemplateType : IItemTemplate where TBaseEntity : Entity
	{
        ListSearchablePickList _selectedTemplate;
        ListLabelledCheckBox _updatePrices;
        ListLabelledTextView _warning;

        /// <remarks />
        public ItemTemplateSelectorView(MainActivity mainActivity, ItemTemplateSelectorViewModel<TTemplateType, TBaseEntity> viewModel) : base(mainActivity, viewModel)
        {
            this.InitializeItems();
			this.OnBind();
        }

        /// <remarks />
        protected override void OnBind()
        {
            // TemplateType is formatted into the localized title, so one screen serves every
            // template type.
            this.ToolBar.Title = string.Format(AppStrings.UseItemTemplate, this.ViewModel.TemplateType);
            _selectedTemplate.LegacyBindings.Add(nameof(ListSearchablePickList.SelectedItem), this.ViewModel, "SelectedTemplate");

            // This test must match the one in InitializeItems, because _updatePrices is created
            // only when it holds and would otherwise be unset here.
            if (AppSettings.IsFeatureEnabled(Feature.MigrationJobTemplates) || this.ViewModel.TemplateType != "Job")
            {
                _updatePrices.LegacyBindings.Add(nameof(ListLabelledCheckBox.IsChecked), this.ViewModel, "ShouldUpdateTemplatePrices");
            }
        }

        /// <summary>
        /// Builds the single table section, adding rows in a fixed order: picker, then checkbox,
        /// then warning, each under its own condition. The picker searches asynchronously through
        /// the view model's SearchTemplates, shows each template by TemplateName and does not allow
        /// its text to be edited.
        /// </summary>
        void InitializeItems()
        {
            // Create a list containing the templates
            _selectedTemplate = new ListSearchablePickList(Context, AppStrings.SelectTemplate)
            {
                DisplayPath = "TemplateName",
                SearchHint = AppStrings.FindTemplate,
                NoItemsHint = string.Format(AppStrings.ItemTemplateNotFound, this.ViewModel.TemplateType),
                NoItemsExistText = string.Format(AppStrings.ItemTemplateNotCreated, this.ViewModel.TemplateType),
                IsNoItemsHintVisible = true,
                ListViewItemViewType = typeof(TemplateListItemView),
                Hint = AppStrings.Required,
                IsTextEditable = false,
                Enabled = true,
                UseAsync = true,
                SearchAsync = this.ViewModel.SearchTemplates
            }.SetAutomationIdForView("Template"); ;

            var section = new TableViewSection(Context) { _selectedTemplate };

            // For a "Job" template with MigrationJobTemplates off, no checkbox is created, so the
            // section holds only the picker and possibly the warning.
            if (AppSettings.IsFeatureEnabled(Feature.MigrationJobTemplates) || this.ViewModel.TemplateType != "Job")
            {
                _updatePrices = new ListLabelledCheckBox(Context, AppStrings.UpdateTemplate)
                {

                    IsLabelTextMultiline = true,
                };
                section.Add(_updatePrices);
            }

            if (!ViewModel.CreatingItemFromTemplate)
            {
                // The warning row is disabled and shows the warning text with the template type
                // formatted in.
                _warning = new ListLabelledTextView(Context)
                {
                    LabelTextColor = ColorHelper.Laser,
                    LabelText = "Please Note",
                    Text = string.Format(AppStrings.UseItemTemplateWarning, this.ViewModel.TemplateType),
                    IsMultiline = true,
                    Orientation = Android.Widget.Orientation.Vertical,
                    Gravity = GravityFlags.Start,
                    IsEnabled = false
                };
                section.Add(_warning);
            }

            this.TableView.Sections.Add(section);
        }

        /// <remarks />
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            this.ToolBar.LeftViews = new[]
            {
                new ToolBarButton(Context, SystemButtonType.Cancel, this.ViewModel.CancelSelectTemplate)
                .SetAutomationIdForView("Cancel")
            };

            this.ToolBar.RightViews = new[]
            {
                new ToolBarButton(Context, SystemButtonType.OK, this.ViewModel.ApplyTemplate)
                .SetAutomationIdForView("OK")
            };
        }
	}
}
