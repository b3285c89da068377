/*
 * Immutable start index and element count pair that the camera list, PTZ capability and recording
 * queries take.
 */
namespace ExternalApi.PrirorioApi.Common.Range.Dtos
{
    public class RangeDto
    {
        public RangeDto(int startIndex, int numberOfElements)
        {
            StartIndex = startIndex;
            NumberOfElements = numberOfElements;
        }

        public int StartIndex { get; }
        public int NumberOfElements { get; }
    }
}
