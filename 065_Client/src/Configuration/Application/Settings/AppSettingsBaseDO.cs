/*
 * Dependency-object counterpart of the settings base, with file path and version as plain
 * properties and no serialization logic.
 */
namespace Client.Configuration.Application.Settings
{
    using System.Windows;

    public abstract class AppSettingsBaseDO : DependencyObject
    {
        public string FilePath { get; set; }

        public string Version { get; set; }

        protected AppSettingsBaseDO()
        {
        }
    }
}
