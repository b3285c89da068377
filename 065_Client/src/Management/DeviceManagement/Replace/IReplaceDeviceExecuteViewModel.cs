namespace Client.Management.DeviceManagement.Replace
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Client.Common;
    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Common.Snapshots;
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Properties;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// What callers use of <see cref="ReplaceDeviceExecuteViewModel"/>.
    /// </summary>
    internal interface IReplaceDeviceExecuteViewModel : IWizardPage<ReplaceWizardState>
    {
    }
}
