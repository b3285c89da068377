using System;
using System.Collections.Concurrent;
using System.Globalization;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Onvif.Common.ServiceCommunication.Private
{
    /// <summary>
    ///     Implementation of an <see cref="IAuthenticationModeCacheService"/>.
    /// </summary>
    [SingleInstance]
    internal class AuthenticationModeCacheService : IAuthenticationModeCacheService
    {
        /// <summary>
        /// Digest is assumed for any device that has not yet been recorded.
        /// </summary>
        private const OnvifAuthenticationMode DefaultAuthenticationMode = OnvifAuthenticationMode.Digest;

        private readonly ConcurrentDictionary<string, OnvifAuthenticationMode> deviceAuthenticationModeCache
            = new ConcurrentDictionary<string, OnvifAuthenticationMode>();

        /// <summary>
        /// Gets an <see cref="OnvifAuthenticationMode"/> from a cache based on an URL.
        /// </summary>
        /// <param name="uri">The URL to cache.</param>
        /// <returns>Returns the <see cref="OnvifAuthenticationMode"/> for the device on that URL. Default is <see cref="OnvifAuthenticationMode.Digest"/>.</returns>
        public OnvifAuthenticationMode Get(Uri uri)
        {
            var key = FormatKey(uri);
            // GetOrAdd stores the default, so a read also creates a cache entry for an unseen
            // device.
            return deviceAuthenticationModeCache.GetOrAdd(key, DefaultAuthenticationMode);
        }

        /// <summary>
        /// Adds or updates the authentication type for a device.
        /// </summary>
        /// <param name="uri">The URL of the device.</param>
        /// <param name="securityMode">The security mode to cache.</param>
        public void AddOrUpdate(Uri uri, OnvifAuthenticationMode securityMode)
        {
            var key = FormatKey(uri);
            // The last writer wins. Concurrent updates for the same device do not merge.
            deviceAuthenticationModeCache.AddOrUpdate(key, securityMode, (k, v) => securityMode);
        }

        /// <summary>
        /// Removes a cached <see cref="OnvifAuthenticationMode"/> based on an URL.
        /// </summary>
        /// <param name="uri">The URL to remove.</param>
        public void Remove(Uri uri)
        {
            var key = FormatKey(uri);
            deviceAuthenticationModeCache.TryRemove(key, out _);
        }

        private static string FormatKey(Uri url)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", url.Host, url.Port);
        }
    }
}
