/*
 * Presents one device user for display and filtering: the device address, the user name, the
 * localized role text and the PTZ control flag. Name, Role and IsControllingPtz read the wrapped
 * user on each access, while Address is parsed once from the given string.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.Network;
using Client.Properties;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Management.DevicePassword.Internal
{
    public class UserPropertiesViewModel : Notifier, IFilterable
    {
        private readonly UserDto user;

        public UserPropertiesViewModel(string deviceAddress, UserDto user)
        {
            // Both arguments are checked before any state is set.
            Parameter.RequiresNotNullOrWhiteSpace(deviceAddress);
            Parameter.RequiresNotNull(user);

            Address = new Address(deviceAddress);
            this.user = user;
        }

        public Address Address
        {
            get => Property(() => Address);
            private set => Property(() => Address, value);
        }

        public string Name => user.UserName;

        public string Role => GetRoleText(user.Role);

        public bool IsControllingPtz => user.IsControllingPtz;

        public object[] GetFilterableObjects()
        {
            // Text filtering matches on address, name and role text, but not on the PTZ flag.
            return new object[] { Address, Name, Role };
        }

        #region Private

        private static string GetRoleText(UserRole role)
        {
            switch (role)
            {
                case UserRole.Administrator:
                    return Resources.Administrator;

                case UserRole.Operator:
                    return Resources.Operator;

                case UserRole.Viewer:
                    return Resources.Viewer;

                case UserRole.User:
                    return Resources.User;

                case UserRole.Anonymous:
                    return Resources.Anonymous;

                case UserRole.Extended:
                    return Resources.Extended;

                // A role outside the six listed throws, so the failure shows up when Role is read,
                // not at construction.
                default:
                    throw new ArgumentException($"Unknown user role: {role}", nameof(role));
            }
        }

        #endregion
    }
}
