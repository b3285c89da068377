/*
 * Parameters of a proxied web page view: page id, name, component id and URL.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class ProxyWebPageParametersDto
    {
        public string WebPageId { get; set; }
        public string Name { get; set; }
        public string ComponentId { get; set; }
        public string Url { get; set; }
    }
}
