/*
 * Immutable paging window whose values are stored as given, with no check for negatives. For
 * example, StartIndex 20 with NumberOfElements 10 spans indices 20 through 29.
 */
namespace Telvonex.PrirorioApi.Common.Range.Dtos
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
