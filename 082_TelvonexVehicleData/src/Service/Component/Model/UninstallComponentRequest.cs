/*
 * Request body carrying the component id, passed to GetStringContentData for the uninstall POST.
 */
namespace Telvonex.Vehicle.Data.Service.Component.Model
{
    public class UninstallComponentRequest
    {
        public UninstallComponentRequest(string pluginId)
        {
            PluginId = pluginId;
        }

        public string PluginId { get; set; }
    }
}
