/*
 * Application whose root page is the injected main view; InitializeComponent loads the XAML part
 * before that page is assigned.
 */
#region

using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Controls.Xaml;
using Mellatra.Core.Infrastructure.Lifecycle.Interfaces;

#endregion

namespace JalneTia.Common.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MainMauiApplication : Microsoft.Maui.Controls.Application
{
    public MainMauiApplication(MainMauiView mainMauiView)
    {
        InitializeComponent();

        MainPage = mainMauiView;
    }

}
