/*
 * Holds incoming deep links until the client can act on them and hands them out one at a time.
 * AddDeepLink parses a link and stores it by mode: navigational modes go into a single slot where
 * a newer link replaces an older one, and every other mode goes into a first-in-first-out queue
 * that skips exact duplicates. TryGetDeepLink checks the slot first and then the queue head. It
 * releases a link only when the link's server is ready and, when called after a cache flush, only
 * when that cache is the one the link depends on. Links older than an hour are dropped, and
 * released links are remembered briefly to cap how many run in a ten-second window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Application.DeepLinks.Private;
using Client.Application.LogOn;
using Client.Application.LogOn.Services;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;

namespace Client.Application.DeepLinks
{
    [SingleInstance]
    internal class DeepLinkCacheService : IDeepLinkCacheService
    {
        /// <summary>
        /// Links received more than this long ago are discarded instead of returned.
        /// </summary>
        private static readonly TimeSpan DeepLinkExpirationTime = TimeSpan.FromHours(1);
        /// <summary>
        /// Window for the rate cap: only links released within the last ten seconds count toward
        /// DeepLinkLimit.
        /// </summary>
        private static readonly TimeSpan DeepLinkTimeInterval = TimeSpan.FromSeconds(10);
        private const int DeepLinkLimit = 50;
        /// <summary>
        /// Once the queue holds this many links, new links of any mode are ignored, including
        /// navigational ones.
        /// </summary>
        private const int DeepLinkQueueLimit = 30;

        private readonly ICameraCacheService cameraCacheService;
        private readonly IServerInformationService serverInformationService;
        private readonly IServerStatusService serverStatusService;
        private readonly Queue<DeepLinkInformation> queuedDeepLinks = new Queue<DeepLinkInformation>();
        /// <summary>
        /// Guards navigationalDeepLink. TryGetDeepLink takes this lock before the lock on
        /// executedDeepLinks, and queuedDeepLinks is likewise always taken before
        /// executedDeepLinks, so executedDeepLinks is always the inner lock.
        /// </summary>
        private readonly object navigationalDeepLinkLock = new object();

        /// <summary>
        /// The single pending navigational link, or null when none is waiting.
        /// </summary>
        private DeepLinkInformation navigationalDeepLink;
        /// <summary>
        /// Links already returned by TryGetDeepLink, pruned to the last ten seconds by
        /// IsDeepLinkLimitReached.
        /// </summary>
        private IList<DeepLinkInformation> executedDeepLinks = new List<DeepLinkInformation>();

        public DeepLinkCacheService(ICameraCacheService cameraCacheService,
            IServerInformationService serverInformationService, IServerStatusService serverStatusService)
        {
            this.cameraCacheService = cameraCacheService;
            this.serverInformationService = serverInformationService;
            this.serverStatusService = serverStatusService;
        }

        public event EventHandler<EventArgs> DeepLinkAdded;

        public void AddDeepLink(string deepLink)
        {
            // Both caps are checked before any parsing, so an over-limit link is neither parsed
            // nor reported by telemetry.
            lock (queuedDeepLinks)
            {
                if (queuedDeepLinks.Count >= DeepLinkQueueLimit || IsDeepLinkLimitReached())
                {
                    Log.Warn("Ignored deep link, deep link limit exceeded");
                    return;
                }
            }

            var deepLinkParameters = ParseDeepLink(deepLink);
            // A link without a mode parameter is not cached; it is only reported with Mode as its
            // failed parameter.
            if (deepLinkParameters.TryGetValue(DeepLinkParameter.Mode, out string mode))
            {
                if (IsNavigationalDeepLink(mode))
                {
                    SetNavigationalDeepLink(new DeepLinkInformation(deepLinkParameters));
                    // Event subscribers run synchronously on the calling thread, so the link may
                    // be taken and executed before AddDeepLink returns.
                    DeepLinkAdded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    AddDeepLinkToQueue(new DeepLinkInformation(deepLinkParameters));
                    DeepLinkAdded?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                var context = new DeepLinkTelemetry { ParametersFailed = { DeepLinkParameter.Mode } };
                context.SendTelemetry(deepLinkParameters);
                Log.Warn("Failed to cache deep link, no mode found");
            }
        }

        /// <summary>
        /// Returns at most one link per call, and on false the out dictionary is empty. Callers
        /// loop until false, passing either the flushed cache type or null.
        /// </summary>
        public bool TryGetDeepLink(out IDictionary<string, string> deepLink, CacheType? cacheType = null)
        {
            deepLink = new Dictionary<string, string>();

            lock (navigationalDeepLinkLock)
            {
                // The navigational slot has priority over the queue.
                if (CanNavigationalDeepLinkBeExecuted(cacheType))
                {
                    if (!IsDeepLinkExpired(navigationalDeepLink.TimeWhenReceived))
                    {
                        deepLink = navigationalDeepLink.Parameters;

                        lock (executedDeepLinks)
                        {
                            executedDeepLinks.Add(navigationalDeepLink);
                        }

                        navigationalDeepLink = null;

                        return true;
                    }

                    // An expired navigational link is cleared, and the queue is still checked
                    // afterwards.
                    navigationalDeepLink = null;
                }
            }

            lock (queuedDeepLinks)
            {
                // Only the head is considered, so a head that is not ready holds back every link
                // behind it.
                if (!queuedDeepLinks.IsEmpty() && CanQueuedDeepLinkBeExecuted(queuedDeepLinks.Peek(), cacheType))
                {
                    var deepLinkInformation = queuedDeepLinks.Dequeue();
                    // An expired head is removed and the call returns false without looking at the
                    // next entry.
                    if (!IsDeepLinkExpired(deepLinkInformation.TimeWhenReceived))
                    {
                        deepLink = deepLinkInformation.Parameters;

                        lock (executedDeepLinks)
                        {
                            executedDeepLinks.Add(deepLinkInformation);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps only the text after the last '?' and splits it on '&amp;' and then on '='. For
        /// example, a deep link whose query is mode=live&amp;cameraId=abc yields mode→live and
        /// cameraId→abc. Pairs with an empty key or value are dropped, a repeated key keeps its
        /// last value, and values are stored as written without decoding. A string that is not a
        /// deep link, or has no '?', gives an empty dictionary.
        /// </summary>
        public IDictionary<string, string> ParseDeepLink(string deepLink)
        {
            var deepLinkParameters = new Dictionary<string, string>();

            if (DeepLinkConfiguration.IsDeepLink(deepLink) && deepLink.Contains('?', StringComparison.Ordinal))
            {
                string allParameters = deepLink.Split('?').LastOrDefault();
                if (!string.IsNullOrEmpty(allParameters))
                {
                    foreach (string parameter in allParameters.Split('&'))
                    {
                        var parts = parameter.Split('=');
                        // With more than one '=', the key is the first part and the value the
                        // last, so a=b=c gives key a and value c.
                        string key = parts.First();
                        string value = parts.Last();

                        if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                        {
                            deepLinkParameters[key] = value;
                        }
                    }
                }
            }

            return deepLinkParameters;
        }

        /// <summary>
        /// Drops executed entries older than DeepLinkTimeInterval, then reports whether 50 or more
        /// remain. For example, 50 links released in the past ten seconds block new links until
        /// some of them age out.
        /// </summary>
        private bool IsDeepLinkLimitReached()
        {
            if (!executedDeepLinks.Any())
            {
                return false;
            }

            lock (executedDeepLinks)
            {
                executedDeepLinks = executedDeepLinks
                    .Where(d => DateTime.UtcNow.Subtract(d.TimeWhenReceived) < DeepLinkTimeInterval).ToList();

                return executedDeepLinks.Count >= DeepLinkLimit;
            }
        }

        /// <summary>
        /// True only when strictly more than DeepLinkExpirationTime has passed since the link was
        /// received.
        /// </summary>
        private static bool IsDeepLinkExpired(DateTime timeWhenAddedToCache)
        {
            return DateTime.UtcNow.Subtract(timeWhenAddedToCache) > DeepLinkExpirationTime;
        }

        private void AddDeepLinkToQueue(DeepLinkInformation deepLink)
        {
            lock (queuedDeepLinks)
            {
                // A link is skipped when a queued one's parameters enumerate the same key-value
                // pairs in the same order.
                if (queuedDeepLinks.Any(x => x.Parameters.SequenceEqual(deepLink.Parameters)))
                {
                    return;
                }

                queuedDeepLinks.Enqueue(deepLink);
            }
        }

        private void SetNavigationalDeepLink(DeepLinkInformation deepLink)
        {
            lock (navigationalDeepLinkLock)
            {
                navigationalDeepLink = deepLink;
            }
        }

        /// <summary>
        /// With no cache type, any link whose server is ready passes. After a flush, the link's
        /// mode decides which cache must have flushed: component or plugin needs WebPage; live,
        /// recording or playback needs View when a viewId is given, or else Camera when a cameraId
        /// is given; device needs Device. Every other case passes. For example, mode=live with a
        /// viewId is refused after a Camera flush and released after a View flush.
        /// </summary>
        private bool CanNavigationalDeepLinkBeExecuted(CacheType? cacheType)
        {
            if (navigationalDeepLink == null || !ServerReadyFor(navigationalDeepLink))
            {
                return false;
            }

            if (!cacheType.HasValue)
            {
                return true;
            }

            var mode = navigationalDeepLink.Parameters[DeepLinkParameter.Mode];
            if (IsComponentDeepLink(mode))
            {
                return cacheType == CacheType.WebPage;
            }
            if (IsLiveOrRecordingsDeepLink(mode))
            {
                if (navigationalDeepLink.Parameters.ContainsKey(DeepLinkParameter.ViewId))
                {
                    return cacheType == CacheType.View;
                }
                if (navigationalDeepLink.Parameters.ContainsKey(DeepLinkParameter.CameraId))
                {
                    return cacheType == CacheType.Camera;
                }
            }
            if (IsDeviceTabDeepLink(mode))
            {
                return cacheType == CacheType.Device;
            }

            return true;
        }

        /// <summary>
        /// After a flush, only an export link that names a camera waits for a Camera flush; every
        /// other queued link passes.
        /// </summary>
        private bool CanQueuedDeepLinkBeExecuted(DeepLinkInformation deepLink, CacheType? cacheType)
        {
            if (deepLink == null || !ServerReadyFor(deepLink))
            {
                return false;
            }

            if (!cacheType.HasValue)
            {
                return true;
            }

            return !IsExportDeepLink(deepLink.Parameters[DeepLinkParameter.Mode])
                   || !deepLink.Parameters.ContainsKey(DeepLinkParameter.CameraId)
                   || cacheType == CacheType.Camera;
        }

        /// <summary>
        /// A link is held back only when it names a camera, its server id parses as a Guid, and
        /// that server has a known status other than Disconnected. It then waits until the camera
        /// cache is not flushing for that server and the server is connected. In every other case
        /// the link counts as ready.
        /// </summary>
        private bool ServerReadyFor(DeepLinkInformation deeplink)
        {
            if (!deeplink.Parameters.TryGetValue(DeepLinkParameter.CameraId, out string cameraId))
            {
                return true;
            }

            if (!DeepLinkActionHelper.TryGetServerId(deeplink.Parameters, out string serverId, out _)
                || !Guid.TryParse(serverId, out var guidServerId))
            {
                return true;
            }

            var parsedServerId = new ServerId(guidServerId);
            if (!serverStatusService.TryGetServerStatus(parsedServerId, out var serverStatus)
                || serverStatus.StatusCode == ServerStatusCode.Disconnected)
            {
                return true;
            }

            return !cameraCacheService.IsServerFlushing(parsedServerId) && serverInformationService.IsConnected(parsedServerId);
        }

        /// <summary>
        /// Device, live, recording, playback, component, plugin and configuration modes are
        /// navigational; export, hotkey and any other mode go to the queue.
        /// </summary>
        private static bool IsNavigationalDeepLink(string mode)
        {
            return IsDeviceTabDeepLink(mode)
                   || IsLiveOrRecordingsDeepLink(mode)
                   || IsComponentDeepLink(mode)
                   || string.Equals(mode, DeepLinkMode.Configuration, StringComparison.InvariantCulture);
        }

        private static bool IsDeviceTabDeepLink(string mode)
        {
            return string.Equals(mode, DeepLinkMode.Device, StringComparison.InvariantCulture);
        }

        private static bool IsLiveOrRecordingsDeepLink(string mode)
        {
            return string.Equals(mode, DeepLinkMode.Live, StringComparison.InvariantCulture)
                   || string.Equals(mode, DeepLinkMode.Recording, StringComparison.InvariantCulture)
                   || string.Equals(mode, DeepLinkMode.Playback, StringComparison.InvariantCulture);
        }

        private static bool IsComponentDeepLink(string mode)
        {
            return string.Equals(mode, DeepLinkMode.Component, StringComparison.InvariantCulture)
                   || string.Equals(mode, DeepLinkMode.Plugin, StringComparison.InvariantCulture);
        }

        private static bool IsExportDeepLink(string mode)
        {
            return string.Equals(mode, DeepLinkMode.Export, StringComparison.InvariantCulture);
        }
    }
}
