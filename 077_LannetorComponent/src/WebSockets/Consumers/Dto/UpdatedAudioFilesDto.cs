/*
 * Record holding a settable AudioFileDto list that starts empty, for updated files.
 */
using Lannetor.Component.Core.AudioFiles.Dto;

namespace Lannetor.Component.WebSockets.Consumers.Dto;

public record UpdatedAudioFilesDto
{
    public List<AudioFileDto> AudioFiles { get; set; } = new List<AudioFileDto>();
}
