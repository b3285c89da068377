namespace Client.Management.RestorePoint.Private
{
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

    /// <summary>
    /// Creates the restore point settings dialog for a server's current restore point configuration.
    /// </summary>
    public delegate IRestorePointSettingsDialogViewModel RestorePointSettingsDialogViewModelProvider(ServerId selectedServerId, RestorePointConfigurationDto configuration);
}
