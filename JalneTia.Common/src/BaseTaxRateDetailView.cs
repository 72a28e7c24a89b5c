/*
 * Builds an edit page for a tax rate, with a description and a percentage rate bound two-way to
 * the view model, under a navigation bar whose Cancel and Save buttons run the view model's
 * commands. Subclasses supply the title and call Render from their own constructor. Render builds
 * the bar and the body and assigns Content, and RenderBody also stores the two entry controls in
 * public fields. The hardware back button goes to the view model's Cancel instead of the default
 * navigation.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls.Shapes;

namespace JalneTia;

public abstract class BaseTaxRateDetailView<TTaxRateDetailViewModel> : MauiView<TTaxRateDetailViewModel>
    where TTaxRateDetailViewModel : BaseTaxRateDetailViewModel
{
    /// <summary>
    /// Read by RenderNavigationBar while Render runs, which in a subclass is during its
    /// constructor.
    /// </summary>
    protected abstract string PageTitle { get; }

    /// <summary>
    /// Both stay null until RenderBody runs, and each later Render replaces them with new controls.
    /// </summary>
    public ListEntryText Description;
    public ListEntryNumeric Rate;

    protected BaseTaxRateDetailView(TTaxRateDetailViewModel viewModel) : base(viewModel)
    {
        // Set in the base constructor, before any subclass calls Render, so the bindings made in
        // RenderBody resolve against the view model; validation targets the same object.
        BindingContext = ViewModel;
        ObjectToValidate = ViewModel;
    }

    protected void Render()
    {
        var detailPageLayout = new DetailPageLayout()
        {
            NavigationBar = RenderNavigationBar(),
            Body          = RenderBody()
        };

        // Replaces any previous content, so calling Render again rebuilds the whole page.
        Content = detailPageLayout;
    }

    protected View RenderNavigationBar()
    {
        var cancelButton = new ToolbarButton
        {
            HorizontalOptions = LayoutOptions.Start,
            TextColor = StyleHelper.TextColor,
            BackgroundColor = StyleHelper.Aluminium,
            Text = AppStrings.Cancel,
            Margin            = new Thickness(12, 0, 0, 0),
            Command           = this.ViewModel.CancelCommand
        };

        var doneButton = new ToolbarButton
        {
            HorizontalOptions = LayoutOptions.End,
            TextColor = StyleHelper.LightTextColor,
            BackgroundColor = StyleHelper.Blueprint,
            Text              = AppStrings.Save,
            Margin            = new Thickness(0, 0, 12, 0),

            Command = this.ViewModel.SaveCommand
        };

        // Columns 0 and 2 place Cancel at the left edge and Save at the right edge of the bar.
        return new GridNavigationBar
        {
            Title                    = PageTitle,
            BottomBorderVisible      = true,
            BackgroundColor          = StyleHelper.NavigationBackgroundColor,
            TitleTextColor           = StyleHelper.TextColor,
            Children =
            {
                cancelButton.Row(0).Column(0),
                doneButton.Row(0).Column(2)
            },
        };
    }

    protected View RenderBody()
    {
        Description = new ListEntryText
        {
            TitleText   = AppStrings.DisplayName,
            Keyboard    = Keyboard.Default,
            Behaviors   =
            {
                new ListEntryTextBehavior(),
            }
        }.Bind(ListEntryText.DetailTextProperty, nameof(ViewModel.Description), Microsoft.Maui.Controls.BindingMode.TwoWay);

        // ValueText only sets the initial display; the entered rate reaches ViewModel.Rate through
        // the two-way binding on NumericTextProperty.
        Rate = new ListEntryNumeric
        {
            TitleText    = AppStrings.TaxRate,
            ShowAsPercentage = true,
            ValueText    = "0.00%",
            Behaviors    =
            {
                new ListEntryTextBehavior(),
            }
        }.Bind(ListEntryNumeric.NumericTextProperty, nameof(ViewModel.Rate), Microsoft.Maui.Controls.BindingMode.TwoWay);

        var body = new StackLayout
        {
            BackgroundColor = StyleHelper.Aluminium,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Spacing = 0,
            Children =
            {
                Description,
                Rate
            }
        };
        
        return body;
    }
    
    /// <summary>
    /// Returning true marks the press as handled, so the platform does not pop the page itself;
    /// closing is left to ViewModel.Cancel.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        this.ViewModel.Cancel();
        return true;
    }
}
