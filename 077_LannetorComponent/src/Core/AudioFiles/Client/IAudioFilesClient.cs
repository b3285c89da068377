/*
 * Fetches every audio file as a list of DTOs, cancellable by token.
 */
using Lannetor.Component.Core.AudioFiles.Dto;

namespace Lannetor.Component.Core.AudioFiles.Client
{
    public interface IAudioFilesClient
    {
        Task<List<AudioFileDto>> GetAllAudioFilesAsync(CancellationToken ct);
    }
}
