/*
 * Tracks license status per server between Start and Stop, raising events on status changes and on
 * servers being added or removed, and answering current-status and device-licensed queries.
 */
using System;
using Telvonex.Core.Threading;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;

namespace Client.Common.LicenseHandling
{

    public interface ILicenseSubscriptionService
    {
        event EventHandler<EventArgs<LicenseStatus>> LicenseStatusChanged;
        event EventHandler<EventArgs<ServerId>> ServerRemoved;
        event EventHandler<EventArgs<ServerId>> ServerAdded;
        void Start();
        void Stop();
        LicenseStatus CurrentLicenseStatus(ServerId serverId);
        bool IsDeviceLicensed(string licenseId, ServerId serverId);
    }
}
