namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.Configure
{
    using System.Windows.Controls;

    /// <summary>
    /// What callers use of <see cref="ConfigurationControl"/>.
    /// </summary>
    public interface IConfigurationControl
    {

    }
}
