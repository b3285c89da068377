namespace Client.Common.UI.Controls.Web.Private;

/// <summary>
/// Target whose user input can be enabled or disabled.
/// </summary>
internal interface IWebView2InputTarget
{
    /// <summary>
    /// Passing false disables user input on the target.
    /// </summary>
    void SetEnabled(bool isEnabled);
}
