using System.ServiceModel;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.VideoSourceHandling.Bodyworn
{
    /// <summary>
    /// The body worn system's connection file (the settings a body worn system needs to connect to the server).
    /// </summary>
    [ServiceContract]
    public interface IBodyWornFacade
    {
        /// <summary>
        /// The content of the connection file.
        /// </summary>
        Task<string> GenerateConnectionInfoFileAsync(SwiftConnectionFileInfoDto connectionFileInfo);

        Task<bool> DoesApiKeyExistsAsync(ServerIdDto serverId);
    }
}
