namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Interface for parameters required to run storage settings setup
    /// </summary>
    public interface INetworkDiskDialogParameters
    {
        /// <summary>
        /// Control showing progress of tasks.
        /// </summary>
        ITaskProgressService TaskProgressService { get; }

        /// <summary>
        /// Controlling a server selection service.
        /// </summary>
        IServerSelectionService ServerSelectionService { get; }

        /// <summary>
        /// RemoteCaller used for communication with the server
        /// </summary>
        IRecordingStorageSettingsRemoteCaller RemoteCaller { get; }

        /// <summary>
        /// View service which can be used to show dialogs with Message boxes
        /// </summary>
        IViewService ViewService { get; }
    }
}
