/*
 * Turns a web page response DTO from the server into a ComponentWebPageModel, with the nested SVG
 * icon DTO converted to a WebPageIcon by a private helper.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.ComponentWebPages.Data;
using WindowsClientApi.Services.WebPages.Dtos;

namespace Client.Common.Cache.ComponentWebPages.Private
{
    internal static class Converter
    {
        /// <summary>
        /// Version takes the same value as the id, the web page id.
        /// </summary>
        public static ComponentWebPageModel ConvertDtoToWebPageModel(this GetWebPageResponseDto dto)
        {
            // The automation id is "web_page_" plus the key's string form with every '-' changed
            // to '_', so a key printed as "ab-12" becomes "web_page_ab_12". The display order is
            // always 0 here.
            return new ComponentWebPageModel(
                componentId: dto.ComponentId,
                id: dto.WebPageId.WebPageId,
                serverId: new ServerId(dto.ServerId),
                webPageKey: dto.WebPageKey.WebPageKey,
                webPageUri: dto.WebPageUri,
                helpTopic: dto.HelpTopicId,
                automationId: "web_page_" + dto.WebPageKey.WebPageKey.ToString().Replace("-", "_"),
                title: dto.WebPageName,
                toolTip: dto.ToolTip,
                group: dto.Group,
                displayOrder: 0,
                productionStatus: dto.ProductionStatus,
                icon: ConvertDtoToWebPageIcon(dto.Icon),
                presentationPlace: dto.PresentationPlace) { Version = dto.WebPageId.WebPageId };
        }

        private static WebPageIcon ConvertDtoToWebPageIcon(SvgIconDto iconDto)
        {
            // The SVG data, placeholder colour and default flag are copied across one-to-one, and
            // iconDto is dereferenced without a null check.
            return new WebPageIcon(
                svgData: iconDto.SvgData,
                placeHolderColor: iconDto.PlaceHolderColor,
                useDefault: iconDto.UseDefault
            );
        }
    }
}
