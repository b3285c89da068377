// ReSharper disable once CheckNamespace
namespace Client.Application.LogOn.Private
{
    /// <summary>
    /// Contains result codes from the <see cref="IClientSwitcher.SwitchClientAsync"/> method.
    /// </summary>
    public enum ClientSwitchResultCode
    {
        /// <summary>
        /// Successful check, no need to switch.
        /// </summary>
        SwitchSucessful,

        /// <summary>
        /// The check is unsuccesful, but there is no need to switch.
        /// </summary>
        SwitchFailed,

        /// <summary>
        /// The remaining codes have no notes; callers must handle each one.
        /// </summary>
        NewDotNetVersionSuccessfullyInstalled,

        DownloadOfClientInstallerFailed,

        InstallFailed,

        SwitchAborted
    }
}
