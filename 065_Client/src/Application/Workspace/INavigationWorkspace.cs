/*
 * Workspace back and forward navigation; each call returns a bool.
 */
namespace Client.Application.Workspace
{
    public interface INavigationWorkspace
    {
        bool NavigateBack();

        bool NavigateForward();
    }
}
