using Telvonex.UI.Mvvm;

namespace Client.Application.Workspace.Private.Permission
{
    /// <summary>
    /// Tells the access denied overlay of the workspace container whether the selected workspace is denied.
    /// </summary>
    public interface IAccessDeniedControlViewModel : IViewModelBase
    {
        bool IsAccessDenied { get; }
    }
}
