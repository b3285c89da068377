using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.AudioManager.Dtos
{
    /// <summary>
    /// A target of an Audio Manager integration on a server. Children are the ids of the targets
    /// below it in the hierarchy (null or empty for a leaf).
    /// </summary>
    [DataContract]
    public class AudioManagerTargetDto
    {
        [DataMember] public Guid ServerId { get; set; }
        [DataMember] public int Id { get; set; }
        [DataMember] public string NiceName { get; set; }
        [DataMember] public AudioManagerTargetType Type { get; set; }
        [DataMember] public string Model { get; set; }
        [DataMember] public string MacAddress { get; set; }
        [DataMember] public IReadOnlyList<int> Children { get; set; }
        [DataMember] public IReadOnlyList<AudioManagerAudioSourceDto> AudioSources { get; set; }
    }
}
