/*
 * Client-side wrapper over IRestorePointFacade for creating restore points, reading the latest
 * one, listing groups and fetching diffs. The read methods log a warning on CommunicationException
 * and rethrow it wrapped in RestorePointException. The latest-point read does the same for
 * InvalidOperationServerException. Creation lets exceptions through unchanged, and any other
 * exception type propagates as thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.RestorePoint;
using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

namespace Client.Management.RestorePoint.Private
{
    [DependencyRegistration, SingleInstance]
    internal class RestorePointService : IRestorePointService
    {
        private readonly IRestorePointFacade restorePointFacade;

        public RestorePointService(IRestorePointFacade restorePointFacade)
        {
            this.restorePointFacade = restorePointFacade;
        }

        public async Task CreateRestorePointAsync(IEnumerable<IdDto> devices, string description, CancellationToken ct)
        {
            // The device sequence must be non-null and contain at least one device.
            Parameter.RequiresNotNull(devices);
            Parameter.Requires(devices.Any());            

            // Materializes the sequence once, so a lazy query from the caller is not enumerated
            // again.
            var deviceList = devices.ToList();
            // Creates a fresh group id on every call, so each call starts a new group that covers
            // all the given devices under one description.
            var restorePointGroupId = new RestorePointGroupIdDto(Guid.NewGuid());
            var restorePointsRequestDto = new CreateRestorePointsRequestDto(restorePointGroupId, description);

            // The task completes once the facade's start call completes, not when the restore
            // points finish being created.
            await this.restorePointFacade.StartCreateRestorePointsJobAsync(deviceList, restorePointsRequestDto, ct);
        }

        public async Task<RestorePointMetaDataDto> GetLatestRestorePointAsync(IdDto device, CancellationToken ct)
        {
            try
            {
                return await this.restorePointFacade.GetLatestRestorePointMetaDataAsync(device, ct);
            }
            catch (InvalidOperationServerException exception)
            {
                Log.Warn("Could not retrieve the latest restore point from server. {0}", exception);
                throw new RestorePointException("Could not retrieve the latest restore point from server.", exception);
            }
            catch (CommunicationException exception)
            {
                Log.Warn("Could not retrieve the latest restore point from server. {0}", exception);
                throw new RestorePointException("Could not retrieve the latest restore point from server.", exception);
            }
        }

        public async Task<IEnumerable<RestorePointGroupDto>> ListRestorePointGroupsAsync(IEnumerable<IdDto> devices, CancellationToken ct)
        {
            try
            {
                // ToList runs inside the try, but it throws ArgumentNullException for null
                // devices, and the catch does not wrap that.
                return await this.restorePointFacade.ListRestorePointGroupsAsync(devices.ToList(), ct);
            }
            catch (CommunicationException exception)
            {
                Log.Warn("Could not retrieve restore points from server. {0}", exception);
                throw new RestorePointException("Could not retrieve restore points from server.", exception);
            }
        }

        public async Task<RestorePointDiffDto> GetRestorePointDiffAsync(
            RestorePointIdDto restorePointId,
            IdDto deviceToCompare,
            CancellationToken ct)
        {
            try
            {
                // The facade takes the device before the restore point id, which is the reverse of
                // this method's parameter order.
                return await this.restorePointFacade.GetRestorePointDiffAsync(deviceToCompare, restorePointId, ct);
            }
            catch (CommunicationException exception)
            {
                Log.Warn("Could not retrieve restore point data from server. {0}", exception);
                throw new RestorePointException("Could not retrieve restore points from server.", exception);
            }
        }

        public async Task<IList<RestorePointDiffDto>> GetRestorePointDiffAsync(
            IList<RestorePointIdDto> restorePoints,
            CancellationToken ct)
        {
            try
            {
                // Fetches diffs for all the given restore points in one facade call instead of one
                // call per point.
                return await this.restorePointFacade.GetRestorePointsDiffAsync(restorePoints, ct);
            }
            catch (CommunicationException exception)
            {
                Log.Warn("Could not retrieve restore point data from server. {0}", exception);
                throw new RestorePointException("Could not retrieve restore points from server.", exception);
            }
        }
    }
}
