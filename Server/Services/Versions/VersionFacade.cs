using System;
using CA.Core.ApplicationSettings;
using WindowsClientApi.Common.Versions;

namespace Server.Services.Versions
{
    /// <summary>
    /// The server's versions for a client before it logs on: the product version and the protocol version (the
    /// WindowsClientApi assembly's ProtocolVersion attribute).
    /// </summary>
    public class VersionFacade : IVersionFacade
    {
        public Version ProductVersion => new Version(SettingsService.Get<IProductInformation>().ProductVersion);

        public Version ProtocolVersion => new ProgramVersion().ProtocolVersion;
    }
}
