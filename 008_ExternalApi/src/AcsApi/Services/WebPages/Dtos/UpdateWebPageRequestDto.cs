/*
 * Describes a change to an existing web page identified by WebPageId, with the editable fields
 * held in WebPageRequestBaseDto. Unlike the add-or-update request, it has no key, plugin id or
 * page type. With copies the request, resolving each argument through Or against the current
 * value. ToString renders all fields with the dictionaries flattened into pairs.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Telvonex.Core;
using ExternalApi.AcsApi.Common;
using static Telvonex.Core.Text.Txt;

namespace ExternalApi.AcsApi.Services.WebPages.Dtos
{
    public class UpdateWebPageRequestDto : WebPageRequestBaseDto
    {
        /// <summary>
        /// The parameter order differs from the base constructor: groupNames comes before
        /// helpTopicId here. Positional callers must follow this order, not the base one.
        /// </summary>
        public UpdateWebPageRequestDto(
            WebPageIdDto webPageId,
            IReadOnlyDictionary<string, string> names,
            System.Uri uri,
            IReadOnlyDictionary<string, string> tooltips,
            IReadOnlyDictionary<string, string> groupNames,
            string helpTopicId,
            string userPermission,
            WebPageIconDto icon,
            ProductionStatusDto? productionStatus)
            : base(names, uri, helpTopicId, tooltips, groupNames, userPermission, icon, productionStatus)
        {
            WebPageId = webPageId;
        }

        public WebPageIdDto WebPageId { get; }

        /// <summary>
        /// The argument order mirrors this class's constructor, and every Or result is passed by
        /// position, so reordering parameters here requires the same change in the new call.
        /// </summary>
        public UpdateWebPageRequestDto With(
            With<WebPageIdDto> webPageId = default,
            With<IReadOnlyDictionary<string, string>> names = default,
            With<System.Uri> uri = default,
            With<IReadOnlyDictionary<string, string>> tooltips = default,
            With<IReadOnlyDictionary<string, string>> groupNames = default,
            With<string> helpTopicId = default,
            With<string> userPermission = default,
            With<WebPageIconDto> icon = default,
            With<ProductionStatusDto?> productionStatus = default)
        {
            return new(
                webPageId.Or(WebPageId),
                names.Or(Names),
                uri.Or(Uri),
                tooltips.Or(Tooltips),
                groupNames.Or(GroupNames),
                helpTopicId.Or(HelpTopicId),
                userPermission.Or(UserPermission),
                icon.Or(Icon),
                productionStatus.Or(ProductionStatus));
        }

        public override string ToString()
        {
            // A null dictionary yields null, which prints as empty text; otherwise its entries
            // appear as [key, value], separated by commas.
            var namesOut = Names == null ? null : string.Join(", ", Names);
            var tooltipsOut = Tooltips == null ? null : string.Join(", ", Tooltips);
            var groupNamesOut = GroupNames == null ? null : string.Join(", ", GroupNames);

            return I($"{nameof(WebPageId)} {WebPageId}, {nameof(Names)}: {namesOut}, {nameof(Uri)}: {Uri}, {nameof(Tooltips)}: {tooltipsOut}, ",
                     $"{nameof(GroupNames)}: {groupNamesOut}, {nameof(HelpTopicId)}: {HelpTopicId}, {nameof(UserPermission)}: {UserPermission}, ",
                     $"{nameof(Icon)}: {Icon}, {nameof(ProductionStatus)}: {ProductionStatus}");
        }
    }
}
