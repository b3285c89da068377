/*
 * Wraps IProgressService.ShowProgressAsync overloads so that a cancelled operation sends a
 * cancellation telemetry event under the caller's dialog name while the cancellation still reaches
 * the caller. Each overload forwards its host (view model or window) and its optional delay to the
 * matching ShowProgressAsync overload. In place of the raw operation it passes a lambda that
 * awaits the operation inside a try/catch. Only OperationCanceledException is caught; other
 * exceptions and successful results pass through untouched. The generic overloads hand back the
 * operation's result through the same wrapper.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using System.Windows;

namespace Client.Common.Telemetering
{
    public static class TelemetryProgressServiceExtensions
    {
        /// <summary>
        /// The model and token that the progress service gives the wrapper are forwarded to the
        /// operation unchanged, so the operation sees whatever cancellation that service signals.
        /// </summary>
        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, IViewModelBase hostViewModel, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(hostViewModel, async (model, ct) =>
            {
                try
                {
                    // Awaiting here, instead of returning the task, is what lets the catch observe
                    // a cancellation thrown asynchronously inside the operation.
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    // Any OperationCanceledException is reported, including the derived
                    // TaskCanceledException and cancellations raised from a token other than ct.
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    // A bare throw rethrows the original exception with its stack trace. The
                    // wrapper's task therefore ends the way it would without telemetry, and the
                    // event has already been recorded.
                    throw;
                }
            });
        }

        /// <summary>
        /// Same wrapping as the host-view-model overload above, plus a delay that is only
        /// forwarded; its effect is up to the progress service.
        /// </summary>
        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, IViewModelBase hostViewModel, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(hostViewModel, delay, async (model, ct) =>
            {
                try
                {
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// Result-returning form with an owner window. Here return await keeps the catch active
        /// until the operation's task completes, then passes its value through.
        /// </summary>
        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, Window owner, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// Result-returning form hosted by a view model. The operation's result flows back
        /// unchanged through the wrapper.
        /// </summary>
        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, IViewModelBase hostViewModel, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(hostViewModel, async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// Owner window plus delay, without a result; cancellation is still reported before it
        /// propagates.
        /// </summary>
        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, Window owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(owner, delay, async (model, ct) =>
            {
                try
                {
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// Owner-window form without a delay or result.
        /// </summary>
        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, Window owner, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                try
                {
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// Delay-only form with no host or owner argument. Which window the progress service uses
        /// then is up to that service.
        /// </summary>
        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(delay, async (model, ct) =>
            {
                try
                {
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// Minimal form: only the operation and the dialog name, so the progress service picks
        /// every other setting.
        /// </summary>
        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(async (model, ct) =>
            {
                try
                {
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// Result-returning form with both an owner window and a delay.
        /// </summary>
        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, Window owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(owner, delay, async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// Result-returning form with a host view model and a delay.
        /// </summary>
        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, IViewModelBase hostViewModel, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(hostViewModel, delay, async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// Result-returning form with only a delay.
        /// </summary>
        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(delay, async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// Result-returning form with neither host nor delay. As in every overload, a cancellation
        /// is reported and then rethrown, so callers awaiting the result still see
        /// OperationCanceledException.
        /// </summary>
        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }
    }
}
