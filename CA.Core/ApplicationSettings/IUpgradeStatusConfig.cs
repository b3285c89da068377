using System;
using System.Collections.Generic;

namespace CA.Core.ApplicationSettings
{
    /// <summary>Where the server sends its upgrade status.</summary>
    public interface IUpgradeStatusConfig
    {
        int UdpPort { get; }
    }
}
