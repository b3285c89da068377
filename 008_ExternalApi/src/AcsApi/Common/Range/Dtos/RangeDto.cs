namespace ExternalApi.AcsApi.Common.Range.Dtos
{
    /// <summary>
    /// Page selector for list queries: the first index to return and how many elements from there.
    /// </summary>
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
