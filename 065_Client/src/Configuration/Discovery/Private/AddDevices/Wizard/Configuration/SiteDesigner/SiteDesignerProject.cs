using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using WindowsClientApi.Services.Schedules.Dtos;
using ScheduleDto = WindowsClientApi.Services.Schedules.Dtos.ScheduleDto;
using WindowsClientApi.Services.SiteDesigner;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner;

/// <summary>
/// Result of SiteDesignerProjectParser. The import page copies its name, devices, schedules and
/// maps onto WizardState as a group, and never stores it partly filled.
/// </summary>
public class SiteDesignerProject
{
    /// <summary>
    /// Gets or sets the SiteDesigner devices.
    /// </summary>
    /// <value>SiteDesigner devices.</value>
    public IEnumerable<SiteDesignerDevice> SiteDesignerDevices { get; set; }

    /// <summary>
    /// Gets or sets the SiteDesigner project name.
    /// </summary>
    /// <value>SiteDesigner project name.</value>
    public string ProjectName { get; set; }
    public IDictionary<string, ScheduleDto> Schedules { get; set; }
    public IEnumerable<SiteDesignerMapDto> Maps { get; set; }
}
