using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.ComponentWebPages.Data;
using WindowsClientApi.Services.WebPages.Dtos;

namespace Client.Common.Cache.ComponentWebPages.Private
{
    internal static class Converter
    {
        /// <summary>
        /// Version takes the same value as dbId, the web page id.
        /// </summary>
        public static ComponentWebPageModel ConvertDtoToWebPageModel(GetWebPageResponseDto dto)
        {
            return new ComponentWebPageModel(
                id: dto.ComponentId,
                dbId: dto.WebPageId.WebPageId,
                serverId: new ServerId(dto.ServerId),
                webPageKey: dto.WebPageKey.WebPageKey,
                webPageUri: dto.WebPageUri,
                helpTopicId: dto.HelpTopicId,
                messageId: "web_page_" + dto.WebPageKey.WebPageKey.ToString().Replace("-", "_"),
                name: dto.WebPageName,
                toolTip: dto.ToolTip,
                group: dto.Group,
                version: dto.WebPageId.WebPageId,
                productionStatus: dto.ProductionStatus,
                icon: ConvertDtoToWebPageIcon(dto.Icon),
                presentationPlace: dto.PresentationPlace);
        }

        private static WebPageIcon ConvertDtoToWebPageIcon(SvgIconDto iconDto)
        {
            return new WebPageIcon(
                svgData: iconDto.SvgData,
                placeHolderColor: iconDto.PlaceHolderColor,
                useDefault: iconDto.UseDefault
            );
        }
    }
}
