namespace Client.Management.Acap.Private
{
    using System;
    using Telvonex.UI.Modules.Progress;

    /// <summary>
    /// Interface for tasks invoked by a InstallationFacadeCalller
    /// </summary>
    internal interface IInstallationAsyncTask
    {
        /// <summary>
        /// Occurs when task is completed
        /// </summary>
        event EventHandler<AsyncTaskCompletedEventArgs> TaskCompleted;

        /// <summary>
        /// Invokes the actual task.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Telvonex.StyleCop.CodeRules", "AX1005:MethodsNotReturningTasksShouldNotHaveAsyncSuffix", Justification = "Exclude framework methods.")]
        void BeginTaskAsync();
    }
}
