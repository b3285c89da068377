/*
 * Describes an observable collection of camera view models whose permission check can be replaced
 * and whose updates can be started and stopped.
 */
using System;

using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

using Client.Common.UI;

using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Views.Cameras;
using CameraViewModel = Client.Common.UI.CameraViewModel;

namespace Client.Views.Cache
{
    public interface ICameraConcurrentObservableCollection :
        IConcurrentObservableCollection<CameraViewModel>
    {
        /// <summary>
        /// Takes a user's total permissions and returns true or false.
        /// </summary>
        Func<TotalUserPermissionsDto, Boolean> CheckPermissions { get; set; }
        void Subscribe();
        void Unsubscribe();
    }
}
