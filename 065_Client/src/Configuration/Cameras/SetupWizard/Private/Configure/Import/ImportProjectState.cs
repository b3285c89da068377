/*
 * Holds what the import pages share: the project's site designer cameras, its schedules keyed by
 * string, and its name. All three start empty rather than null.
 */
using System.Collections.Generic;
using WindowsClientApi.Services.RuleHandling.Schedule;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import
{
    public class ImportProjectState
    {
        public ImportProjectState()
        {
            AllSiteDesignerCameras = new List<SiteDesignerCamera>();
            ProjectName = string.Empty;
            Schedules = new Dictionary<string, ScheduleConfigurationDto>();
        }

        public IEnumerable<SiteDesignerCamera> AllSiteDesignerCameras { get; set; }
        public IDictionary<string, ScheduleConfigurationDto> Schedules { get; set; }
        public string ProjectName { get; set; }
    }
}
