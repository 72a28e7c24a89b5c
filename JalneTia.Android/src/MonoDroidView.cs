/*
 * Typed layer over MonoDroidView. ViewModel is exposed as TViewModel by casting the base property.
 * Subclasses get a helper that builds an account-code pick list whose enabled state and selected
 * item are bound to view-model property paths. InitializeServices is a no-op hook that subclasses
 * override.
 */
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using CommunityToolkit.Maui.Markup;

namespace JalneTia
{
    public class MonoDroidView<TViewModel> : MonoDroidView where TViewModel : ViewModel
    {
        protected ListPickList CreateAccountCodePicker(string selectedItemBindingPath, string isEnabledBindingPath, IEnumerable<AccountCodeEntity> itemSource = null)
        {
            // With no item source, every account code in the default domain context is offered.
            var items = itemSource ?? MellatraDomainContext.Default.AccountCodes;
            var pickList = new ListPickList(Context, AppStrings.AccountingCode)
            {
                ItemsSource = items,
                DisplayPath = nameof(AccountCodeEntity.Description),
                AllowUnselect = true
            }.SetAutomationIdForView("AccountCode");

            BindIsEnabledProperty(pickList, isEnabledBindingPath);
            BindSelectedItemProperty(pickList, selectedItemBindingPath);

            return pickList;
        }

        private void BindIsEnabledProperty(ListPickList accountCodePickList, string isEnabledBindingPath)
        {
            BindViewModelPropertyToElementProperty(accountCodePickList, "IsEnabled", isEnabledBindingPath);
        }

        private void BindSelectedItemProperty(ListPickList accountCodePickList, string selectedItemBindingPath)
        {
            BindViewModelPropertyToElementProperty(accountCodePickList, nameof(accountCodePickList.SelectedItem), selectedItemBindingPath);
        }

        /// <summary>
        /// Binds nothing when the view is null or either name is empty. Otherwise it adds a legacy
        /// binding between the element property and the path on the view model held at this moment.
        /// </summary>
        private void BindViewModelPropertyToElementProperty(ListItemView itemView, string sourcePropertyName, string targetPropertyPath)
        {
            if (itemView == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(sourcePropertyName) && !string.IsNullOrEmpty(targetPropertyPath))
            {
                itemView.LegacyBindings.Add(sourcePropertyName, ViewModel, targetPropertyPath);
            }
        }

        public new TViewModel ViewModel
        {
            // Casting the base value throws InvalidCastException if Bind later stored a view model
            // that is not a TViewModel.
            get => (TViewModel) base.ViewModel!;
            set => base.ViewModel = value;
        }

        public MonoDroidView(MainActivity mainActivity, TViewModel viewModel) : base(mainActivity, viewModel)
        {
            // Assigned again through the typed setter; the base constructor has already stored the
            // same object.
            ViewModel = viewModel;
            // Services are resolved during base construction, before any subclass builds its content.
            InitializeServices();
        }

        protected virtual void InitializeServices() { }
    }
}
