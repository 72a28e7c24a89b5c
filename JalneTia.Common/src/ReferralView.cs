/*
 * Builds the referral screen in code and binds it to a ReferralViewModel: a toolbar whose left
 * button runs BackCommand, then a body with description text, the referral code with a copy
 * action, and a terms-and-conditions link. Render is called from the constructor, after the base
 * constructor has set ViewModel, and it reads values such as ReferralReward straight from that
 * view model. The hardware back button goes through the same BackCommand as the toolbar.
 */
using System;
using CommunityToolkit.Maui.Markup;
using JalneTia.Common.Views.Common.Controls.Modern;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia;

public class ReferralView : MauiView<ReferralViewModel>
{
    public ReferralView (ReferralViewModel viewModel) : base(viewModel)
    {
        BindingContext = ViewModel;
        Content = Render();
    }

    Microsoft.Maui.Controls.View Render ()
    {
        // The Auto row keeps the toolbar at its natural height, and the Star row gives the body
        // all the remaining space.
        return new Grid
        {
            RowDefinitions = Rows.Define(Auto, Star),
            Children =
            {
                RenderNavigationBar().Row(0),
                RenderBody().Row(1)
            }
        };
    }

    Microsoft.Maui.Controls.View RenderNavigationBar ()
    {
        return new Toolbar
        {
            Title = AppStrings.ReferralPageTitle,
            BottomBorderVisible = true,
            BackgroundColor = StyleHelper.NavigationBackgroundColor,
            TitleTextColor = StyleHelper.TextColor,
            LeftButtonVisible = true,
            RightButtonVisible = false
        }
        .Bind(Toolbar.LeftButtonCommandProperty, nameof(ViewModel.BackCommand));
    }

    Microsoft.Maui.Controls.View RenderBody ()
    {
        return new Grid
        {
            RowDefinitions = Rows.Define(Auto, Auto, Auto, Auto),
            Children =
            {
                RenderCaption().Row(0),
                RenderSubtitle().Row(1),
                RenderReferralCode().Row(2),
                RenderTermsAndConditionsLink().Row(3)
            }
        }
        .Fill()
        .BackgroundColor(StyleHelper.Paper);
    }

    Microsoft.Maui.Controls.View RenderSubtitle()
    {
        return new Label() { Text = AppStrings.ReferralSubtitle }
        .TextColor(StyleHelper.Slate)
        .FontSize(12)
        .Paddings(left: 12, top: 18, right: 12, bottom: 6);
    }

    Microsoft.Maui.Controls.View RenderCaption()
    {
        // The reward text is passed through string.Format once, when the view is built. It is not
        // bound, so a later change to ReferralReward will not update this span.
        return new Grid
        {
            RowDefinitions = Rows.Define(Auto, Auto, Auto),
            Children =
            {
                new Label()
                .Row(0)
                .Text(AppStrings.ReferralDescriptionPart1)
                .FontSize(14)
                .Padding(6),
                new Label()
                .Row(1)
                .FormattedText(
                    new Span { Text = AppStrings.ReferralDescriptionPart2 },
                    new Span { Text = string.Format(AppStrings.ReferralDescriptionPart2Bold, ViewModel.ReferralReward), FontAttributes = FontAttributes.Bold })
                .FontSize(14)
                .Padding(6),
                new Label()
                .Row(2)
                .Text(AppStrings.ReferralDescriptionPart3)
                .FontSize(14)
                .Padding(6)
            }
        }
        .Fill()
        .Padding(6);
    }

    Microsoft.Maui.Controls.View RenderReferralCode()
    {
        // Both children land in the same default cell. The transparent Button is added last, so it
        // sits on top of the entry text and fills it, and a tap anywhere on the code runs
        // CopyCommand.
        return new Grid
        {
            new ListEntryText
            {
                DetailText = AppStrings.ReferralCopyLinkText,
                TitleTextColor = StyleHelper.TextColor,
                DetailTextColor = StyleHelper.Concrete
            }
            .Bind(
                ListEntryText.TitleTextProperty,
                nameof(ViewModel.ReferralCode)),
            new Button()
            .Fill()
            .BackgroundColor(Colors.Transparent)
            .BindCommand(nameof(ViewModel.CopyCommand))
        };
    }

    Microsoft.Maui.Controls.View RenderTermsAndConditionsLink()
    {
        // The tap gesture is on the whole grid, so both the caption and the icon trigger
        // TermsAndConditionsCommand. The Auto columns size the pair to its content so it can be
        // centred as one unit.
        return new Grid
        {
            ColumnDefinitions = Columns.Define(Auto, Auto),
            Children =
            {
                new Label { Text = AppStrings.ReferralTermsAndConditionsCaption }
                .Column(0)
                .TextCenter()
                .Center()
                .TextColor(StyleHelper.Blueprint)
                .FontSize(17),
                new Image()
                .Column(1)
                .Center()
                .Size(18)
                .Margins(left: 6)
                .Source(ImageSourceHelper.SettingsExternalLinkIcon)
            }
        }
        .Margin(18)
        .BindTapGesture(nameof(ViewModel.TermsAndConditionsCommand))
        .CenterHorizontal();
    }

    protected override bool OnBackButtonPressed()
    {
        // When BackCommand cannot run, the press is still reported as handled and nothing else
        // happens.
        if (!ViewModel.BackCommand.CanExecute(null))
        {
            return true;
        }

        ViewModel.BackCommand.Execute(null);
        return true;
    }
}
