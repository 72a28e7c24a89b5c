/*
 * Lays out quick note screens as a three-row grid: the navigation bar with Cancel and Save, a
 * stack of job number, customer and site address labels, and a row that fills the remaining height
 * with the NoteContent view. Each bindable property pushes its new value into the matching child
 * control from its change callback; the controls are never read back into the properties. Because
 * NoteContent is the content property, a view written inside the template in XAML is placed in the
 * third row.
 */
using System.Windows.Input;

namespace JalneTia;

/// <summary>
/// Frame of the quick note screens: a navigation bar with Cancel, the title and Save, the job's
/// number, customer and site address under it, and the note editor (the content set in XAML)
/// filling the rest.
/// </summary>
[ContentProperty(nameof(NoteContent))]
public class QuickNoteDetailTemplate : Grid
{
    /// <summary>
    /// The same pattern runs through each of these properties: the callback casts the bindable
    /// object to this template and copies the new value onto one child control.
    /// </summary>
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(QuickNoteDetailTemplate), propertyChanged: (b, o, n) => ((QuickNoteDetailTemplate)b).NavigationBar.Title = (string)n);
    public static readonly BindableProperty CancelCommandProperty = BindableProperty.Create(nameof(CancelCommand), typeof(ICommand), typeof(QuickNoteDetailTemplate), propertyChanged: (b, o, n) => ((QuickNoteDetailTemplate)b).CancelButton.Command = (ICommand)n);
    public static readonly BindableProperty SaveCommandProperty = BindableProperty.Create(nameof(SaveCommand), typeof(ICommand), typeof(QuickNoteDetailTemplate), propertyChanged: (b, o, n) => ((QuickNoteDetailTemplate)b).SaveButton.Command = (ICommand)n);
    public static readonly BindableProperty JobNumberProperty = BindableProperty.Create(nameof(JobNumber), typeof(string), typeof(QuickNoteDetailTemplate), propertyChanged: (b, o, n) => ((QuickNoteDetailTemplate)b).JobNumberLabel.Text = (string)n);
    public static readonly BindableProperty CustomerNameProperty = BindableProperty.Create(nameof(CustomerName), typeof(string), typeof(QuickNoteDetailTemplate), propertyChanged: (b, o, n) => ((QuickNoteDetailTemplate)b).CustomerNameLabel.Text = (string)n);
    public static readonly BindableProperty SiteAddressProperty = BindableProperty.Create(nameof(SiteAddress), typeof(string), typeof(QuickNoteDetailTemplate), propertyChanged: (b, o, n) => ((QuickNoteDetailTemplate)b).SiteAddressLabel.Text = (string)n);
    /// <summary>
    /// The callback receives both the old and the new view, so the previous note view can be taken
    /// out before the new one is added.
    /// </summary>
    public static readonly BindableProperty NoteContentProperty = BindableProperty.Create(nameof(NoteContent), typeof(View), typeof(QuickNoteDetailTemplate), propertyChanged: (b, o, n) => ((QuickNoteDetailTemplate)b).OnNoteContentChanged((View)o, (View)n));

    /// <summary>
    /// Created in field initializers, so the child controls exist before the constructor runs and
    /// before any property callback can reach them.
    /// </summary>
    private readonly GridNavigationBar NavigationBar = new GridNavigationBar { BottomBorderVisible = true, BackgroundColor = StyleHelper.White };
    private readonly Button CancelButton = new Button { Text = AppStrings.Cancel, AutomationId = "Cancel", BackgroundColor = Colors.Transparent, TextColor = StyleHelper.Blueprint, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
    private readonly ToolbarButton SaveButton = new ToolbarButton { Text = AppStrings.Save, AutomationId = "Save", TextColor = StyleHelper.LightTextColor, BackgroundColor = StyleHelper.Blueprint, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 12, 0) };
    private readonly Label JobNumberLabel = new Label { FontAttributes = FontAttributes.Bold, TextColor = StyleHelper.TextColor };
    private readonly Label CustomerNameLabel = new Label { TextColor = StyleHelper.TextColor };
    private readonly Label SiteAddressLabel = new Label { TextColor = StyleHelper.DisabledTextColor };

    public QuickNoteDetailTemplate()
    {
        // Auto-sized rows for the navigation bar and the job details, then a star row so the note
        // content takes up all remaining height.
        RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star));
        BackgroundColor = StyleHelper.White;
        // Cancel goes in column 0 and Save in column 2 of the navigation bar's own grid.
        NavigationBar.Add(CancelButton, 0, 0);
        NavigationBar.Add(SaveButton, 2, 0);
        this.Add(NavigationBar, 0, 0);
        // The three labels are stacked in row 1 with 12 horizontal and 8 vertical padding.
        this.Add(new VerticalStackLayout { Padding = new Thickness(12, 8), Children = { JobNumberLabel, CustomerNameLabel, SiteAddressLabel } }, 0, 1);
    }

    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

    public ICommand CancelCommand { get => (ICommand)GetValue(CancelCommandProperty); set => SetValue(CancelCommandProperty, value); }

    public ICommand SaveCommand { get => (ICommand)GetValue(SaveCommandProperty); set => SetValue(SaveCommandProperty, value); }

    public string JobNumber { get => (string)GetValue(JobNumberProperty); set => SetValue(JobNumberProperty, value); }

    public string CustomerName { get => (string)GetValue(CustomerNameProperty); set => SetValue(CustomerNameProperty, value); }

    public string SiteAddress { get => (string)GetValue(SiteAddressProperty); set => SetValue(SiteAddressProperty, value); }

    public View NoteContent { get => (View)GetValue(NoteContentProperty); set => SetValue(NoteContentProperty, value); }

    private void OnNoteContentChanged(View oldContent, View newContent)
    {
        // Removing the old view keeps only one note view in row 2 when NoteContent is replaced.
        if (oldContent != null)
        {
            Children.Remove(oldContent);
        }

        if (newContent != null)
        {
            // Row 2 is the star-sized row set up in the constructor.
            this.Add(newContent, 0, 2);
        }
    }
}
