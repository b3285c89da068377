namespace Client.Common.Cache.WebPagePlugins.Private
{
    using Telvonex.ClientCommunication.Servers;

    using Client.Common.Cache.WebPagePlugins.Data;

    using WindowsClientApi.Services.WebPages.Dtos;

    /// <summary>
    /// Turns the server's web page descriptions into cached plugin web page models (the server
    /// names the plugin its component).
    /// </summary>
    internal static class Converter
    {
        public static PluginWebPageModel ConvertDtoToWebPageModel(GetWebPageResponseDto dto)
        {
            return new PluginWebPageModel(
                pluginId: dto.ComponentId,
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
                icon: new WebPageIcon(dto.Icon.SvgData, dto.Icon.PlaceHolderColor, dto.Icon.UseDefault),
                presentationPlace: dto.PresentationPlace);
        }
    }
}
