/*
 * Grid page shell: an optional navigation bar sits in the auto-sized first row, and the form
 * content sits in the star-sized second row, optionally inside a ScrollView. Callers pass a layout
 * and a rendering callback to SetContentBuilderFunction, then call RenderContent or
 * RenderContentAsync. Either call runs the callback on that layout once. A shared flag turns later
 * render calls into no-ops, and the async path shows a busy indicator around the rendering.
 */
using CommunityToolkit.Maui.Markup;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;

namespace JalneTia;

public class FormWrapperView : Grid
{
    public ScrollView? ScrollView { get; private set; }
    private readonly IBusyIndicatorService _busyIndicatorService;
    /// <summary>
    /// Fills the content layout with elements; it stays null until SetContentBuilderFunction is
    /// called.
    /// </summary>
    private System.Action<Layout>? _elementRenderingFunction;
    private ContentView _contentWrapper;
    /// <summary>
    /// Shared by both render methods and never reset, so a callback set after the first render is
    /// not run by them.
    /// </summary>
    private bool _isRendered = false;

    public FormWrapperView(View navigationBar = null, bool addScrollView = true)
    {
        // The busy indicator service is resolved from the application container at construction.
        _busyIndicatorService = AppContext.GetService<IBusyIndicatorService>();
        SetStyling();
        SetupNavigationBar(navigationBar);
        SetupPageTemplate(addScrollView

        );

    }

    private void SetStyling()
    {
        HorizontalOptions = LayoutOptions.Fill;
        VerticalOptions = LayoutOptions.Fill;
        BackgroundColor = StyleHelper.Paper;

        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition(GridLength.Auto),
            new RowDefinition(GridLength.Star)

        };
    }

    private void SetupNavigationBar(View navigationBar)
    {
        if (navigationBar is null)
        {
            return;
        }

        // Row 0 is auto-sized, so the bar takes only its measured height.
        navigationBar
            .Column(0)
            .Row(0);

        Children.Add(navigationBar);
    }

    private void SetupPageTemplate(bool addScrollView = true)
    {
        _contentWrapper = new ContentView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill
        };

        // With a scroll view, the content wrapper becomes its content and is exposed through
        // ScrollView; otherwise ScrollView stays null.
        if (addScrollView)
        {
            var scrollView = new ScrollView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Content = _contentWrapper
            };

            SetPageContentContainer(scrollView);
            ScrollView = scrollView;
            return;

        }


        SetPageContentContainer(_contentWrapper);



    }

    private void SetPageContentContainer(View content)
    {
        content
            .Column(0)
            .Row(1);

        Children.Add(content);
    }

    public void SetContentBuilderFunction(Layout elementsContainer, Action<Layout> elementRenderingFunction)
    {
        if (_contentWrapper is null)
        {
            return;
        }

        _contentWrapper.Content = elementsContainer;

        _elementRenderingFunction = elementRenderingFunction;
    }


    public void RenderContent()
    {

        if (_isRendered)
        {
            return;
        }

        // If no builder function was set, the content is not a Layout and nothing runs, yet the
        // view is still marked rendered.
        if (_contentWrapper.Content is Layout layout)
        {
            _elementRenderingFunction?.Invoke(layout);
        }

        _isRendered = true;
    }

    public async Task RenderContentAsync()
    {
        if (_isRendered)
        {
            return;
        }
        await _busyIndicatorService.ShowAsync();
        await Task.Delay(300);

        var content = _contentWrapper.Content;

        if (content is Layout layout)
        {

            // The callback runs on the main thread because it builds views.
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                _elementRenderingFunction?.Invoke(layout);
            });
        }


        await _busyIndicatorService.HideAsync();


        _isRendered = true;
    }
}
