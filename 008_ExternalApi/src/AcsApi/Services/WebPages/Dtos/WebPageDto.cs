/*
 * Describes a stored web page as returned to callers, with every field set through one
 * constructor. It differs from the request types in two ways: Type is plain text rather than
 * WebPageType, and ProductionStatus is not nullable.
 */
using System;
using System.Collections.Generic;
using ExternalApi.AcsApi.Common;

namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public class WebPageDto
    {
        public WebPageDto(
            WebPageIdDto webPageId,
            IReadOnlyDictionary<string, string> names,
            Guid key,
            Uri uri,
            string pluginId,
            string helpTopicId,
            IReadOnlyDictionary<string, string> tooltips,
            string type,
            IReadOnlyDictionary<string, string> groupNames,
            string userPermission,
            WebPageIconDto icon,
            ProductionStatusDto productionStatus)
        {
            WebPageId = webPageId;
            Names = names;
            Key = key;
            Uri = uri;
            PluginId = pluginId;
            HelpTopicId = helpTopicId;
            Tooltips = tooltips;
            Type = type;
            GroupNames = groupNames;
            UserPermission = userPermission;
            Icon = icon;
            ProductionStatus = productionStatus;
        }

        public WebPageIdDto WebPageId { get; }
        public IReadOnlyDictionary<string, string> Names { get; }
        public Guid Key { get; }
        public Uri Uri { get; }
        public string PluginId { get; }
        /// <summary>
        /// HelpTopicId and Tooltips keep public setters, so unlike the other properties they can
        /// change after construction.
        /// </summary>
        public string HelpTopicId { get; set; }
        public IReadOnlyDictionary<string, string> Tooltips { get; set; }
        /// <summary>
        /// Type is held as text, so building this object involves no enum conversion.
        /// </summary>
        public string Type { get; }
        public IReadOnlyDictionary<string, string> GroupNames { get; }
        public string UserPermission { get; }
        public WebPageIconDto Icon { get; }
        public ProductionStatusDto ProductionStatus { get; }
    }
}
