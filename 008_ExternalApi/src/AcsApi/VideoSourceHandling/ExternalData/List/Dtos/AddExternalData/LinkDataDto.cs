/*
 * Immutable label and URL pair for a link field, stored without validation.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.List.Dtos.AddExternalData
{
    public sealed class LinkDataDto
    {
        public LinkDataDto(string label, string url)
        {
            Label = label;
            Url = url;
        }

        public string Label { get; }
        public string Url { get; }
    }
}
