/*
 * Builds one image fetch request per server from a set of image values, listing the distinct
 * addresses to fetch for each component on that server. For example, three values on server S, two
 * on component A with the same address u1 and one on component B with u2, give one request for S:
 * A with [u1] and B with [u2].
 */
namespace Client.Recordings.ExternalData.Private.Image
{
    using Client.Recordings.ExternalData.Private.FieldValue;
    using WindowsClientApi.VideoSourceHandling.ExternalData;
    using System.Collections.Generic;
    using System.Linq;

    internal static class ExternalDataImageConverter
    {
        internal static IReadOnlyList<ImageFetchRequestDto> ToImageFetchRequestDtos(
            IEnumerable<ExternalDataImageFieldValue> values)
        {
            return values
                .GroupBy(value => value.ServerId)
                .Convert(
                    valuesByServerId => new ImageFetchRequestDto(
                        valuesByServerId.Key,
                        valuesByServerId
                            .GroupBy(value => value.ComponentId)
                            .Convert(valuesByComponentId => new ImageFetchDataDto(
                                valuesByComponentId.Key,
                                valuesByComponentId.Select(value => value.Uri).Distinct().ToList()))));
        }
    }
}
