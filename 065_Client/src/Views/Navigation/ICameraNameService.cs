using System;
using System.Threading.Tasks;

namespace Client.Views.Navigation
{
    /// <summary>
    /// Interface used for changing the name of a camera
    /// </summary>
    public interface ICameraNameService
    {
        /// <summary>
        /// Changes the name of a camera
        /// </summary>
        /// <param name="cameraId">Id of the camera</param>
        /// <param name="newName">New desired name</param>
        /// <param name="serverId">The id of the server</param>
        /// <returns>The task awaitable</returns>
        Task<ChangeNameResult> ChangeNameAsync(int cameraId, string newName, Guid serverId);
    }
}
