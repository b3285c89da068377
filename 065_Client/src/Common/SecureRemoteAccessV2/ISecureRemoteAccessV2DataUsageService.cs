namespace Client.Common.SecureRemoteAccessV2
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.DependencyInjection;
    using CA.Core.Security.Cryptography;
    using CA.Core.Telemetering;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// What callers use of <see cref="SecureRemoteAccessV2DataUsageService"/>.
    /// </summary>
    public interface ISecureRemoteAccessV2DataUsageService
    {
        event EventHandler<DataUsageUpdatedEventArgs> DataUsageUpdated;

        void Start(OrganizationId organizationId, EncryptedString myTelvonexSid);

        void Stop();

        Task<SecureRemoteAccessV2DataUsage> GetDataUsageInformationForCurrentOrgAsync();
    }
}
