using CommunityToolkit.Maui.Markup;

namespace JalneTia;

public class DetailPageLayout : Grid
{
    private ScrollView MainScrollView;

    private View _navigationBar;
    public View NavigationBar
    {
        get => _navigationBar;
        set
        {
            // Removing the previous bar first keeps only one view in row 0 when the property is
            // set again.
            if (_navigationBar != null)
                Children.Remove(_navigationBar);

            _navigationBar = value;

            // Row 0 is sized Auto, so the bar takes only its own height and the body row gets the
            // rest. A null value is not guarded here.
            Children.Add(_navigationBar.Column(0).Row(0));
        }
    }

    private View _body;
    public View Body
    {
        get => _body;
        set
        {
            _body = value;
            // The body is never a grid child itself; it lives inside the scroll view in the star
            // row, so long content scrolls instead of pushing the footer off screen.
            MainScrollView.Content = _body;
        }
    }

    private View _footer;
    public View Footer
    {
        get => _footer;
        set
        {
            // Same replace rule as the navigation bar: at most one footer in row 2.
            if (_footer != null)
                Children.Remove(_footer);

            _footer = value;

            Children.Add(_footer.Column(0).Row(2));
        }
    }

    public DetailPageLayout()
    {
        HorizontalOptions = LayoutOptions.Fill;
        VerticalOptions = LayoutOptions.Fill;
        Margin = 0;

        RowSpacing = 0;
        ColumnSpacing = 0;

        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Star },
            new RowDefinition { Height = GridLength.Auto },
        };

        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = GridLength.Star },
        };

        // Created in the constructor before any property can be set, so Body can assign content
        // without a null check.
        MainScrollView = new ScrollView
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };

        // Note: Navigation bar row defined in grid definition and added by setting the NavigationBar property.

        // Note: Body row will be added by setting the Body property.
        Children.Add(MainScrollView.Column(0).Row(1));

        // Note: Footer row defined in grid definition and added by setting the Footer property.
    }
}
