/*
 * Minimal view contract: a settable DataContext, as WPF elements have.
 */
namespace Client.Application.Workspace
{
    public interface IWorkspaceControl
    {
        object DataContext { get; set; }
    }
}
