/*
 * Reads, stores and removes one saved MyTelvonexAccount in the application settings.
 */
using Client.Configuration.Application.Settings;

namespace Client.Configuration.Application.MyTelvonex
{
    public interface IMyTelvonexSettingsService
    {
        MyTelvonexAccount TryGetMyTelvonexAccount();
        void SetMyTelvonexAccount(MyTelvonexAccount myTelvonexAccount);
        void RemoveMyTelvonexAccount();
    }
}
