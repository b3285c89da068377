namespace Client.Discovery.Private.AddDevices.Wizard.Install.SiteDesigner
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// What callers use of <see cref="InstallSiteDesignerService"/>.
    /// </summary>
    internal interface IInstallSiteDesignerService
    {
        Task<InstallationResult> InstallCamerasAsync(ServerId serverId, IEnumerable<IDiscoveredDeviceViewModel> cameras, IDictionary<string, WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto> schedules, CancellationToken ct);
    }
}
