/*
 * Describes a web page to add or update, adding a key, plugin id and page type to the fields
 * shared through WebPageRequestBaseDto. With builds a modified copy by giving each argument's Or
 * the current value. ToString renders every field and flattens the three dictionaries into
 * comma-separated pairs. Key, PluginId and Type are get-only, so changes to them go through With.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Telvonex.Core;
using ExternalApi.AcsApi.Common;
using static Telvonex.Core.Text.Txt;

namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public class AddOrUpdateWebPageRequestDto : WebPageRequestBaseDto
    {
        /// <summary>
        /// All arguments except pluginId, key and type go straight to the base constructor, and
        /// null dictionaries are stored as given.
        /// </summary>
        public AddOrUpdateWebPageRequestDto(
            IReadOnlyDictionary<string, string> names,
            Guid key,
            Uri uri,
            string pluginId,
            string helpTopicId,
            IReadOnlyDictionary<string, string> tooltips,
            WebPageType type,
            IReadOnlyDictionary<string, string> groupNames,
            string userPermission,
            WebPageIconDto icon,
            ProductionStatusDto? productionStatus)
            : base(names, uri, helpTopicId, tooltips, groupNames, userPermission, icon, productionStatus)
        {
            PluginId = pluginId;
            Key = key;
            Type = type;
        }

        public Guid Key { get; }
        public string PluginId { get; }
        public WebPageType Type { get; }

        /// <summary>
        /// The page type parameter is named webPageType here, although the constructor calls it
        /// type, so callers using named arguments must write webPageType.
        /// </summary>
        public AddOrUpdateWebPageRequestDto With(
            With<IReadOnlyDictionary<string, string>> names = default,
            With<Guid> key = default,
            With<Uri> uri = default,
            With<string> pluginId = default,
            With<string> helpTopicId = default,
            With<IReadOnlyDictionary<string, string>> tooltips = default,
            With<WebPageType> webPageType = default,
            With<IReadOnlyDictionary<string, string>> groupNames = default,
            With<string> userPermission = default,
            With<WebPageIconDto> icon = default,
            With<ProductionStatusDto?> productionStatus = default)
        {
            return new(
                names.Or(Names),
                key.Or(Key),
                uri.Or(Uri),
                pluginId.Or(PluginId),
                helpTopicId.Or(HelpTopicId),
                tooltips.Or(Tooltips),
                webPageType.Or(Type),
                groupNames.Or(GroupNames),
                userPermission.Or(UserPermission),
                icon.Or(Icon),
                productionStatus.Or(ProductionStatus));
        }

        public override string ToString()
        {
            // string.Join over a dictionary prints each KeyValuePair as [key, value], so Names
            // {en: Home, de: Start} becomes "[en, Home], [de, Start]". A null dictionary stays
            // null and prints as nothing.
            var namesOut = Names == null ? null : string.Join(", ", Names);
            var tooltipsOut = Tooltips == null ? null : string.Join(", ", Tooltips);
            var groupNamesOut = GroupNames == null ? null : string.Join(", ", GroupNames);

            return I($"Names: {namesOut}, Key: {Key}, Uri: {Uri}, PluginId: {PluginId}, HelpTopicId: {HelpTopicId}, Tooltips: {tooltipsOut}, Type: {Type}, GroupNames: {groupNamesOut}, UserPermission: {UserPermission}, Icon: {Icon}, ProductionStatus: {ProductionStatus}");
        }
    }
}
