/*
 * Builds the invoice list page in code: a filtered list layout with a toolbar header, four filter
 * tabs that each carry their own empty-state view, a search entry, a paged invoice list and a
 * floating add button. Converters go into Resources first because later bindings fetch them by
 * key. With zero invoices, search text shows the no-results label and no search text shows the
 * filter's empty state.
 */
namespace JalneTia
{
    using System.Collections.ObjectModel;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Internals;
    using Microsoft.Maui.Controls.Xaml;
    using Microsoft.Maui.Graphics;
    using JalneTia.Common.Framework.Binding.Forms.Enumerations;
    using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Invoices;
    using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
    using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
    using JalneTia.Common.Views.Common.Controls.Modern;
    using JalneTia.Common.Views.Common.Controls.Modern.ListViews;
    using ModernToolbar = JalneTia.Common.Views.Common.Controls.Modern.Toolbar;
    using MauiListView = Microsoft.Maui.Controls.ListView;

    public partial class InvoiceListView : global::JalneTia.MauiView<global::JalneTia.InvoiceListViewModel>
    {
        private InvoiceListView InvoiceListRootView;
        private FilteredListViewLayout ListView;
        private ModernToolbar Toolbar;

        /// <summary>
        /// The three fields are assigned below, which the MemberNotNull attributes require.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(InvoiceListRootView))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(ListView))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(Toolbar))]
        private void InitializeComponent()
        {
            var MainListView = new FilteredListViewLayout();
            var headerGrid = new Grid();
            var toolbar = new ModernToolbar();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("InvoiceListRootView", this);
            if (this.StyleId == null) this.StyleId = "InvoiceListRootView";
            nameScope.RegisterName("ListView", MainListView);
            if (MainListView.StyleId == null) MainListView.StyleId = "ListView";
            nameScope.RegisterName("Toolbar", toolbar);
            if (toolbar.StyleId == null) toolbar.StyleId = "Toolbar";

            InvoiceListRootView = this;
            ListView = MainListView;
            Toolbar = toolbar;

            this.SetValue(global::Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            this.SetValue(VisualElement.BackgroundColorProperty, StyleHelper.White);

            this.Resources.Add("EmailStatusConverter", new EmailStatusToStringConverter());
            this.Resources.Add("DecimalStringConverter", ((IMarkupExtension)new DecimalToStringConverter()).ProvideValue(null));
            this.Resources.Add("AllTrueMultiConverter", new AllTrueMultiConverter());
            this.Resources.Add("HasValueConverter", ((IMarkupExtension)new HasValueConverter()).ProvideValue(null));
            this.Resources.Add("InverseHasValueConverter", ((IMarkupExtension)new InverseHasValueConverter()).ProvideValue(null));
            this.Resources.Add("LessOrEqualThanZeroConverter", ((IMarkupExtension)new NumberComparisonConverter
            {
                Comparison = NumberComparisons.LessOrEqualThan,
                NumberToCompare = 0,
            }).ProvideValue(null));

            MainListView.SetValue(Element.AutomationIdProperty, "InvoiceListView");
            MainListView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            MainListView.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
            MainListView.SetBinding(FilteredListViewLayout.SelectedFilterKeyProperty, new Microsoft.Maui.Controls.Binding("Filter"));
            MainListView.SetBinding(FilteredListViewLayout.IsLoadingProperty, new Microsoft.Maui.Controls.Binding("IsLoading"));
            MainListView.SetBinding(FilteredListViewLayout.FilterChangedCommandProperty, new Microsoft.Maui.Controls.Binding("TabChangedCommand", source: this));

            var noResultsBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)this.Resources["AllTrueMultiConverter"],
            };
            noResultsBinding.Bindings.Add(new Microsoft.Maui.Controls.Binding("ViewModel.Invoices.Count", converter: (IValueConverter)this.Resources["LessOrEqualThanZeroConverter"], source: this));
            noResultsBinding.Bindings.Add(new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: (IValueConverter)this.Resources["HasValueConverter"], source: this));
            MainListView.SetBinding(FilteredListViewLayout.ShowNoResultsStateProperty, noResultsBinding);

            var emptyStateBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)this.Resources["AllTrueMultiConverter"],
            };
            emptyStateBinding.Bindings.Add(new Microsoft.Maui.Controls.Binding("ViewModel.Invoices.Count", converter: (IValueConverter)this.Resources["LessOrEqualThanZeroConverter"], source: this));
            emptyStateBinding.Bindings.Add(new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", converter: (IValueConverter)this.Resources["InverseHasValueConverter"], source: this));
            MainListView.SetBinding(FilteredListViewLayout.ShowEmptyStateProperty, emptyStateBinding);

            headerGrid.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            headerGrid.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
            toolbar.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            toolbar.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
            toolbar.SetValue(ModernToolbar.TitleProperty, AppStrings.InvoicesNavCaption);
            toolbar.SetValue(ModernToolbar.TitleTextColorProperty, StyleHelper.Coal);
            toolbar.SetBinding(ModernToolbar.LeftButtonImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.DarkBackButton));
            toolbar.SetBinding(ModernToolbar.LeftButtonCommandProperty, new Microsoft.Maui.Controls.Binding("CloseCommand", source: this));
            toolbar.SetBinding(ModernToolbar.LeftButtonVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.CanGoBack", source: this));
            toolbar.SetValue(ModernToolbar.RightButtonVisibleProperty, false);
            headerGrid.Children.Add(toolbar);
            MainListView.SetValue(FilteredListViewLayout.HeaderViewProperty, headerGrid);

            var filters = new ObservableCollection<ListViewFilterSpec>
            {
                CreateFilterSpec(AppStrings.DraftInvoices, InvoiceListFilter.Draft, AppStrings.InvoiceEmptyStateDraftTitle, AppStrings.InvoiceEmptyStateDraftDetailText),
                CreateFilterSpec(AppStrings.Unpaid, InvoiceListFilter.Unpaid, AppStrings.InvoiceEmptyStateUnpaidTitle, AppStrings.InvoiceEmptyStateUnpaidDetailText),
                CreateFilterSpec(AppStrings.Overdue, InvoiceListFilter.Overdue, AppStrings.InvoiceEmptyStateOverdueTitle, AppStrings.InvoiceEmptyStateOverdueDetailText),
                CreateFilterSpec(AppStrings.All, InvoiceListFilter.All, AppStrings.InvoiceEmptyStateAllTitle, AppStrings.InvoiceEmptyStateAllDetailText),
            };
            MainListView.SetValue(FilteredListViewLayout.FiltersProperty, filters);

            var optionsButton = new Button();
            optionsButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
            optionsButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            optionsButton.SetValue(VisualElement.HeightRequestProperty, 30d);
            optionsButton.SetValue(VisualElement.WidthRequestProperty, 30d);
            optionsButton.SetValue(Button.PaddingProperty, new Thickness(0d));
            optionsButton.SetValue(View.MarginProperty, new Thickness(0d, 0d, 12d, 0d));
            optionsButton.SetValue(VisualElement.BackgroundColorProperty, Colors.Transparent);
            optionsButton.SetBinding(Button.CommandProperty, new Microsoft.Maui.Controls.Binding("ShowOptionsCommand", source: this));
            optionsButton.SetValue(Button.ImageSourceProperty, ImageSourceHelper.More);
            MainListView.SetValue(FilteredListViewLayout.FilterOptionRightViewProperty, optionsButton);

            var searchEntry = new SearchEntry();
            searchEntry.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            searchEntry.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
            searchEntry.SetValue(View.MarginProperty, new Thickness(16d, 8d, 16d, 0d));
            searchEntry.SetValue(SearchEntry.SearchPlaceholderProperty, AppStrings.SearchForInvoice);
            searchEntry.SetBinding(SearchEntry.SearchTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SearchText", source: this));
            searchEntry.SetBinding(SearchEntry.SearchCommandProperty, new Microsoft.Maui.Controls.Binding("SearchCommand", source: this));
            searchEntry.SetValue(Element.AutomationIdProperty, "SearchForInvoice");
            MainListView.SetValue(FilteredListViewLayout.SearchViewProperty, searchEntry);

            var invoicesListView = new CustomListView();
            invoicesListView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            invoicesListView.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
            invoicesListView.SetValue(MauiListView.HasUnevenRowsProperty, true);
            invoicesListView.SetValue(MauiListView.IsPullToRefreshEnabledProperty, true);
            invoicesListView.SetBinding(MauiListView.IsRefreshingProperty, new Microsoft.Maui.Controls.Binding("ViewModel.IsLoading", source: this));
            invoicesListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Microsoft.Maui.Controls.Binding("ViewModel.Invoices", source: this));
            invoicesListView.SetBinding(MauiListView.RefreshCommandProperty, new Microsoft.Maui.Controls.Binding("RefreshInvoicesCommand", source: this));
            invoicesListView.SetBinding(CustomListView.TapItemCommandProperty, new Microsoft.Maui.Controls.Binding("EditInvoiceCommand", source: this));
            var itemTemplate = new DataTemplate(() =>
            {
                var itemView = new InvoiceListItemView();
                itemView.SetBinding(InvoiceListItemView.KeyProperty, InvoiceItemBindings.Id);
                itemView.SetBinding(InvoiceListItemView.SelectedKeyProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SelectedInvoiceId", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(InvoiceListView))));
                itemView.SetBinding(InvoiceListItemView.InvoiceNumberProperty, InvoiceItemBindings.InvoiceNumber);
                itemView.SetBinding(InvoiceListItemView.CustomerInfoProperty, InvoiceItemBindings.CustomerAndCustomerLocationCaption);
                itemView.SetBinding(InvoiceListItemView.SentStatusProperty, new Microsoft.Maui.Controls.Binding(nameof(InvoiceEntity.LastEmailStatus), converter: (IValueConverter)this.Resources["EmailStatusConverter"]));
                itemView.SetBinding(InvoiceListItemView.DescriptionProperty, InvoiceItemBindings.Description);
                itemView.SetBinding(InvoiceListItemView.TotalProperty, new Microsoft.Maui.Controls.Binding(nameof(InvoiceEntity.Total), converter: (IValueConverter)this.Resources["DecimalStringConverter"], converterParameter: "{0:#,##0.00}"));
                itemView.SetBinding(InvoiceListItemView.StatusBadgePropertiesProperty, InvoiceItemBindings.StatusBadge);
                return new ViewCell { View = itemView };
            });
            invoicesListView.SetValue(ItemsView<Cell>.ItemTemplateProperty, itemTemplate);

            var loadMoreView = new ListLoadMoreView();
            loadMoreView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            loadMoreView.SetBinding(ListLoadMoreView.LoadCommandProperty, new Microsoft.Maui.Controls.Binding("LoadMoreCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(InvoiceListView))));
            loadMoreView.SetBinding(ListLoadMoreView.LoadCommandParameterProperty, new Microsoft.Maui.Controls.Binding("ViewModel.Filter", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(InvoiceListView))));
            loadMoreView.SetBinding(ListLoadMoreView.LoadTextProperty, new Microsoft.Maui.Controls.Binding("ViewModel.LoadMoreText", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(InvoiceListView))));
            loadMoreView.SetValue(ListLoadMoreView.LoadingTextProperty, AppStrings.LoadingInvoices);
            loadMoreView.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding("ViewModel.IsLoadMoreVisible", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(InvoiceListView))));
            invoicesListView.SetValue(MauiListView.FooterProperty, loadMoreView);
            MainListView.SetValue(FilteredListViewLayout.ListViewProperty, invoicesListView);

            var noResultsLabel = new Label();
            noResultsLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            noResultsLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
            noResultsLabel.SetValue(Label.FontSizeProperty, 17d);
            noResultsLabel.SetValue(Label.TextColorProperty, StyleHelper.Concrete);
            noResultsLabel.SetValue(Label.TextProperty, AppStrings.NoInvoices);
            MainListView.SetValue(FilteredListViewLayout.NoResultsViewProperty, noResultsLabel);

            var floatingActionButton = new MauiFloatingActionButton();
            floatingActionButton.SetBinding(View.HorizontalOptionsProperty, new Microsoft.Maui.Controls.Binding("FloatingActionButtonPosition", source: this));
            floatingActionButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            floatingActionButton.SetValue(View.MarginProperty, new Thickness(16d));
            floatingActionButton.SetBinding(MauiFloatingActionButton.CommandProperty, new Microsoft.Maui.Controls.Binding("AddNewInvoiceCommand", source: this));
            floatingActionButton.SetBinding(MauiFloatingActionButton.ParentPageProperty, new Microsoft.Maui.Controls.Binding(".", source: this));
            floatingActionButton.SetValue(Element.AutomationIdProperty, "FloatingActionButton");
            MainListView.OverlayViews.Add(floatingActionButton);

            this.SetValue(ContentPage.ContentProperty, MainListView);

            ListViewFilterSpec CreateFilterSpec(string caption, InvoiceListFilter filterKey, string title, string description)
            {
                var spec = new ListViewFilterSpec();
                spec.SetValue(ListViewFilterSpec.CaptionProperty, caption);
                spec.SetValue(ListViewFilterSpec.FilterKeyProperty, filterKey);

                var emptyStateView = new EmptyStateView();
                emptyStateView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
                emptyStateView.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
                emptyStateView.SetBinding(EmptyStateView.ImageSourceProperty, new Microsoft.Maui.Controls.Binding(".", source: ImageSourceHelper.EmptyInvoiceListImage));
                emptyStateView.SetValue(EmptyStateView.TitleProperty, title);
                emptyStateView.SetValue(EmptyStateView.DescriptionProperty, description);
                emptyStateView.SetValue(EmptyStateView.LearnMoreCaptionProperty, AppStrings.InvoiceEmptyStateLearnMoreText);
                emptyStateView.SetBinding(EmptyStateView.LearnMoreLinkProperty, new Microsoft.Maui.Controls.Binding("ViewModel.InvoiceHelpLink", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(InvoiceListView))));
                emptyStateView.SetValue(EmptyStateView.ChatBotWindowTitleProperty, AppStrings.InvoiceEmptyStateHelpArticleTitle);

                spec.SetValue(ContentView.ContentProperty, emptyStateView);
                return spec;
            }
        }
    }
}
