
/*
 * Holds optional integer bounds for an integer feature parameter. Either bound may be null, and
 * With builds a new range from each argument's Or on the current Min and Max.
 */
namespace ExternalApi.AcsApi.Services.WebPageFeatures.Dtos
{
    [System.Runtime.Serialization.DataContract]
    public class WebPageFeatureRangeDto
    {
        public WebPageFeatureRangeDto(int? min, int? max)
        {
            Min = min;
            Max = max;
        }

        [System.Runtime.Serialization.DataMember]
        public int? Min { get; }

        [System.Runtime.Serialization.DataMember]
        public int? Max { get; }

        public WebPageFeatureRangeDto With(Telvonex.Core.With<int?> min = default, Telvonex.Core.With<int?> max = default)
            => new WebPageFeatureRangeDto(min.Or(Min), max.Or(Max));
    }
}
