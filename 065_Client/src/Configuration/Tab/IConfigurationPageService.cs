namespace Client.Configuration.Tab;

using Telvonex.ClientCommunication.Servers;

/// <summary>
/// Navigates to a configuration page, optionally selecting a server, or to the add devices page.
/// </summary>
public interface IConfigurationPageService
{
    void GoToConfigurationPage(ConfigureItemId navigationId, ServerId? serverToSelect = null);
    void ShowAddDevicesPage();
}
