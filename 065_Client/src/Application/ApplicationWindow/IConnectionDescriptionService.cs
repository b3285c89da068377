/*
 * Supplies a text that describes the current connection status.
 */
namespace Client.Application.ApplicationWindow;

public interface IConnectionDescriptionService
{
    string GetConnectionStatusDescription();
}
