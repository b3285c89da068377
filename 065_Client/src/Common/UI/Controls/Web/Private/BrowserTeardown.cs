/*
 * Runs disposal and other teardown steps so that certain failures come back as values and are
 * logged instead of being thrown. A COMException, or an InvalidOperationException whose inner
 * exception is a COMException, is caught for every step. A NullReferenceException is caught only
 * during disposal. DisposeControl calls Dispose up to twice through RunDisposal, while TryRun runs
 * any step once through RunStep and reports success as a bool. Any other exception type still
 * reaches the caller.
 */
using System;
using System.Runtime.InteropServices;
using Telvonex.Core.Logging;

namespace Client.Common.UI.Controls.Web.Private
{
    /// <summary>
    /// Disposes WebView2 handles while the browser's process may already be gone.
    /// </summary>
    internal sealed class BrowserTeardown
    {
        /// <summary>
        /// Disposes a handle, retrying once before giving up.
        /// </summary>
        public void DisposeControl(IDisposable control, string description)
        {
            // A null result means Dispose finished without raising any of the caught exception
            // types.
            Exception firstFailure = RunDisposal(control);

            if (firstFailure == null)
            {
                return;
            }

            Log.Debug($"Disposing {description} failed, trying once more: {firstFailure.Message}");

            // The same handle is disposed again. If this also fails, both exceptions are logged in
            // full at error level, and the method still returns normally.
            Exception secondFailure = RunDisposal(control);

            if (secondFailure == null)
            {
                return;
            }

            Log.Error($"Failed to dispose {description} twice. Its window and its finalizer are left behind, " +
                $"and the client may be ended by the finalizer later. First failure: {firstFailure}. " +
                $"Second failure: {secondFailure}");
        }

        /// <summary>
        /// Runs one step of a best-effort teardown; a platform's interop failure while doing so is not reported,
        /// only logged.
        /// </summary>
        public bool TryRun(Action step, string operation)
        {
            Exception failure = RunStep(step);

            if (failure == null)
            {
                return true;
            }

            Log.Debug($"Ignoring a failure while {operation}: {failure.Message}");

            return false;
        }

        private Exception RunDisposal(IDisposable control)
        {
            try
            {
                return RunStep(control.Dispose);
            }
            catch (NullReferenceException missingOnKill)
            {
                return missingOnKill;
            }
        }

        private Exception RunStep(Action step)
        {
            try
            {
                step();

                return null;
            }
            catch (COMException comFailure)
            {
                return comFailure;
            }
            catch (InvalidOperationException wrappedFailure) when (wrappedFailure.InnerException is COMException)
            {
                return wrappedFailure;
            }
        }
    }
}
