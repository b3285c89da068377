namespace Client.Application.Settings
{
    using System.Xml.Serialization;
    using Telvonex.Core.DependencyInjection;
    using Client.Common.Settings;

    /// <summary>
    /// What callers use of <see cref="GeneralClientSettings"/>.
    /// </summary>
    public interface IGeneralClientSettings
    {
        bool AutomaticCrashRestart { get; set; }

        int HelpZoomLevel { get; set; }

        bool WMIMonitoringDisabled { get; set; }

        string LicensePortalAddress { get; set; }

        string SystemDescriptionPath { get; set; }

        string LatestOpenedClientFileVersion { get; set; }

        bool IsUsingConfigurationMenuCompactMode { get; set; }

        bool IsUsingLogMenuCompactMode { get; set; }
    }
}
