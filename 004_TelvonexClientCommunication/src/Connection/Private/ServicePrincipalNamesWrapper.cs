/*
 * Thin instance wrapper over the static ServicePrincipalNames registration, so callers can depend
 * on an interface.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.ClientCommunication.Connection.Private;

internal class ServicePrincipalNamesWrapper : IServicePrincipalNamesWrapper
{
    public void AddOrUpdate(string address, string hostname, int httpPort)
    {
        ServicePrincipalNames.AddOrUpdate(address, hostname, httpPort);
    }
}
