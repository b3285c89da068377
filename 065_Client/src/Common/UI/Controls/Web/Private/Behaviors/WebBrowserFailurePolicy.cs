namespace Client.Common.UI.Controls.Web.Private.Behaviors;

/// <summary>
/// Decides how WebBrowserBehavior responds when a browser reports an
/// initialization failure for a particular WebBrowser view.
/// </summary>
internal sealed class WebBrowserFailurePolicy
{
    /// <summary>
    /// Decides how the behavior responds to a reported browser failure.
    /// </summary>
    /// <param name="isCurrentBrowser">True when the reporting browser is still owned by this behavior.</param>
    /// <param name="isViewLoaded">True when the view is attached to WPF.</param>
    /// <param name="setupState">The behavior's current setup state.</param>
    public WebBrowserFailureResponse Decide(
        bool isCurrentBrowser,
        bool isViewLoaded,
        WebBrowserSetupState setupState)
    {
        // Failures from a browser this behavior no longer owns must not disturb the current one.
        if (!isCurrentBrowser)
        {
            return WebBrowserFailureResponse.Ignore;
        }

        if (setupState == WebBrowserSetupState.Initialized)
        {
            // A failure after setup finished gets a fresh browser only while the view is attached.
            return isViewLoaded ? WebBrowserFailureResponse.Replace : WebBrowserFailureResponse.Discard;
        }

        if (setupState is not (WebBrowserSetupState.Initializing or WebBrowserSetupState.Reinitializing))
        {
            return WebBrowserFailureResponse.Ignore;
        }

        // With the view detached, a failing browser is discarded.
        if (!isViewLoaded)
        {
            return WebBrowserFailureResponse.Discard;
        }

        // A first failure gets one replacement; a failure while already reinitializing is reported
        // to the user, so retries cannot loop.
        return setupState == WebBrowserSetupState.Initializing ?
            WebBrowserFailureResponse.Replace :
            WebBrowserFailureResponse.ReportToUser;
    }
}
