namespace Client.Common.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;

    /// <summary>
    /// What callers use of <see cref="CameraListService"/>.
    /// </summary>
    public interface ICameraListService
    {
        Task<IEnumerable<Camera>> TryGetCamerasAsync();

        Task<IReadOnlyList<Camera>> TryGetCamerasAsync(ServerId serverId);

        Task<IReadOnlyList<Camera>> TryGetCamerasAsync(IReadOnlyList<ServerId> serverIds);

        Task<IEnumerable<Camera>> GetCamerasByNameAsync(string cameraName);
    }
}
