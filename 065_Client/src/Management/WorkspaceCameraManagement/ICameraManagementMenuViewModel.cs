namespace Client.Management.WorkspaceCameraManagement
{
    using Telvonex.Core.DependencyInjection;
    using Client.Application.ApplicationWindow;
    using Client.Application.Workspace;

    /// <summary>
    /// What callers use of <see cref="CameraManagementMenuViewModel"/>.
    /// </summary>
    public interface ICameraManagementMenuViewModel : IMenuViewModelBase
    {
        bool IsEnabled { get; }
    }
}
