/*
 * Holds four component DTOs: settable wrappers for the plugin list and the plugin-status
 * dictionary, an immutable plugin description, and a runtime status holder with a settable string.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.Components.Dtos
{
    public class GetPluginsResponseDto
    {
        public IEnumerable<PluginDto> Plugins { get; set; }
    }

    public class GetPluginStatusesResponseDto
    {
        /// <summary>
        /// Keyed by string, and nothing in this type ties the keys to PluginDto.Id.
        /// </summary>
        public IDictionary<string, PluginStatusDto> PluginStatuses { get; set; }
    }

    public class PluginDto
    {
        public PluginDto(string id, string name, string version)
        {
            Id = id;
            Name = name;
            Version = version;
        }

        public string Id { get; }
        public string Name { get; }
        public string Version { get; }
        
        /// <summary>
        /// Always returns true and carries the Obsolete attribute, so callers that read it are
        /// warned at build time and learn nothing from the value.
        /// </summary>
        [System.Obsolete("Obsolete because all components are signed. Leaving it here to avoid breaking changes in ACS API.")]
        public bool IsVerified { get { return true; } }
    }

    public class PluginStatusDto
    {
        public string RuntimeStatus { get; set; }
    }
}
