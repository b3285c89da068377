using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.AudioManager.Dtos;

namespace WindowsClientApi.Services.AudioManager
{
    /// <remarks>For internal use only.</remarks>
    [ServiceContract]
    public interface IAudioManagerFacade
    {
        /// <summary>
        /// The targets of the server's Audio Manager integration, with their hierarchy.
        /// </summary>
        Task<IReadOnlyList<AudioManagerTargetDto>> GetAudioManagerTargetsAsync(ServerIdDto serverId);
    }
}
