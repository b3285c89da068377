/*
 * Status bar state telling whether a system update is available, plus a command that redirects to
 * the system update page.
 */
namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
  using System.Windows.Input;

  public interface ISystemUpdateStatusBarViewModel
  {
    bool SystemUpdateAvailable { get; }

    ICommand RedirectToSystemUpdatePage { get; }
  }
}
