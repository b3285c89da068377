using Client.Views.Tab.Navigation;

namespace Client.Views.Add.Map.Private;

/// <summary>
/// What callers use of <see cref="OtherDeviceGroupPlugin"/>: the navigation group of the devices that are neither
/// cameras nor I/O (read only).
/// </summary>
public interface IOtherDeviceGroupPlugin : INavigationGroupPlugin
{
}
