/*
 * Returns recordings found by a search, together with a TotalSearchCount and an IsLastResult flag.
 */
namespace WindowsClientApi.Video.Recording
{
    using WindowsClientApi.Common;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    [DataContract]
    public class RecordingSearchResultDto : Dto
    {
        [DataMember]
        public IList<RecordingDto> Recordings { get; private set; }

        [DataMember]
        public int TotalSearchCount { get; private set; }

        [DataMember]
        public bool IsLastResult { get; private set; }

        public RecordingSearchResultDto(IList<RecordingDto> recordings, int totalSearchCount, bool isLastResult)
        {
            // A null list becomes an empty Collection, so a result built here never has null
            // Recordings. Deserialized data can still hold null.
            Recordings = recordings ?? new Collection<RecordingDto>();
            TotalSearchCount = totalSearchCount;
            IsLastResult = isLastResult;
        }
    }
}
