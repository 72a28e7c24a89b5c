/*
 * Web view whose bindable command is run with a JSMethodInfo each time OnJSCommandReceived is
 * called.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;

namespace JalneTia.Common.Pages.Common.Controls.HybridWebView;

public class HybridWebView : WebView
{
    public static readonly BindableProperty OnJSCommandProperty =
        BindableProperty.Create("OnJSCommand", typeof(IAsyncRelayCommand<JSMethodInfo>), typeof(HybridWebView));

    public IAsyncRelayCommand<JSMethodInfo>? OnJSCommand
    {
        get => (IAsyncRelayCommand<JSMethodInfo>?)GetValue(OnJSCommandProperty);
        set => SetValue(OnJSCommandProperty, value);
    }

    public void OnJSCommandReceived(JSMethodInfo info)
    {
        // Does nothing when no command is bound; the returned task is not awaited, so this returns
        // before the command completes.
        OnJSCommand?.ExecuteAsync(info);
    }
}
