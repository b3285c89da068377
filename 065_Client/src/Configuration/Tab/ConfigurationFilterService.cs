/*
 * Holds the current filter text for the configuration view.
 */
using Telvonex.Core.DependencyInjection;

namespace Client.Configuration.Tab
{
    [SingleInstance]
    public class ConfigurationFilterService : IConfigurationFilterService
    {
        public string FilterText { get; set; }
    }
}
