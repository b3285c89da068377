using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Lannetor.Component.Clients.Aam;
using Lannetor.Component.Core.AudioFiles.Dto;
using Lannetor.Component.Core.AudioFiles.Exceptions;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Core.AudioFiles.Client;

/// <summary>
/// Client for querying audio files on an Telvonex Audio Manager Pro station server.
/// </summary>
public class AudioFilesClient(
    IAamClient client, 
    ILogger<AudioFilesClient> logger) : IAudioFilesClient
{
    /// <summary>
    /// Queries all audio files from the Telvonex Audio Manager Pro station server.
    /// </summary>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>A list of all audio files from the Telvonex Audio Manager Pro station server.</returns>
    public async Task<List<AudioFileDto>> GetAllAudioFilesAsync(CancellationToken ct)
    {
        try
        {
            logger.LogInformation("Getting all audio files from TELVONEX Audio Manager Pro");
            var response = await client.SendRequestAsync(HttpMethod.Get, "v1.1/audioFiles", ct);
            // A non-success status throws here and is wrapped below like any other failure.
            response.EnsureSuccessStatusCode();
            return await client.DeserializeResponseAsync<List<AudioFileDto>>(response, ct);
        }
        catch (Exception ex)
        {
            // Every failure, including cancellation through ct, surfaces as AudioFilesException
            // with the original kept as inner exception. InitializeAsync relies on this type to
            // log its own error.
            logger.LogError(ex, "Failed to get audio files from Telvonex Audio Manager Pro");
            throw new AudioFilesException("Failed to get audio files from Telvonex Audio Manager Pro", ex);
        }
    }
}
