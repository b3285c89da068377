/*
 * Groups one server's incident report settings and export settings. The constructor creates both
 * child models, so a new instance can be filled by a flush without null checks.
 */
using Telvonex.UI.Mvvm;

namespace Client.Common.Cache.Settings
{
    public class SettingsModel : Notifier
    {
        public SettingsModel()
        {
            IncidentReportSettings = new IncidentReportSettingsModel();
            ExportConfigurationSettings = new ExportConfigurationSettingsModel();
        }

        public IncidentReportSettingsModel IncidentReportSettings
        {
            get => Get<IncidentReportSettingsModel>();
            set => Set(value);
        }

        public ExportConfigurationSettingsModel ExportConfigurationSettings
        {
            get => Get<ExportConfigurationSettingsModel>();
            set => Set(value);
        }
    }
}
