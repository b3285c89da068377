/*
 * Wraps a non-zero device user role and maps it to a localized display name. Roles outside the six
 * handled cases throw when Name is read.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Management.DevicePassword.Internal
{
  public class RoleViewModel : Notifier
  {
    #region Constructors

    public RoleViewModel(UserRole role)
    {
      // Zero is rejected here, so an unset enum value can never reach Name.
      Parameter.Requires((int)role != 0);

      this.Role = role;
    }
    #endregion Constructors

    #region Properties

    public string Name
    {
      get
      {
        switch (Role)
        {
          case UserRole.Administrator:
            return Client.Properties.Resources.Administrator;
          case UserRole.Operator:
            return Client.Properties.Resources.Operator;
          case UserRole.Viewer:
            return Client.Properties.Resources.Viewer;
          case UserRole.User:
            return Client.Properties.Resources.User;
          case UserRole.Anonymous:
            return Client.Properties.Resources.Anonymous;
          case UserRole.Extended:
            return Client.Properties.Resources.Extended;
          default:
            // Any role value without a case above ends up here, so reading Name for it throws
            // instead of returning a blank label.
            throw new System.InvalidOperationException("Unsupported role: " + this.Role.ToString());
        }
      }
    }

    #endregion Properties

    internal UserRole Role { get; private set; }
  }
}
