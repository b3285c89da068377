/*
 * Record holding a settable AudioFileDto list that starts empty, for removed files.
 */
using Lannetor.Component.Core.AudioFiles.Dto;

namespace Lannetor.Component.WebSockets.Consumers.Dto;

public record RemovedAudioFilesDto
{
    public List<AudioFileDto> AudioFiles { get; set; } = new List<AudioFileDto>();
}
