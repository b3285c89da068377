using System;

namespace WindowsClientApi.Common.Versions
{
    /// <summary>
    /// The protocol version of the contracts, as <see cref="ProgramVersion"/> reads it from this
    /// assembly's <see cref="ProtocolVersionAttribute"/>.
    /// </summary>
    public sealed class ProtocolVersion : IProtocolVersion
    {
        public Version Version => new ProgramVersion().ProtocolVersion;
    }
}
