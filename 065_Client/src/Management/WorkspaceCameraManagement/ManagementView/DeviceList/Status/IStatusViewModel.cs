/*
 * Declares a status as a short description plus an extended description, both read-only.
 */
using JetBrains.Annotations;



namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Status
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public interface IStatusViewModel
    {
        string Description { get; }
        string ExtendedDescription { get; }
    }
}
