/*
 * Gives the licensing screens one object per server that builds each licensing task against that
 * server's connection and relays flush notices meant for that server. The constructor records the
 * server id and subscribes to LicenseFlushRequiredEventArgs through the event messenger, filtered
 * to that id. Matching messages arrive in OnFlushRequired, which logs and raises FlushRequired.
 * The Create methods construct tasks without running them.
 */
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using WindowsClientApi.Video.Licensing;
using System;

namespace Client.Configuration.Server.License.Communication
{
    public class LicensingService : ServiceBase
    {
        /// <summary>
        /// Copied from the remote server at construction, so the subscription filter and the log
        /// line both use this one value.
        /// </summary>
        private readonly ServerId serverId;
        /// <summary>
        /// Initialised with an empty delegate so OnFlushRequired can raise it without a null check
        /// when nobody has subscribed.
        /// </summary>
        public event EventHandler FlushRequired = delegate { };
        
        public LicensingService(IRemoteServer remoteServer, IEventMessenger eventMessenger)
            : base(remoteServer)
        {
            serverId = remoteServer.ServerId;

            // The predicate lets through only messages whose ServerId equals this service's id, so
            // the same messenger can serve several LicensingService instances.
            eventMessenger.Subscribe<LicenseFlushRequiredEventArgs>(OnFlushRequired, e => e.ServerId == serverId);
        }

        /// <summary>
        /// Each factory passes this service's RemoteServer to the task's internal constructor; code
        /// outside the assembly cannot call those constructors and has to come through here.
        /// </summary>
        public AddGraceLicenseTask CreateAddGraceLicenseTask(string licenseKey)
        {
            return new AddGraceLicenseTask(RemoteServer, licenseKey);
        }

        public GetPersonalInfoFormTask CreateGetPersonalInfoFormTask()
        {
            return new GetPersonalInfoFormTask(RemoteServer);
        }

        public ConvertGraceToLicensedTask CreateConvertGraceToLicensedTask(string licenseKey, string accessCode)
        {
            return new ConvertGraceToLicensedTask(RemoteServer, licenseKey, accessCode);
        }

        public StartDemoModeTask CreateStartDemoModeTask()
        {
            return new StartDemoModeTask(RemoteServer);
        }

        public StartOneModeTask CreateStartOneModeTask()
        {
            return new StartOneModeTask(RemoteServer);
        }

        public GetDemoEndDateUtcTask CreateGetDemoEndDateUtcTask()
        {
            return new GetDemoEndDateUtcTask(RemoteServer);
        }

        public GetDemoDaysLeftTask CreateGetDemoDaysLeftTask()
        {
            return new GetDemoDaysLeftTask(RemoteServer);
        }

        public GetLicenseStatusTask CreateGetLicenseStatusTask()
	    {
            return new GetLicenseStatusTask(RemoteServer);
	    }

        public GetServerProxyTask CreateGetServerProxyTask()
        {
            return new GetServerProxyTask(RemoteServer);
        }

        public GetLicenseSupportTask CreateGetLicenseSupportTask()
        {
            return new GetLicenseSupportTask(RemoteServer);
        }
        
        /// <summary>
        /// Virtual so a subclass can change the reaction; the incoming args are not passed on, and
        /// subscribers receive EventArgs.Empty.
        /// </summary>
        protected virtual void OnFlushRequired(LicenseFlushRequiredEventArgs e)
        {
            Log.Debug("OnFlushRequired - " + serverId);
            FlushRequired(this, EventArgs.Empty);
        }
    }
}
