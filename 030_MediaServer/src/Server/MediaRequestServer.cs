/*
 * Keeps media resources keyed by string in an expiring stash, with adding and acquiring serialized
 * by one lock. Disposing releases the stash.
 */
using System;
using MediaServer.MediaStreaming;
using MediaServer.Services;

namespace MediaServer.Server
{
	/// <summary>
	/// Systemwide store of media resources that are added under a key and acquired once by that key.
	/// </summary>
	public class MediaRequestServer : IDisposable
	{
		bool disposed;
		/// <summary>
		/// Built with the constructor's timeout, which ResourceTimeout reports back.
		/// </summary>
		readonly ExpiringItemStash<string, IMediaResource> resources;
		readonly object synchObject = new object();

		public MediaRequestServer(TimeSpan defaultTimeout)
		{
			resources = new ExpiringItemStash<string, IMediaResource>(defaultTimeout);
		}

		public void AddResource(string key, IMediaResource resource)
		{
			lock (synchObject)
				resources.Add(key, resource);
		}
		public bool TryAcquireResource(string key, out IMediaResource resource)
		{
			lock (synchObject)
				return resources.TryPopValue(key, out resource);
		}
		public TimeSpan ResourceTimeout
		{
			get { return resources.TimeToLive; }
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
					resources.Dispose();
			}
			// After the first call, repeated Dispose calls do nothing.
			disposed = true;
		}
	}
}
