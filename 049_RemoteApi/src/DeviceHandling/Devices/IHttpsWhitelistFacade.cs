namespace WindowsClientApi.DeviceHandling.Devices
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Sets how the server talks HTTPS to devices whose certificates it does not trust.
    /// </summary>
    [ServiceContract]
    public interface IHttpsWhitelistFacade
    {
        /// <summary>
        /// Starts the job that gives the devices the HTTPS option (trusting their certificates for Whitelisted).
        /// </summary>
        Task StartSetHttpsConfigurationRootJobAsync(IList<IdDto> deviceIds, HttpsOptions httpsOptions, CancellationToken ct);
    }
}
