/*
 * Holds one parsed site designer project: its name, its cameras, and its schedules keyed by
 * string, which the import page copies into the wizard state.
 */
using System.Collections.Generic;
using WindowsClientApi.Services.RuleHandling.Schedule;

namespace Client.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Private
{
    public class SiteDesignerProject
    {
        public IEnumerable<SiteDesignerCamera> SiteDesignerCameras { get; set; }

        public string ProjectName { get; set; }

        public IDictionary<string, ScheduleConfigurationDto> Schedules { get; set; }
    }
}
