using Client.Common.UI.DragAndDrop;

namespace Client.Common.UI.Controls.Web.Private;

/// <summary>
/// Resolves a single "input enabled" outcome for the WebView2 region from two independent
/// reasons and pushes it onto the <see cref="IWebView2InputTarget">target</see>.
/// </summary>
/// <remarks>
/// <para>
/// The two reasons - "the host view disabled the web area" and "a shell drag session is
/// active" - are toggled on independent timelines. Each reason folds into its own flag and the
/// outcome is recomputed from the pair, so a change to one reason leaves the other untouched.
/// Nothing is pushed until the target is ready.
/// </para>
/// </remarks>
internal class WebViewInputState : IDragSessionParticipant
{
    private readonly IWebView2InputTarget target;

    private bool isDragSuppressed;
    private bool isTargetReady;
    /// <summary>
    /// The host side starts enabled, so once ready the target is enabled unless a drag is active.
    /// </summary>
    private bool isHostEnabled = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="WebViewInputState"/> class.
    /// </summary>
    /// <param name="target">The WebView2 control whose input state this instance controls.</param>
    public WebViewInputState(IWebView2InputTarget target)
    {
        this.target = target;
    }

    /// <summary>
    /// Applies the outcome of one reason: the host view's desired enabled state.
    /// </summary>
    /// <param name="isEnabled">Whether the host view wants the web area input-enabled.</param>
    public void SetHostEnabled(bool isEnabled)
    {
        this.isHostEnabled = isEnabled;
        this.Apply();
    }

    /// <summary>
    /// Applies the other reason: a shell drag session has started.
    /// </summary>
    public void OnDragSessionStarted()
    {
        this.isDragSuppressed = true;
        this.Apply();
    }

    /// <summary>
    /// Applies the other reason: the shell drag session has ended.
    /// </summary>
    public void OnDragSessionEnded()
    {
        this.isDragSuppressed = false;
        this.Apply();
    }

    /// <summary>
    /// Applies the WebView2-ready precondition and pushes the current outcome.
    /// </summary>
    public void OnTargetReady()
    {
        this.isTargetReady = true;
        this.Apply();
    }

    /// <summary>
    /// Updates made before the target is ready only change the flags; OnTargetReady pushes the
    /// combined result once.
    /// </summary>
    private void Apply()
    {
        if (!this.isTargetReady)
        {
            return;
        }

        // Input is enabled only when the host allows it and no drag is in progress, whatever order
        // the two events arrive in.
        this.target.SetEnabled(this.isHostEnabled && !this.isDragSuppressed);
    }
}
