/*
 * Detects whether this process was started by a client switch, through an exact "--switched"
 * command-line token, and checks file versions through AcsVersions.
 */
using System;
using System.Linq;
using WindowsClientApi.Common.Versions;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    internal class ClientSwitchInfo : IClientSwitchInfo
    {
        public ClientSwitchInfo()
        {
            IsSwitched = Environment.GetCommandLineArgs().Contains("--switched");
        }
        public bool IsSwitched { get; private set; }

        /// <summary>
        /// Clears the flag for the rest of this instance's life, since nothing here sets it back to
        /// true.
        /// </summary>
        public void SetIsNotSwitched()
        {
            IsSwitched = false;
        }

        public bool IsCompatible(Version acsFileVersion)
        {
            return AcsVersions.IsAcsMultiClientVersion(acsFileVersion);
        }
    }
}
