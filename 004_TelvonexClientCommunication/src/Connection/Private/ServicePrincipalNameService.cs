/*
 * Registers a Kerberos service principal name for a server's address and HTTP port, using the host
 * name that DNS returns for that address.
 */
using System;
using System.Threading.Tasks;
using CA.Core.Net;
using Telvonex.Core.Logging;

namespace Telvonex.ClientCommunication.Connection.Private;

internal class ServicePrincipalNameService : IServicePrincipalNameService
{
    readonly IServicePrincipalNamesWrapper servicePrincipalNamesWrapper;
    readonly IDnsWrapper dnsWrapper;

    public ServicePrincipalNameService(IServicePrincipalNamesWrapper servicePrincipalNamesWrapper, IDnsWrapper dnsWrapper)
    {
        this.servicePrincipalNamesWrapper = servicePrincipalNamesWrapper;
        this.dnsWrapper = dnsWrapper;
    }

    public async Task RegisterServicePrincipalNameAsync(string address, int httpPort)
    {
        string hostName;

        try
        {
            // Address may be IP and we need hostname
            hostName = (await dnsWrapper.GetHostEntryAsync(address)).HostName;
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // After this warning, any non-fatal lookup failure ends the call quietly: nothing is
            // registered and no exception reaches the caller.
            Log.Warn("Failed to resolve hostname, unable to register service principal name for Kerberos authentication");
            return;
        }

        servicePrincipalNamesWrapper.AddOrUpdate(address, hostName, httpPort);
    }
}
