/*
 * Flattens a non-empty set of device user results into one observable list with a row for each
 * user, paired with that device's address. For example, two devices with two and three users give
 * five rows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Management.DevicePassword.Internal
{
  public class ListUsersDialogViewModel : DialogViewModelBase
  {
    public ListUsersDialogViewModel(IEnumerable<DeviceUsersDto> devices)
    {
      Parameter.RequiresNotNull(devices);
      Parameter.Requires(devices.Any());

      var users = devices.SelectMany(device => device.Users, 
                                     (device, user) => new UserPropertiesViewModel(device.Address, user));
      Users = new ObservableCollection<UserPropertiesViewModel>(users);
    }

    public ObservableCollection<UserPropertiesViewModel> Users { get; private set; }
  }
}
