/*
 * Hosts a XAML-built search entry (SearchField, CancelButton, SearchViewFrame) inside a Grid and
 * exposes bindable loading, placeholder and text properties. When SearchText or the placeholder
 * changes, the property-changed callbacks copy the new value into SearchField, and a SearchText
 * change is also re-raised as SearchTextChanged. The focus and cancel handlers restyle the frame
 * and clear the entry.
 */
using System;
using System.CodeDom.Compiler;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JalneTia;

public partial class SearchEntryView : Grid
{
    public static BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(SearchEntryView), false, Microsoft.Maui.Controls.BindingMode.OneWay);

    public static BindableProperty SearchPlaceholderTextProperty = BindableProperty.Create(
        nameof(SearchPlaceholderText),
        typeof(string),
        typeof(SearchEntryView),
        AppStrings.SearchPlaceholderText,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay,
        propertyChanged: PlaceholderTextChanged);

    /// <summary>
    /// Binds TwoWay by default. The callback runs when a set value differs from the current one,
    /// not on the initial default.
    /// </summary>
    public static BindableProperty SearchTextProperty = BindableProperty.Create(
        nameof(SearchText),
        typeof(string),
        typeof(SearchEntryView),
        string.Empty,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay,
        propertyChanged: SearchTextPropertyChanged);

    public bool IsLoading
    {
        get => (bool)GetValue(IsLoadingProperty);
        set => SetValue(IsLoadingProperty, value);
    }

    public string SearchPlaceholderText
    {
        get => (string)GetValue(SearchPlaceholderTextProperty);
        set => SetValue(SearchPlaceholderTextProperty, value);
    }

    public string SearchText
    {
        get => (string)GetValue(SearchTextProperty);
        set => SetValue(SearchTextProperty, value);
    }

    public event EventHandler<TextChangedEventArgs> SearchTextChanged;

    private static void PlaceholderTextChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var searchEntryView = (SearchEntryView)bindable;
        searchEntryView.SearchField.Placeholder = (string)newvalue;
    }

    private static void SearchTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var searchEntryView = (SearchEntryView)bindable;
        searchEntryView.SearchField.Text = (string)newvalue;
        // The event args carry the old and new values as strings, and a null value stays null.
        searchEntryView.SearchTextChanged?.Invoke(searchEntryView, new TextChangedEventArgs(oldvalue?.ToString(), newvalue?.ToString()));
    }

    public SearchEntryView()
    {
        InitializeComponent();
    }

    public string GetSearchText()
    {
        // Reads the visible entry text rather than the bindable property, and returns null before
        // InitializeComponent has created SearchField.
        return SearchField?.Text;
    }

    public void OnFocusChanged(object sender, FocusEventArgs e)
    {
        if (SearchField == null)
            return;

        var isIos = ServiceManager.Current.DeviceService.ClientType == ClientType.IOS;

        // The cancel button is visible only on iOS clients while the field has focus.
        CancelButton.IsVisible = isIos && e.IsFocused;

        SearchField.BackgroundColor = StyleHelper.Paper;
        SearchViewFrame.BackgroundColor = StyleHelper.Paper;
        // Focus is shown only through the blue border. The backgrounds are reset to Paper on both
        // focus and blur.
        SearchViewFrame.BorderColor = e.IsFocused ? StyleHelper.Blueprint : Colors.Transparent;
    }

    public void OnCancelClicked(object sender, EventArgs e)
    {
        if (SearchField == null)
            return;

        SearchField.Unfocus();
        SearchField.Text = string.Empty;
    }
}
