/*
 * One typed field value of an add request: its data type, the value as text and optional link
 * data, which defaults to null when omitted.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.List.Dtos.AddExternalData
{
    public class ExternalDataFieldValueDto
    {
        public ExternalDataFieldValueDto(ExternalDataFieldValueTypeDto dataType, string value, LinkDataDto linkData = null)
        {
            DataType = dataType;
            Value = value;
            LinkData = linkData;
        }

        public ExternalDataFieldValueTypeDto DataType { get; }
        public string Value { get; }
        public LinkDataDto LinkData { get; }
    }
}
