/*
 * Label and URL of a link field in query results; unlike the add-side type, both properties have
 * public setters.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.List.Dtos.GetExternalData
{
    public class LinkDataDto
    {
        public LinkDataDto(string label, string url)
        {
            Label = label;
            Url = url;
        }

        public string Label { get; set; }
        public string Url { get; set; }
    }
}
