namespace Client.Common.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;

    /// <summary>
    /// What callers use of <see cref="CamerasChangedService"/>.
    /// </summary>
    public interface ICamerasChangedService
    {
        void Register(ICamerasChangedSubscriber subscriber);

        void Unregister(ICamerasChangedSubscriber subscriber);
    }
}
