/*
 * Receives license status updates with an optional splash flag, and notices of removed server
 * subscriptions.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;

namespace Client.Common.LicenseHandling
{
    public interface ILicenseStatusSubscriber
    {
        void Subscription(LicenseStatus licenseStatus, bool showSplash = false);

        void RemovedSubscription(ServerId serverId);
    }
}
