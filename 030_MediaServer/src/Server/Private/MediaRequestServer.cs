/*
 * Keeps media resources keyed by string in an expiring stash, so a resource added with AddResource
 * can be fetched once through TryAcquireResource's TryPopValue. The stash's time-to-live comes
 * from the settings' stream connection timeout. The stash is built lazily, so that setting is read
 * only on first use.
 */
using System;
using MediaServer.MediaStreaming;
using MediaServer.Services;

namespace MediaServer.Server.Private
{
    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class MediaRequestServer : IMediaRequestServer, IDisposable
    {
        private readonly IMediaRequestServerSettings mediaRequestServerSettings;
        /// <summary>
        /// The Lazy wrapper defers the settings read until ResourceTimeout, AddResource,
        /// TryAcquireResource or Dispose first touches Value.
        /// </summary>
        private readonly Lazy<ExpiringItemStash<string, IMediaResource>> resources;
        private bool disposed = false;

        public MediaRequestServer(IMediaRequestServerSettings mediaRequestServerSettings)
        {
            this.mediaRequestServerSettings = mediaRequestServerSettings;
            this.resources = new Lazy<ExpiringItemStash<string, IMediaResource>>(CreateResources);
        }

        /// <summary>
        /// Returns the time-to-live the stash was created with; reading it creates the stash if it
        /// does not exist yet.
        /// </summary>
        public TimeSpan ResourceTimeout
        {
            get
            {
                return resources.Value.TimeToLive;
            }
        }

        public void AddResource(string key, IMediaResource resource)
        {
            // Locking the Lazy instance serializes adds and pops across request threads.
            lock (resources)
            {
                resources.Value.Add(key, resource);
            }
        }

        public bool TryAcquireResource(string key, out IMediaResource resource)
        {
            lock (resources)
            {
                return resources.Value.TryPopValue(key, out resource);
            }
        } 

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {              
                    resources.Value.Dispose();  
                }
            }
            disposed = true;
        }

        private ExpiringItemStash<string, IMediaResource> CreateResources()
        {
            return new ExpiringItemStash<string, IMediaResource>(this.mediaRequestServerSettings.GetStreamConnectionTimeout());
        }
    }
}
