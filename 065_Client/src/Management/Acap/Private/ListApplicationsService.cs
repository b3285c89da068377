using Telvonex.Core.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Acap;

namespace Client.Management.Acap.Private
{
    /// <summary>
    /// Service for listing ACAP applications installed on devices.
    /// </summary>
    internal class ListApplicationsService : IListApplicationsService
    {
        private readonly IAcapFacade acapFacade;

        /// <summary>Initializes a new instance of the <see cref="ListApplicationsService"/> class.</summary>
        /// <param name="acapFacade">The ACAP facade for device communication.</param>
        public ListApplicationsService(IAcapFacade acapFacade)
        {
            this.acapFacade = acapFacade;
        }

        /// <inheritdoc/>
        public Task<IReadOnlyList<DeviceAcapsDto>> ListApplicationsAsync(IReadOnlyList<IdDto> devices, CancellationToken ct)
        {
            Parameter.RequiresNotNull(devices);
            // An empty list is rejected here, before any request reaches the ACAP facade.
            Parameter.Requires(devices.Any(), "There must be at least one device in the list.");

            return this.acapFacade.ListApplicationsAsync(devices, ct);
        }
    }
}
