using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI;
using System;

namespace Client.Common.Cache.Devices
{
    /// <summary>
    /// Auxiliary devices shown as view models.
    /// </summary>
    public interface IAuxDeviceConcurrentObservableCollection : IConcurrentObservableCollection<DeviceViewModel>
    {
        /// <summary>
        /// The user permissions a device needs in order to be listed.
        /// </summary>
        Func<WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto, bool> CheckPermissions { get; set; }

        /// <summary>
        /// Call Unsubscribe when done, or the collection keeps receiving cache events.
        /// </summary>
        void Subscribe();

        void Unsubscribe();
    }
}
