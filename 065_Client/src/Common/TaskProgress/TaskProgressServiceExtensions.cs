using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.RemoteAsync;
using Telvonex.ClientCommunication.Servers;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Modules.Progress;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;
using WindowsClientApi.Common.RemoteAsync;

namespace Client.Common.TaskProgress
{
    /// <summary>
    /// Methods for calling remote server and showing progress.
    /// </summary>
    public static class TaskProgressServiceExtensions
    {
        /// <summary>
        /// Call a remote function asynchronously, showing progress in the given dialog.
        /// The task must all a job and return a cancellable task.
        /// </summary>
        /// <typeparam name="TFacade">The type of facade to call the function on.</typeparam>
        /// <param name="taskProgressService">Task progress service</param>
        /// <param name="owner">The owner of the progress dialog.</param>
        /// <param name="serverId">The ID for the server to call.</param>
        /// <param name="progressOptions">The options for the progress dialog to show.</param>
        /// <param name="remoteFunctionCall">The function to execute on the remote server.</param>
        /// <param name="defaultResult">The default result to return if the remote call fails.</param>
        public static TResult GetRemoteResultWhileShowingProgress<TFacade, TResult>(this ITaskProgressService taskProgressService, Window owner, ServerId serverId, TaskProgressOptions progressOptions, Func<TFacade, CancellableTaskDto<TResult>> remoteFunctionCall, TResult defaultResult)
        {
            // Check parameters
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(progressOptions);
            Parameter.RequiresNotNull(remoteFunctionCall);

            // Create remote task.
            var remoteCaller = ServiceLocator.Get<IRemoteCaller<TFacade>>();
            // This source is handed to the progress dialog so that cancelling there cancels the
            // remote cancellable job.
            var cts = new CancellationTokenSource();
            // The call is started before the dialog is shown, so the dialog only observes a task
            // already running.
            Task<TResult> task = remoteCaller.CallAsync(remoteFunctionCall, cts.Token).OnServer(serverId);

            // Show progress
            taskProgressService.ShowProgress(owner, task, progressOptions, new UncertainProgressFaker(), cts);

            // The failure case here returns the default without logging, unlike the overloads
            // below.
            return task.ResultOrDefault(defaultResult);
        }

        /// <summary>
        /// Call a remote function asynchronously, showing progress in the given dialog.
        /// The task must all a job and return a cancellable task.
        /// </summary>
        /// <typeparam name="TFacade">The type of facade to call the function on.</typeparam>
        /// <param name="taskProgressService">Task progress service</param>
        /// <param name="owner">The owner of the progress dialog.</param>
        /// <param name="serverId">The ID for the server to call.</param>
        /// <param name="progressOptions">The options for the progress dialog to show.</param>
        /// <param name="remoteFunctionCall">The function to execute on the remote server.</param>
        /// <param name="defaultResult">The default result to return if the remote call fails.</param>
        public static TResult GetRemoteResultWhileShowingProgress<TFacade, TResult>(this ITaskProgressService taskProgressService, Window owner, ServerId serverId, TaskProgressOptions progressOptions, Func<TFacade, TaskDto<TResult>> remoteFunctionCall, TResult defaultResult)
        {
            // Check parameters
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(progressOptions);
            Parameter.RequiresNotNull(remoteFunctionCall);

            // Create remote task.
            var remoteCaller = ServiceLocator.Get<IRemoteCaller<TFacade>>();
            // No token is passed, so this call cannot be cancelled from the progress dialog; null
            // is passed as its source below.
            Task<TResult> task = remoteCaller.CallAsync(remoteFunctionCall).OnServer(serverId);

            // Show progress
            taskProgressService.ShowProgress(owner, task, progressOptions, new UncertainProgressFaker(), null);

            // A fault is logged here and then replaced by the default result, so callers cannot
            // tell failure from a real default value.
            if (task.IsFaulted)
                Log.Warn("Remote task failed. Exception:\n" + task.Exception);
            return task.ResultOrDefault(defaultResult);
        }

        /// <summary>
        /// Call a remote function asynchronously, showing progress in the given dialog.
        /// </summary>
        /// <typeparam name="TFacade">The type of facade to call the function on.</typeparam>
        /// <param name="taskProgressService">Task progress service</param>
        /// <param name="owner">The owner of the progress dialog.</param>
        /// <param name="serverId">The ID for the server to call.</param>
        /// <param name="progressOptions">The options for the progress dialog to show.</param>
        /// <param name="remoteFunctionCall">The function to execute on the remote server.</param>
        /// <param name="defaultResult">The default result to return if the remote call fails.</param>
        public static TResult GetRemoteResultWhileShowingProgress<TFacade, TResult>(this ITaskProgressService taskProgressService, IViewModelBase owner, ServerId serverId, TaskProgressOptions progressOptions, Func<TFacade, TaskDto<TResult>> remoteFunctionCall, TResult defaultResult)
        {
            // Check parameters
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(progressOptions);
            Parameter.RequiresNotNull(remoteFunctionCall);

            // Create remote task.
            var remoteCaller = ServiceLocator.Get<IRemoteCaller<TFacade>>();
            // Same flow as the Window overload, but the dialog is owned by a view model instead of
            // a window.
            Task<TResult> task = remoteCaller.CallAsync(remoteFunctionCall).OnServer(serverId);

            // Show progress
            taskProgressService.ShowProgress(owner, task, progressOptions, new UncertainProgressFaker(), null);

            if (task.IsFaulted)
                Log.Warn("Remote task failed. Exception:\n" + task.Exception);
            return task.ResultOrDefault(defaultResult);
        }

        /// <summary>
        /// Call a remote function asynchronously, showing progress in the given dialog.
        /// </summary>
        /// <typeparam name="TFacade">The type of facade to call the function on.</typeparam>
        /// <param name="taskProgressService">Task progress service</param>
        /// <param name="owner">The owner of the progress dialog.</param>
        /// <param name="serverId">The ID for the server to call.</param>
        /// <param name="progressOptions">The options for the progress dialog to show.</param>
        /// <param name="remoteFunctionCall">The function to execute on the remote server.</param>
        /// <param name="defaultResult">The default result to return if the remote call fails.</param>
        public static TResult GetRemoteResultWhileShowingProgress<TFacade, TResult>(this ITaskProgressService taskProgressService, IViewModelBase owner, ServerId serverId, TaskProgressOptions progressOptions, Func<TFacade, TResult> remoteFunctionCall, TResult defaultResult)
        {
            // Check parameters
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(progressOptions);
            Parameter.RequiresNotNull(remoteFunctionCall);

            // Create remote task.
            var remoteCaller = ServiceLocator.Get<IRemoteCaller<TFacade>>();
            // The function returns the result directly rather than a task DTO; progress is still
            // faked because there is no job to report real progress.
            Task<TResult> task = remoteCaller.CallAsync(facade => Task.FromResult(remoteFunctionCall(facade))).OnServer(serverId);

            // Show progress
            taskProgressService.ShowProgress(owner, task, progressOptions, new UncertainProgressFaker(), null);

            if (task.IsFaulted)
                Log.Warn("Remote task failed. Exception:\n" + task.Exception);
            return task.ResultOrDefault(defaultResult);
        }

        /// <summary>
        /// Call a remote function asynchronously, showing progress in the given dialog and waiting for the result.
        /// </summary>
        /// <remarks>
        /// This methods blocks execution until the task is completed. It must not be called from the UI thread.
        /// </remarks>
        public static void GetRemoteResultWhileShowingProgress<TFacade>(this ITaskProgressService taskProgressService, Window owner, ServerId serverId, TaskProgressOptions progressOptions, Func<TFacade, TaskDto> remoteFunctionCall)
        {
            // Check parameters
            Parameter.RequiresNotNull(owner);
            Parameter.RequiresNotNull(progressOptions);
            Parameter.RequiresNotNull(remoteFunctionCall);

            // Create remote task.
            var remoteCaller = ServiceLocator.Get<IRemoteCaller<TFacade>>();
            Task task = remoteCaller.CallAsync(remoteFunctionCall).OnServer(serverId);

            // Show progress
            taskProgressService.ShowProgress(owner, task, progressOptions, new UncertainProgressFaker(), null);

            // Waiting after ShowProgress blocks the calling thread until the remote call ends; on
            // the UI thread this would deadlock the dialog.
            try
            {
                // Wait rethrows a fault as AggregateException, which is swallowed so failures
                // never reach the caller.
                task.Wait();
            }
            catch(AggregateException)
            {
                // Ignore any exceptions, since we cannot handle them here. We have already done our work.
            }
        }
    }
}
