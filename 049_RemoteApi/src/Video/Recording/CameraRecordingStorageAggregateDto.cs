using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// Everything the storage page shows for one camera, fetched in one go: its recording
    /// storages, the capacity of those storages, bitrates, recorded amount, recorder support and
    /// edge storage state.
    /// </summary>
    [DataContract]
    public class CameraRecordingStorageAggregateDto
    {
        [DataMember] public int CameraId { get; set; }
        [DataMember] public IReadOnlyList<CameraRecordingStorageDto> RecordingStorages { get; set; }
        [DataMember] public IReadOnlyList<StorageCapacityDto> StorageCapacityInfos { get; set; }
        [DataMember] public IReadOnlyList<AverageBitrateValuesDto> AverageBitrateValues { get; set; }
        [DataMember] public IReadOnlyList<CameraStorageInfoDto> CameraStorageInfos { get; set; }
        [DataMember] public IReadOnlyList<TelvonexRecorderSupportDto> TelvonexRecorderSupportedCameras { get; set; }
        [DataMember] public IReadOnlyList<EdgeStorageResultDto> EdgeStorageResults { get; set; }
    }
}
