namespace Client.Common
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using CA.Core.Security.Cryptography;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.Core.DependencyInjection;
    using CA.Core.Telemetering;
    using Newtonsoft.Json;
    using Client.Common.SecureRemoteAccessV2.Private;

    /// <summary>
    /// What callers use of <see cref="TelvonexConnectService"/>.
    /// </summary>
    public interface ITelvonexConnectService
    {
        void Cancel();

        Task<AccessToken> GetAccessTokenAsync(EncryptedString securityIdentifier, bool isRetry = false);

        void ForgetAccessToken();

        Task<IReadOnlyList<Organization>> GetOrganizationsAsync(AccessToken accessToken, bool isRetry = false);

        Task<IReadOnlyList<Server>> GetServersAsync(OrganizationId orgId, AccessToken accessToken, bool isRetry = false);
    }
}
