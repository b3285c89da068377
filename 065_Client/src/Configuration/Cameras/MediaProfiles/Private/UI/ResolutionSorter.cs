/*
 * Orders resolutions with all numeric entries first and textual ones after, each group sorted
 * descending; entries of any other type, and nulls, are dropped by OfType.
 */
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    internal static class ResolutionSorter
    {
        public static IReadOnlyList<ImageResolutionDto> Sort(
            IReadOnlyList<ImageResolutionDto> resolutions)
        {

            var numericals = SortNumericalResolutions(resolutions.OfType<NumericImageResolutionDto>());
            var textual = SortTextResolutions(resolutions.OfType<TextImageResolutionDto>());

            return numericals.Concat(textual).ToList();

        }

        private static IEnumerable<ImageResolutionDto> SortNumericalResolutions(IEnumerable<NumericImageResolutionDto> dtos)
        {
            // Sorted by width plus height, so 1920x1080 (3000) comes before 1280x720 (2000); equal
            // sums keep their input order because OrderByDescending is stable.
            return dtos.OrderByDescending(dto => dto.Width + dto.Height);
        }

        private static IEnumerable<ImageResolutionDto> SortTextResolutions(IEnumerable<TextImageResolutionDto> dtos)
        {
            // Text entries are ordered descending by Value with its default comparer.
            return dtos.OrderByDescending(dto => dto.Value);
        }
    }
}
