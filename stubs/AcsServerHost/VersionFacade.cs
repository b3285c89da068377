// Stand-in for the ACS server's version facade: reports this program's file version and the
// contracts' protocol version.
using System;
using System.Diagnostics;
using System.Reflection;
using WindowsClientApi.Common.Versions;
using System.Threading;
using System.Threading.Tasks;

namespace AcsServerHost
{
    public sealed class VersionFacade : IVersionFacade
    {
        public Version ProductVersion
        {
            get
            {
                var info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart);
            }
        }

        public Version ProtocolVersion => new ProtocolVersion().Version;
    }
}
