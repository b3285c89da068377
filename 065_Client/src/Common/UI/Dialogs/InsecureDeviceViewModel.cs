/*
 * Holds an insecure device's server, optional device id, name and displayed address as a
 * selectable list item.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Dialogs
{
  public class InsecureDeviceViewModel : SelectableItemViewModelBase
  {
    public InsecureDeviceViewModel(ServerId serverId, int? deviceId, string name, string address)
    {
      ServerId = serverId;
      DeviceId = deviceId;
      Name = name;
      DisplayAddress = address;
    }

    public ServerId ServerId { get; private set; }

    /// <summary>
    /// Nullable; code that reads Value needs it to be set.
    /// </summary>
    public int? DeviceId { get; private set; }

    public string Name { get; private set; }

    public string DisplayAddress { get; private set; }

    /// <summary>
    /// Name and address are the values offered for filtering.
    /// </summary>
    public object[] GetFilterableObjects()
    {
      return new object[] { Name, DisplayAddress };
    }
  }
}
