/*
 * Shared base for the add-or-update and update requests. It holds names, address, help topic,
 * tooltips, group names, permission, icon and production status. The class is abstract and its
 * constructor is protected, so only derived request types supply these values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Telvonex.Core;
using ExternalApi.AcsApi.Common;
using static Telvonex.Core.Text.Txt;

namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public abstract class WebPageRequestBaseDto
    {
        protected WebPageRequestBaseDto(
            IReadOnlyDictionary<string, string> names,
            Uri uri,
            string helpTopicId,
            IReadOnlyDictionary<string, string> tooltips,
            IReadOnlyDictionary<string, string> groupNames,
            string userPermission,
            WebPageIconDto icon,
            ProductionStatusDto? productionStatus)
        {
            Names = names;
            Uri = uri;
            HelpTopicId = helpTopicId;
            Tooltips = tooltips;
            GroupNames = groupNames;
            UserPermission = userPermission;
            Icon = icon;
            ProductionStatus = productionStatus;
        }

        public IReadOnlyDictionary<string, string> Names { get; }
        public Uri Uri { get; }
        /// <summary>
        /// HelpTopicId and Tooltips have public setters and can be reassigned after construction;
        /// the other properties are get-only.
        /// </summary>
        public string HelpTopicId { get; set; }
        public IReadOnlyDictionary<string, string> Tooltips { get; set; }
        public IReadOnlyDictionary<string, string> GroupNames { get; }
        public string UserPermission { get; }
        public WebPageIconDto Icon { get; }
        /// <summary>
        /// Nullable, so a request may leave the production status unset.
        /// </summary>
        public ProductionStatusDto? ProductionStatus { get; }
    }
}
