/*
 * Lays out a toast as a one-row grid. An optional 30 by 30 icon sits in an auto-width first
 * column, and a vertical stack of title and message labels fills the second. Missing parts are
 * left out rather than added empty.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Markup;
using JalneTia.Presentation.UserInterfaces.Toast.View.Models;
using Microsoft.Maui.Controls;

namespace JalneTia.Presentation.UserInterfaces.Toast.View;

using View = Microsoft.Maui.Controls.View;

public class ToastContainer : ContentView
{
	private const int DefaultColumnSpacing = 6;
	private const int DefaultRowSpacing = 2;

	public ToastContainer(InfoBarDetail infoBarDetail)
	{
		var container = new Grid
		{
			ColumnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star)
			},
			RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition(GridLength.Auto)
			},
			ColumnSpacing = DefaultColumnSpacing
		};

		// With no icon, column 0 holds nothing and the details still go in column 1.
		if (infoBarDetail.Icon != null)
		{
			container.Add(ComposeIconView(infoBarDetail.Icon).Column(0).Row(0));
		}

		container.Add(ComposeDetailContainerView(infoBarDetail).Column(1).Row(0));

		Content = container;
	}

	private View ComposeDetailContainerView(InfoBarDetail infoBarDetail)
	{
		VerticalStackLayout detailContainer = new()
		{
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.Center,
			Spacing = DefaultRowSpacing
		};

		// A line is added only when it is present and non-empty, so a detail with neither line
		// yields an empty stack.
		if (infoBarDetail.TitleDetail.HasValue && !string.IsNullOrEmpty(infoBarDetail.TitleDetail.Value.Text))
		{
			detailContainer.Add(CreateLabelView(infoBarDetail.TitleDetail.Value));
		}

		if (infoBarDetail.MessageDetail.HasValue && !string.IsNullOrEmpty(infoBarDetail.MessageDetail.Value.Text))
		{
			detailContainer.Add(CreateLabelView(infoBarDetail.MessageDetail.Value));
		}

		return detailContainer;
	}

	private Image ComposeIconView(ImageSource iconImageSource)
	{
		return new Image
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			Source = iconImageSource,
			HeightRequest = 30,
			WidthRequest = 30
		};
	}

	/// <summary>
	/// The fallback to AlertDefaults.TextColor covers a default InfoBarTextDetail, whose TextColor
	/// is null because struct defaults skip its initializers.
	/// </summary>
	private Label CreateLabelView(InfoBarTextDetail infoBarTextDetail)
	{
		return new Label
		{
			Text = infoBarTextDetail.Text,
			TextColor = infoBarTextDetail.TextColor ?? AlertDefaults.TextColor,
			FontSize = infoBarTextDetail.TextSize
		};
	}
}
