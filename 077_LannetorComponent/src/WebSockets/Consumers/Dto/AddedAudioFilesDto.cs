/*
 * Record holding a settable AudioFileDto list that starts empty, for added files.
 */
using Lannetor.Component.Core.AudioFiles.Dto;

namespace Lannetor.Component.WebSockets.Consumers.Dto;

public record AddedAudioFilesDto
{
    public List<AudioFileDto> AudioFiles { get; set; } = new List<AudioFileDto>();
}
