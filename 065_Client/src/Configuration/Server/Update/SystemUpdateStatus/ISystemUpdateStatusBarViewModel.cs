/*
 * Status bar state for system updates and a command leading to the update page.
 */
namespace Client.Configuration.Server.Update.SystemUpdateStatus;

using System.Windows.Input;

public interface ISystemUpdateStatusBarViewModel
{
    bool SystemUpdateAvailable { get; }
    ICommand RedirectToSystemUpdatePage { get; }
}
