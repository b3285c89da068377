/*
 * Narrows AddOrUpdateWebPageRequestDto to a request that only adds a page, and passes every
 * constructor argument unchanged to the base. Its With hides the base method with new so that
 * copies keep the derived type. ToString builds its text from nameof labels in four pieces that
 * are handed to I.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Telvonex.Core;
using ExternalApi.AcsApi.Common;
using static Telvonex.Core.Text.Txt;

namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public class AddWebPageRequestDto : AddOrUpdateWebPageRequestDto
    {
        public AddWebPageRequestDto(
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
            : base(names, key, uri, pluginId, helpTopicId, tooltips, type, groupNames, userPermission, icon, productionStatus)
        {
        }

        /// <summary>
        /// This method hides the base one rather than overriding it. A call through an
        /// AddOrUpdateWebPageRequestDto reference runs the base method and returns the base type,
        /// which loses the add-only type. Call it through a reference typed AddWebPageRequestDto.
        /// </summary>
        public new AddWebPageRequestDto With(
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
            // The dictionaries are joined as in the base class: a null one stays null and prints
            // as empty text.
            var namesOut = Names == null ? null : string.Join(", ", Names);
            var tooltipsOut = Tooltips == null ? null : string.Join(", ", Tooltips);
            var groupNamesOut = GroupNames == null ? null : string.Join(", ", GroupNames);

            return I($"{nameof(Names)}: {namesOut}, {nameof(Key)}: {Key}, {nameof(Uri)}: {Uri}, {nameof(PluginId)}: {PluginId}, ",
                     $"{nameof(HelpTopicId)}: {HelpTopicId}, {nameof(Tooltips)}: {tooltipsOut}, {nameof(Type)}: {Type}, ",
                     $"{nameof(GroupNames)}: {groupNamesOut}, {nameof(UserPermission)}: {UserPermission}, {nameof(Icon)}: {Icon}, ",
                     $"{nameof(ProductionStatus)}: {ProductionStatus}, ");
        }
    }
}
