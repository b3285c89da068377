namespace Client.Management.DeviceConfiguration.Private.FileFormat.VmdWindows
{
    using System.Collections.Generic;
    using WindowsClientApi.DeviceHandling.Acap;

    /// <summary>
    ///     The configuration of a motion detection application as stored in a configuration file, with the
    ///     names of its windows.
    /// </summary>
    internal class AcapVmdConfig
    {
        public AcapVmdConfig(SupportedAcapDto vmdVersion, string config, IReadOnlyList<string> names)
        {
            this.VmdVersion = vmdVersion;
            this.Config = config;
            this.Names = names;
        }

        public SupportedAcapDto VmdVersion { get; private set; }

        public string Config { get; private set; }

        public IReadOnlyList<string> Names { get; private set; }
    }
}
