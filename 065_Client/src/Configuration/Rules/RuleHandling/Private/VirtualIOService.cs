/*
 * Gets the occupied virtual ports of all devices from the facade. It also builds the per-port view
 * models for one device: ports 1 to 32, with the occupied ones marked unavailable. The most
 * recently built list is kept, and IsVirtualPortOccupied reads it, so that method depends on
 * GetVirtualPortModelList having run first.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Configuration.Rules.RuleHandling.UI.Actions;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.VirtualIO;

namespace Client.Configuration.Rules.RuleHandling.Private
{
    [SingleInstance]
    [UsedImplicitly]
    public class VirtualIOService : IVirtualIOService
    {
        /// <summary>
        /// Ports are numbered 1 to this value, and list index = port - 1.
        /// </summary>
        private const int VirtualPorts = 32;
        private readonly IVirtualIOFacade virtualIOFacade;

        private IReadOnlyList<VirtualPortViewModel> virtualPortViewModelList;

        public VirtualIOService(IVirtualIOFacade virtualIOFacade)
        {
            this.virtualIOFacade = virtualIOFacade;
        }

        public async Task<IReadOnlyDictionary<int, IList<int>>> GetOccupiedPortsOnAllDevicesAsync(IdDto idDto, CancellationToken ct)
        {
            // A null id returns an empty map without calling the facade.
            if (idDto is null)
            {
                return new Dictionary<int, IList<int>>();
            }

            IReadOnlyDictionary<int, IList<int>> occupiedPortsOnAllDevices;

            try
            {
                occupiedPortsOnAllDevices = await virtualIOFacade.GetOccupiedPortsOnAllDevicesAsync(idDto, ct);
            }
            catch (OperationCanceledException)
            {
                // Cancellation yields an empty map, so callers cannot tell it apart from "no
                // occupied ports".
                Log.Debug("Operation was canceled.");
                return new Dictionary<int, IList<int>>();
            }
            catch (System.Exception e) when (e.IsNotFatal())
            {
                // Only the exception message is logged; the original exception is rethrown for the
                // caller to handle.
                Log.Warn($"Call to {nameof(IVirtualIOFacade)} failed while fetching ports on device {idDto.Id}.", e.Message);
                throw;
            }

            return occupiedPortsOnAllDevices;
        }

        public IReadOnlyList<VirtualPortViewModel> GetVirtualPortModelList(IReadOnlyList<int> occupiedPortsOnDevice)
        {
            // A fresh set of 32 available models is built on every call and replaces the stored
            // list, so earlier markings do not carry over.
            virtualPortViewModelList = PopulateVirtualPortViewModel().ToList();

            foreach (int occupiedPort in occupiedPortsOnDevice)
            {
                // Example: occupied port 5 marks index 4. A port outside 1 to 32 makes the List
                // indexer throw ArgumentOutOfRangeException.
                virtualPortViewModelList[occupiedPort - 1].IsAvailable = false;
            }

            return virtualPortViewModelList;
        }

        public bool IsVirtualPortOccupied(int port)
        {
            // Answers only for the device whose ports were passed to the last
            // GetVirtualPortModelList call.
            return virtualPortViewModelList.Any(x => x.Port == port && !x.IsAvailable);
        }

        private IEnumerable<VirtualPortViewModel> PopulateVirtualPortViewModel()
        {
            foreach (int port in Enumerable.Range(1, VirtualPorts))
            {
                // The iterator is lazy; the ToList in GetVirtualPortModelList is what creates the
                // models.
                yield return new VirtualPortViewModel(port);
            }
        }
    }
}
