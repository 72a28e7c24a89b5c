// Stand-in for CommunityToolkit.Maui.Markup's DefaultBindableProperties: the property that Bind
// and BindCommand use when the caller names none.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Markup
{
    public static class DefaultBindableProperties
    {
        public static BindableProperty GetFor(BindableObject bindable) => bindable switch
        {
            Label => Label.TextProperty,
            Entry => Entry.TextProperty,
            Editor => Editor.TextProperty,
            SearchBar => SearchBar.TextProperty,
            Button => Button.TextProperty,
            Span => Span.TextProperty,
            Image => Image.SourceProperty,
            ImageButton => ImageButton.SourceProperty,
            FontImageSource => FontImageSource.GlyphProperty,
            Switch => Switch.IsToggledProperty,
            CheckBox => CheckBox.IsCheckedProperty,
            RadioButton => RadioButton.IsCheckedProperty,
            Slider => Slider.ValueProperty,
            Stepper => Stepper.ValueProperty,
            ProgressBar => ProgressBar.ProgressProperty,
            ActivityIndicator => ActivityIndicator.IsRunningProperty,
            DatePicker => DatePicker.DateProperty,
            TimePicker => TimePicker.TimeProperty,
            Picker => Picker.SelectedIndexProperty,
            ItemsView => ItemsView.ItemsSourceProperty,
            ListView => ListView.ItemsSourceProperty,
            TextCell => TextCell.TextProperty,
            ContentView => ContentView.ContentProperty,
            ContentPresenter => ContentPresenter.ContentProperty,
            WebView => WebView.SourceProperty,
            _ => throw new ArgumentException($"No default bindable property is registered for {bindable.GetType().FullName}")
        };

        public static (BindableProperty Command, BindableProperty Parameter) GetCommandFor(BindableObject bindable) => bindable switch
        {
            Button => (Button.CommandProperty, Button.CommandParameterProperty),
            ImageButton => (ImageButton.CommandProperty, ImageButton.CommandParameterProperty),
            TextCell => (TextCell.CommandProperty, TextCell.CommandParameterProperty),
            SearchBar => (SearchBar.SearchCommandProperty, SearchBar.SearchCommandParameterProperty),
            RefreshView => (RefreshView.CommandProperty, RefreshView.CommandParameterProperty),
            SwipeItem => (SwipeItem.CommandProperty, SwipeItem.CommandParameterProperty),
            MenuItem => (MenuItem.CommandProperty, MenuItem.CommandParameterProperty),
            TapGestureRecognizer => (TapGestureRecognizer.CommandProperty, TapGestureRecognizer.CommandParameterProperty),
            _ => throw new ArgumentException($"No default command property is registered for {bindable.GetType().FullName}")
        };
    }
}
