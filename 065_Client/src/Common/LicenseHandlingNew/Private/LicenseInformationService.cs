/*
 * Keeps a per-server cache of license information. The cache is filled on demand by
 * GetLicenseInformationAsync, and again when a server is added, reconnects or pushes an update
 * event through the event messenger. Start must run before the event handlers fire, because they
 * read the token of the cancellation token source it creates; Stop detaches the handlers and
 * cancels any fetches still pending. Most cache access locks on the dictionary itself. A refreshed
 * entry raises LicenseInformationChanged with the new and old values, and dropped entries raise
 * LicenseInformationsRemoved. Start and Stop do nothing unless the ACSP development flag is on.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.FeatureToggling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using WindowsClientApi.Common.LicensingNew;
using WindowsClientApi.Common.LicensingNew.Events;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.LicenseHandlingNew.Private;

/// <summary>
/// Service for handling license information.
/// </summary>
[SingleInstance]
public class LicenseInformationService : ILicenseInformationService
{
    /// <summary>
    /// Upper bound on the length of license file contents, counted in string characters, that
    /// ImportLicenseFileAsync accepts; longer input is rejected before any call reaches the server.
    /// </summary>
    private const int MaximumLicenseFileContentSize = 8192;
    private readonly ILicenseFacade licenseFacade;
    private readonly IEventMessenger eventMessenger;
    private readonly IServerInformationService serverInformationService;
    /// <summary>
    /// Holds at most one entry per ServerId, and a later fetch for the same server replaces the
    /// earlier entry. The dictionary is also the object every lock in this class is taken on.
    /// </summary>
    private readonly IDictionary<ServerId, LicenseInformation> licenseInformationCache;
    /// <summary>
    /// Created in Start and set back to null in Stop. Background fetches started by the event
    /// handlers use its token, so cancelling it in Stop aborts requests that are still in flight.
    /// </summary>
    private CancellationTokenSource? getLicenseInformationCts;

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseInformationService"/> class.
    /// </summary>
    public LicenseInformationService(IServerInformationService serverInformationService, ILicenseFacade licenseFacade, IEventMessenger eventMessenger)
    {
        this.serverInformationService = serverInformationService;
        this.licenseFacade = licenseFacade;
        this.eventMessenger = eventMessenger;
        this.licenseInformationCache = new Dictionary<ServerId, LicenseInformation>();
    }

    /// <summary>
    /// The license information has changed.
    /// </summary>
    public event EventHandler<LicenseInformationChangedEventArgs>? LicenseInformationChanged;

    /// <summary>
    /// One or more license informations been removed.
    /// </summary>
    public event EventHandler? LicenseInformationsRemoved;

    /// <summary>
    /// Gets the license information for each server.
    /// </summary>
    public IEnumerable<LicenseInformation> LicenseInformation
    {
        get
        {
            lock (this.licenseInformationCache)
            {
                return this.licenseInformationCache.Values;
            }
        }
    }

    /// <inheritdoc/>
    public void Start()
    {
        // With the flag off, nothing is subscribed and no token source is created, so the cache
        // fills only through direct GetLicenseInformationAsync calls.
        if (!DevelopmentFeatures.ACSP)
        {
            return;
        }

        // Created before the handlers below are attached, because those handlers dereference its
        // Token as soon as they run.
        getLicenseInformationCts = new CancellationTokenSource();
        eventMessenger.Subscribe<LicenseInformationUpdatedEventArgs>(OnLicenseInformationUpdated);
        Log.Debug("Subscribed to server license status updates.");

        serverInformationService.ServerAdded += OnServerAdded;
        serverInformationService.ServerRemoved += OnServerRemoved;
        serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
    }

    /// <inheritdoc/>
    public void Stop()
    {
        if (!DevelopmentFeatures.ACSP)
        {
            return;
        }

        eventMessenger.Unsubscribe<LicenseInformationUpdatedEventArgs>(OnLicenseInformationUpdated);
        Log.Debug("Unsubscribed from server license status updates.");

        serverInformationService.ServerAdded -= OnServerAdded;
        serverInformationService.ServerRemoved -= OnServerRemoved;
        serverInformationService.ServerConnectionStateChanged -= OnServerConnectionStateChanged;

        // Cancel comes before Dispose so that fetches awaiting the token see the cancellation;
        // resetting to null lets a later Start create a fresh source.
        getLicenseInformationCts?.Cancel();
        getLicenseInformationCts?.Dispose();
        getLicenseInformationCts = null;
    }

    /// <inheritdoc/>
    public bool IsDeviceLicensed(ApiModeDto deviceApiMode, ServerId deviceServerId)
    {
        // Streaming devices count as licensed whatever the server's state, and no cache lookup is
        // made for them.
        if (deviceApiMode == ApiModeDto.Streaming)
        {
            return true;
        }

        lock (this.licenseInformationCache)
        {
            // A server with no cached entry counts as unlicensed, so this returns false until that
            // server's license has been fetched. Only status Unlicensed is treated as expired, so
            // a SoftUnlicensed server still returns true.
            if (this.licenseInformationCache.TryGetValue(deviceServerId, out var serverLicenseInformation))
            {
                return !serverLicenseInformation.IsExpired();
            }
        }
        return false;
    }

    /// <inheritdoc/>
    public async Task<LicenseInformation> GetLicenseInformationAsync(ServerId serverId, CancellationToken ct)
    {
        lock (this.licenseInformationCache)
        {
            // A cache hit returns without contacting the server. On a miss,
            // FetchLicenseInformationAsync also stores the result, so the next call for the same
            // server is a hit.
            if (this.licenseInformationCache.TryGetValue(serverId, out var licenseInformation))
            {
                return licenseInformation;
            }
        }

        return await FetchLicenseInformationAsync(serverId, ct);
    }

    /// <inheritdoc/>
    public async Task ResyncLicenseInformationAsync(ServerId serverId, CancellationToken ct)
    {
        Log.Debug($"Attempting to resync license information for server {serverId}.");
        await licenseFacade.ResyncLicenseInformationAsync(serverId, ct);
    }

    /// <inheritdoc/>
    public async Task ImportLicenseFileAsync(ServerId serverId, string licenseFileContents, CancellationToken ct)
    {
        // Example: contents of exactly 8192 characters are forwarded, while 8193 characters throw
        // InvalidFileException.
        if (licenseFileContents.Length > MaximumLicenseFileContentSize)
        {
            Log.Warn($"License file is exceeding maximum accepted size.");
            throw new WindowsClientApi.Common.LicensingNew.Exceptions.InvalidFileException("License file is exceeding maximum accepted size.");
        }

        Log.Debug($"Forwarding imported license file to server {serverId}.");
        await licenseFacade.ImportLicenseFileAsync(serverId, licenseFileContents, ct);
    }

    /// <inheritdoc/>
    public IReadOnlyList<LicenseInformation> GetLicensesWithEndTime()
    {
        lock (this.licenseInformationCache)
        {
            // The result is a new list built while the lock is held, so later cache changes do not
            // alter it.
            return LicenseInformation.ToList().Where(x => x.EndTime is not null).ToList();
        }
    }

    /// <summary>
    /// The only path from the server into the cache: it fetches the DTO through the facade,
    /// converts it and stores it. If the facade throws, the exception reaches the caller and the
    /// cache stays unchanged.
    /// </summary>
    private async Task<LicenseInformation> FetchLicenseInformationAsync(ServerId serverId, CancellationToken ct)
    {
        var licenseInformationDto = await licenseFacade.GetLicenseInformationAsync(serverId, ct);
        var licenseInformation = Convert.ToLicenseInformation(serverId, licenseInformationDto);
        AddOrUpdateLicenseInformationInCache(licenseInformation);
        return licenseInformation;
    }

    private void OnLicenseInformationUpdated(LicenseInformationUpdatedEventArgs eventArgs)
    {
        Log.Debug($"License information update event invoked by server {eventArgs.ServerId}");
        // The raw server id is wrapped in a ServerId. The returned task is handed to
        // CrashOnFaulted instead of being awaited, so any exception other than the two that
        // UpdateLicenseInformationAsync catches ends up there.
        UpdateLicenseInformationAsync(new ServerId(eventArgs.ServerId)).CrashOnFaulted();
    }

    private void OnServerAdded(object? sender, ServersChangedEventArgs e)
    {
        foreach (var serverId in e.ServerIds)
        {
            // Each added server gets its own background fetch, and the handler returns without
            // waiting for any of them.
            FetchAndAddLicenseInformationInCache(serverId);
        }
    }

    private void OnServerRemoved(object? sender, ServersChangedEventArgs e)
    {
        lock (this.licenseInformationCache)
        {
            foreach (var serverId in e.ServerIds)
            {
                this.licenseInformationCache.Remove(serverId);
            }

            // Raised once per event, while the lock is still held and after every listed server
            // has been removed, even when none of them was cached.
            this.LicenseInformationsRemoved?.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
    {
        // Any state other than Connected drops the server's entry, so IsDeviceLicensed returns
        // false for its non-streaming devices until a reconnect fetches the license again.
        if (e.NewConnectionState == ServerConnectionState.Connected)
        {
            FetchAndAddLicenseInformationInCache(e.ServerId);
        }
        else
        {
            this.licenseInformationCache.Remove(e.ServerId);
            this.LicenseInformationsRemoved?.Invoke(this, EventArgs.Empty);
        }
    }

    private void FetchAndAddLicenseInformationInCache(ServerId serverId)
    {
        Task.Run(async () =>
        {
            var newLicenseInformation = await FetchLicenseInformationAsync(serverId, getLicenseInformationCts!.Token);
            AddOrUpdateLicenseInformationInCache(newLicenseInformation);
            // The old value is passed as null, so subscribers see every fetch after an add or a
            // connect as a change.
            LicenseInformationChanged?.Invoke(this, new LicenseInformationChangedEventArgs(newLicenseInformation, null));
        });
    }

    private async Task UpdateLicenseInformationAsync(ServerId serverId)
    {
        try
        {
            // The previous value is read before the fetch, so subscribers can compare old with
            // new; it is null when the server was not cached.
            var oldLicenseInformation = GetLicenseInformationFromCache(serverId);
            var newLicenseInformation = await FetchLicenseInformationAsync(serverId, getLicenseInformationCts!.Token);
            AddOrUpdateLicenseInformationInCache(newLicenseInformation);
            this.LicenseInformationChanged?.Invoke(this, new LicenseInformationChangedEventArgs(newLicenseInformation, oldLicenseInformation));
        }
        catch (CommunicationException e)
        {
            // On a communication failure the cached entry is left as it was and no change event is
            // raised.
            Log.Warn($"Failed to get license information. {e}");
        }
        catch (TaskSchedulerException e)
        {
            Log.Warn($"Failed to get license information. {e}");
        }
    }

    private void AddOrUpdateLicenseInformationInCache(LicenseInformation licenseInformation)
    {
        lock (this.licenseInformationCache)
        {
            this.licenseInformationCache[licenseInformation.ServerId] = licenseInformation;
        }
    }

    private LicenseInformation? GetLicenseInformationFromCache(ServerId serverId)
    {
        lock (this.licenseInformationCache)
        {
            return this.licenseInformationCache.TryGetValue(serverId, out var license) ? license : null;
        }
    }
}
