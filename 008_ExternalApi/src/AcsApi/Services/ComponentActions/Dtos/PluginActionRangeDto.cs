/*
 * Holds optional min and max bounds for an integer parameter. Either bound may be null, min
 * greater than max is not rejected, and With returns a changed copy.
 */
using Telvonex.Core;

namespace ExternalApi.AcsApi.Services.ComponentActions.Dtos
{
    public class PluginActionRangeDto
    {
        public PluginActionRangeDto(int? min, int? max)
        {
            Min = min;
            Max = max;
        }

        public int? Min { get; }

        public int? Max { get; }

        public PluginActionRangeDto With(
            With<int?> min = default,
            With<int?> max = default)
        {
            return new PluginActionRangeDto(
                min: min.Or(Min),
                max: max.Or(Max));
        }
    }
}
