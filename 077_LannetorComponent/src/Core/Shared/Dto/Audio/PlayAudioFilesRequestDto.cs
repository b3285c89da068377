namespace Lannetor.Component.Core.Shared.Dto.Audio;

/// <summary>
/// Body of the audio server's v1.1/audioSessions/oneshotPlayAudioFiles.
/// </summary>
public class PlayAudioFilesRequestDto
{
    public required List<string> FileIds { get; set; }

    public required List<string> Targets { get; set; }

    public required string Prio { get; set; }

    public int Repeat { get; set; }
}
