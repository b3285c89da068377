namespace Client.Common.Cameras
{
    using System;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;

    /// <summary>
    /// What callers use of <see cref="CurrentCameraCache"/>.
    /// </summary>
    public interface ICurrentCameraCache
    {
        event EventHandler<CamerasDeletedEventArgs> CamerasDeleted;

        ICameraCache Cache { get; }
    }
}
