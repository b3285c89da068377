using Microsoft.Web.WebView2.Wpf;

namespace Client.Common.UI.Controls.Web.Private;

/// <summary>
/// Pushes the resolved WebView input-enabled state onto the underlying <see cref="WebView2"/>
/// control.
/// </summary>
internal class WebView2InputTarget : IWebView2InputTarget
{
    private readonly WebView2 webView2;

    /// <summary>
    /// Initializes a new instance of the <see cref="WebView2InputTarget"/> class.
    /// </summary>
    /// <param name="webView2">The WebView2 control whose input state this target controls.</param>
    public WebView2InputTarget(WebView2 webView2)
    {
        this.webView2 = webView2;
    }

    /// <inheritdoc/>
    public void SetEnabled(bool isEnabled)
    {
        // Disabling the WPF control stops keyboard and mouse input reaching the hosted browser;
        // this is the only place the resolved state is written.
        this.webView2.IsEnabled = isEnabled;
    }
}
