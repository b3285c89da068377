using System;
using System.Collections.Generic;

namespace CA.Core.ApplicationSettings
{
    /// <summary>Where the server sends its status events.</summary>
    public interface IServerStatusEventConfig
    {
        int UdpPort { get; }
    }
}
