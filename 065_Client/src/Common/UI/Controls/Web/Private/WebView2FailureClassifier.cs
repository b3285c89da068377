using System;
using System.Runtime.InteropServices;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.UI.Controls.Web.Private;

/// <summary>
/// Stateless default implementation of <see cref="IWebView2FailureClassifier"/>.
/// </summary>
/// <remarks>
/// <para>
/// Stateless, so it is registered as a singleton. It only looks one level into the exception
/// chain: an inner <see cref="COMException" /> carries the runtime's HRESULT, otherwise the
/// exception's own HRESULT is used.
/// </para>
/// </remarks>
[SingleInstance]
internal sealed class WebView2FailureClassifier : IWebView2FailureClassifier
{
    // 0x80004004 E_ABORT -> operation aborted, typically because the view was torn down mid-await.
    private const int OperationAborted = unchecked((int)0x80004004);

    // 0x8007139F ERROR_INVALID_STATE -> the control is in a state that no longer accepts the call.
    private const int InvalidState = unchecked((int)0x8007139F);

    // 0x80010108 RPC_E_DISCONNECTED -> the WebView2 Runtime disconnected mid-call.
    private const int RpcDisconnected = unchecked((int)0x80010108);

    // 0x800706BA RPC_S_SERVER_UNAVAILABLE -> the Runtime's RPC server vanished (process exited / pipe closed).
    private const int RpcServerUnavailable = unchecked((int)0x800706BA);

    /// <inheritdoc/>
    public WebView2FailureKind Classify(Exception exception)
    {
        // A null exception is treated as the worst per-browser case rather than throwing, so
        // callers always get a kind back.
        if (exception is null)
        {
            return WebView2FailureKind.BrowserUnusable;
        }

        var hResult = this.GetRuntimeHResult(exception);

        // Teardown-race codes are checked before the disconnect codes; each HRESULT matches only
        // one branch, so the order only matters if the sets ever overlap.
        if (hResult == OperationAborted || hResult == InvalidState)
        {
            return WebView2FailureKind.TeardownRace;
        }

        if (hResult == RpcDisconnected || hResult == RpcServerUnavailable)
        {
            return WebView2FailureKind.EnvironmentUnusable;
        }

        // Any unrecognised HRESULT, including zero, falls through to BrowserUnusable.
        return WebView2FailureKind.BrowserUnusable;
    }

    /// <inheritdoc/>
    public int GetRuntimeHResult(Exception exception)
    {
        if (exception is null)
        {
            // Zero means no HRESULT; Classify maps it to BrowserUnusable.
            return 0;
        }

        // Prefer the HRESULT of an inner COMException; fall back to the exception's own HRESULT.
        return exception.InnerException is COMException inner
            ? inner.HResult
            : exception.HResult;
    }
}
