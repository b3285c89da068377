/*
 * Supplies a Window through an interface, so callers can be given any implementation.
 */
using System.Windows;

namespace Client.Configuration.Server.UserPermission.Private
{
    public interface IMainWindowProvider
    {
        Window GetMainWindow();
    }
}
