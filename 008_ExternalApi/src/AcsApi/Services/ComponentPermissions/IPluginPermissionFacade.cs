using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Services.ComponentPermissions.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.ComponentPermissions
{
    /// <summary>
    /// ACS external API operations related to plugin permissions.
    /// </summary>
    [ServiceContract]
    public interface IPluginPermissionFacade
    {
        /// <summary>
        /// Sets the permissions for the specified plugin. Current permissions will be overridden.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.6.
        /// </remarks>
        /// <param name="pluginId">The identifier of the plugin.</param>
        /// <param name="groupNames">(optional) The names of the group the plugin permissions should be shown in, based on the locale. Must contain english name with en-US locale.
        /// Can be omitted and replaced with plugin name if only one plugin is exposed during plugin registration.</param>
        /// <param name="operatorPermissions">The permissions of the plugin for the operator role.</param>
        /// <param name="viewerPermissions">The permissions of the plugin for the view role.</param>
        [HttpPost]
        Task SetPermissionsAsync(string pluginId,
                                 IReadOnlyDictionary<string, string> groupNames,
                                 IReadOnlyList<PluginPermissionConfigDto> operatorPermissions,
                                 IReadOnlyList<PluginPermissionConfigDto> viewerPermissions,
                                 CancellationToken ct);
    }
}
