/*
 * Method name and content string handed to HybridWebView's bound command.
 */
using Newtonsoft.Json.Serialization;

namespace JalneTia.Common.Pages.Common.Controls.HybridWebView;

public class JSMethodInfo
{
    public string? MethodName { get; set; }

    public string? Content { get; set; }
}
