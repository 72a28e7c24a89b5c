/*
 * Builds, in code rather than markup, a full-page offer to start a trial. The page has a
 * navigation bar on top, a scrolling body in the middle and a start-trial button fixed at the
 * bottom. The constructor passes the view model to the base class and then calls Render, which
 * assembles the page from smaller Render methods, each returning one View placed into a grid cell.
 * Only two parts talk to the view model: a label bound to ReferralRewardAmount, and the button,
 * whose command runs ConvertToTrialAsync.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

public class FreemiumToTrialPromotionalView : MauiView<FreemiumToTrialPromotionalViewModel>
{
    public FreemiumToTrialPromotionalView(FreemiumToTrialPromotionalViewModel viewModel) : base(viewModel)
    {
        // Render runs once, after the base constructor, because the Render methods read ViewModel
        // to build the binding and the command.
        Render();
    }

    private void Render()
    {
        // The navigation bar and the button rows are Auto and the body row is Star, so the body
        // takes whatever height is left and the button stays at the bottom edge instead of
        // scrolling away.
        Content = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto },
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
            },
            Children =
            {
                RenderNavigationBar().Column(0).Row(0),
                RenderBody().Column(0).Row(1),
                RenderStartTrialButton().Column(0).Row(2),
            },
        };
    }

    private View RenderNavigationBar() => new GridNavigationBar
    {
        Title = AppStrings.FreeTrial,
        BottomBorderVisible = true,
    };

    /// <summary>
    /// The body sits in a ScrollView so its five Auto rows, 30 apart, scroll on short screens
    /// instead of pushing the start-trial button off the page; the inner grid adds 16 of padding on
    /// every side.
    /// </summary>
    private View RenderBody() =>
        new ScrollView
        {
            Content = new Grid
            {
                RowSpacing = 30,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                },
                Children =
                {
                    new FontImage
                        {
                            // The icon is a FontAwesome solid glyph at size 72 in the Blueprint
                            // colour, centred horizontally and aligned to the top of row 0.
                            Glyph = "\uF559",
                            GlyphColor = StyleHelper.Blueprint,
                            GlyphFontFamily = FontImageSourceType.FontAwesomeSolid,
                            GlyphSize = 72
                        }.Column(0).Row(0)
                        .CenterHorizontal().Top(),

                    new Label
                        {
                            FormattedText = new FormattedString
                            {
                                Spans =
                                {
                                    new Span
                                    {
                                        // The heading is one label made of two size-24 spans, with
                                        // only the suffix bold; its width is capped at 315 and its
                                        // text is centred, so longer text wraps into centred
                                        // lines.
                                        Text = AppStrings.FreemiumPromotionalTitlePrefix,
                                    }.FontSize(24),

                                    new Span
                                    {
                                        Text = AppStrings.FreemiumPromotionalTitleSuffix,
                                    }.Bold().FontSize(24),
                                },
                            },
                        }.Column(0).Row(1)
                        .Width(315)
                        .CenterHorizontal().TextCenterHorizontal(),

                    new Frame
                    {
                        HasShadow = false,
                        BorderColor = StyleHelper.Blueprint,
                        Content = new VerticalStackLayout
                        {
                            Children =
                            {
                                new Label
                                    {
                                        // Setting BindingContext explicitly makes the Text binding
                                        // to ReferralRewardAmount resolve against the view model,
                                        // whatever context the surrounding frame inherits; the
                                        // amount shows at size 48, bold, above the credit caption.
                                        BindingContext = ViewModel,
                                    }
                                    .Center()
                                    .Bind
                                    (
                                        Label.TextProperty,
                                        nameof(FreemiumToTrialPromotionalViewModel.ReferralRewardAmount)
                                    )
                                    .Center()
                                    .FontSize(48)
                                    .Bold()
                                    .TextColor(StyleHelper.Blueprint),

                                new Label()
                                    .Center()
                                    .FontSize(20)
                                    .Text(AppStrings.CreditIncluded)
                                    .TextColor(StyleHelper.Blueprint),
                            },
                        },
                    }.Column(0).Row(2)
                    .Center(),

                    new Label
                        {
                            Text = AppStrings.FreemiumPromotionalDescriptionHeader,
                        }.Column(0).Row(3)
                        .Width(260)
                        .Center().TextCenterHorizontal()
                        .Bold().FontSize(16),

                    RenderFeatureList().Column(0).Row(4),
                }
            }.Padding(16),
        }.Fill();

    /// <summary>
    /// AsyncRelayCommand by default reports CanExecute as false while ConvertToTrialAsync is still
    /// running, so repeated taps do not start a second conversion. The margins are left 20, top 0,
    /// right 20 and bottom 16.
    /// </summary>
    private View RenderStartTrialButton() =>
        new Button
        {
            Command = new AsyncRelayCommand(ViewModel.ConvertToTrialAsync),
        }
            .Start()
            .FillHorizontal()
            .Text(AppStrings.StartTrial)
            .Margins(20, 0, 20, 16)
            .Style(ButtonStyles.ActionButton)
            .BindingContext(ViewModel);

    /// <summary>
    /// Six items fill a two-column, three-row grid in reading order, left then right on each row,
    /// with 6 of spacing both ways; a seventh item would need another RowDefinition and its own
    /// Column/Row pair.
    /// </summary>
    private View RenderFeatureList() =>
        new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star },
            },
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
            },
            ColumnSpacing = 6,
            RowSpacing = 6,
            Children =
            {
                RenderFeatureItemView(AppStrings.FreemiumPromotionFeatureEnquiries).Column(0).Row(0),
                RenderFeatureItemView(AppStrings.FreemiumPromotionFeatureJobs).Column(1).Row(0),

                RenderFeatureItemView(AppStrings.FreemiumPromotionFeatureQuoting).Column(0).Row(1),
                RenderFeatureItemView(AppStrings.FreemiumPromotionFeatureInvoicing).Column(1).Row(1),

                RenderFeatureItemView(AppStrings.FreemiumPromotionFeatureScheduling).Column(0).Row(2),
                RenderFeatureItemView(AppStrings.FreemiumPromotionFeaturePaymentsAndMore).Column(1).Row(2),
            },
        }.Width(320)
            .Center()
            .BindingContext(ViewModel);

    /// <summary>
    /// Each item is a check icon followed by the feature text at size 16, both vertically centred
    /// and start-aligned, 6 apart.
    /// </summary>
    private View RenderFeatureItemView(string featureLabel) =>
        new HorizontalStackLayout
        {
            Spacing = 6,
            Children =
            {
                new FontImage
                {
                    Glyph = "✓", // fa-solid fa-check
                    GlyphColor = StyleHelper.Blueprint,
                    GlyphFontFamily = FontImageSourceType.FontAwesomeSolid,
                    GlyphSize = 16
                }.Start().CenterVertical(),

                new Label()
                    .Text(featureLabel)
                    .CenterVertical()
                    .Start()
                    .FontSize(16),
            },
        };
}
