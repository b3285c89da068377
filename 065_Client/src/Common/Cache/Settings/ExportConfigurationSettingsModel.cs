/*
 * Holds a server's default for whether exports include audio.
 */
using Telvonex.UI.Mvvm;

namespace Client.Common.Cache.Settings
{
    public class ExportConfigurationSettingsModel : Notifier
    {
        public bool IncludeAudioDefaultValue
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
