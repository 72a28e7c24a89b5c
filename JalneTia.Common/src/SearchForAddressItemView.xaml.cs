/*
 * A list cell with a title line and a subtitle line. Each bindable property's change callback
 * copies the new string into its label and hides that label when the string is null or empty, so a
 * cell without a subtitle shows only the title.
 */
using Microsoft.Maui.Controls;
namespace JalneTia;

public partial class SearchForAddressItemView : ViewCell
{
	public static readonly BindableProperty TitleTextProperty =
		BindableProperty.Create(nameof(TitleText), typeof(string), typeof(SearchForAddressItemView), propertyChanged: TitleTextPropertyChanged);

	public static readonly BindableProperty SubtitleTextProperty =
		BindableProperty.Create(nameof(SubtitleText), typeof(string), typeof(SearchForAddressItemView), propertyChanged: SubtitleTextPropertyChanged);

	public string TitleText
	{
		get { return (string)GetValue(TitleTextProperty); }
		set { SetValue(TitleTextProperty, value); }
	}

	public string SubtitleText
	{
		get { return (string)GetValue(SubtitleTextProperty); }
		set { SetValue(SubtitleTextProperty, value); }
	}

	public SearchForAddressItemView()
	{
		// The callbacks below reach TitleLabel and SubtitleLabel, so the labels must exist before
		// either property is first changed.
		InitializeComponent();
	}

	private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var view = (SearchForAddressItemView)bindable;
		var text = (string)newValue;

		view.TitleLabel.Text = text;
		// A callback runs only when the value actually changes, so a value left at its null
		// default never reaches this line.
		view.TitleLabel.IsVisible = string.IsNullOrEmpty(text) == false;
	}

	private static void SubtitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var view = (SearchForAddressItemView)bindable;
		var text = (string)newValue;

		view.SubtitleLabel.Text = text;
		view.SubtitleLabel.IsVisible = string.IsNullOrEmpty(text) == false;
	}
}
