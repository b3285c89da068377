/*
 * Lets one component raise, and others observe, changes to the hide-camera-management setting.
 */
namespace Client.Configuration.Application.Customize.Acs
{
    using System;

    public interface ICustomSettingNotificationService
    {
        event EventHandler<EventArgs> HideCameraManagementChanged;

        void NotifyHideCameraManagementChanged();
    }
}
