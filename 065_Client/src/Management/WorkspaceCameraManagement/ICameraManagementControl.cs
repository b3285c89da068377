namespace Client.Management.WorkspaceCameraManagement
{
    using System.Windows.Controls;
    using Client.Application.Workspace;

    /// <summary>
    /// What callers use of <see cref="CameraManagementControl"/>.
    /// </summary>
    public interface ICameraManagementControl : IWorkspaceControl
    {

    }
}
