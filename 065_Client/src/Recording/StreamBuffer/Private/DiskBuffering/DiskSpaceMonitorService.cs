using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

using CA.Core.IO;
using CA.Core.FileSystem;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
	/// <summary>
	/// Monitors disk usage and triggers buffer clean up if it is too high.
	/// </summary>
	[SingleInstance]
	internal class DiskSpaceMonitorService : IDiskSpaceMonitorService
	{
		#region Private fields

		// Interval between disk space checks.
		private static readonly TimeSpan CheckDiskSpaceInterval = TimeSpan.FromMinutes(15);

		// Default disk ratio used when settings not found in configuration file.
		private static readonly double DefaultDiskSpaceRatio = 0.1;

		// Do not allow clean up any buffer if buffered file is more recent than 1 hour.
		private static readonly TimeSpan TimeLimit = TimeSpan.FromHours(1);
		/// <summary>
		/// Cleanup also starts when the registered buffers together hold more than this many files,
		/// whatever their size.
		/// </summary>
		private const int FileCountLimit = 10000;
		private readonly object syncRoot = new object();
		private readonly string baseDirectoryPath;
		private readonly AutoResetEvent diskSpaceMonitorEvent;

		// List of BufferFileManagers, which might have temporary files.
		private readonly List<IBufferFileManager> bufferFileManagers;
		private readonly DriveInfo driveInfo;
		/// <summary>
		/// Running sum of every registered manager's DiskUsage, kept current by DiskUsageChanged
		/// deltas; read and written only under syncRoot.
		/// </summary>
		private long totalDiskUsage;
		private Thread diskSpaceMonitorThread;
		private bool isStarted;
		private bool isDisposed;

		#endregion

		#region Events

		/// <summary>
		/// Triggered when not enough space for storing buffered video.
		/// </summary>
		public event EventHandler<EventArgs> OutOfDiskSpaceError;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the total disk usage.
		/// </summary>
		public long TotalDiskUsage
		{
			get
			{
				lock (syncRoot)
				{
					return totalDiskUsage;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the Disk usage and fileCount is within allowed limit.
		/// </summary>
		public bool IsDiskUsageAndFileCountWithinLimit
		{
			get
			{
				lock (syncRoot)
				{
					// Read while syncRoot is held; GetFileCount takes the same lock again, which
					// Monitor allows on the same thread.
					int fileCount = GetFileCount();
					Log.Debug("File count: {0}", fileCount);

					return (totalDiskUsage <= DiskLimit) &&
						   fileCount <= FileCountLimit;
				}
			}
		}

		/// <summary>
		/// Gets the base directory path.
		/// </summary>
		public string BaseDirectoryPath
		{
			get
			{
				return this.baseDirectoryPath;
			}
		}

		private static bool IsUsingDefaultDiskSpaceRatio
		{
			get { return Client.Properties.Settings.Default.IsUsingDefaultDiskSpaceRatio; }
		}

		private static long DiskSpaceBufferMaxAllowed
		{
			get { return Client.Properties.Settings.Default.DiskSpaceBufferMaxAllowed; }
		}

		private static long LowestAcceptableFreeSpace
		{
			get { return Client.Properties.Settings.Default.DiskSpaceBufferLowestAcceptableFreeSpace; }
		}

		// Disk limit is either DefaultDiskSpaceRatio of free space + current usage or DiskSpaceBufferMaxAllowed.
		private long DiskLimit
		{
			get
			{
				// Returning 0 on any failure makes every nonzero usage count as over the limit, so
				// a drive that cannot be read leads to cleanup instead of unbounded growth.
				long freeSpaceAvailable = 0;

				try
				{
					freeSpaceAvailable = this.driveInfo.AvailableFreeSpace;
				}
				catch (IOException e)
				{
					Log.Warn("Could not find the free space on disk. {0}", e);
					return 0;
				}
				catch (UnauthorizedAccessException e)
				{
					Log.Warn("Could not find the free space on disk. {0}", e);
					return 0;
				}

				// Do not use any buffer if freeSpace is not acceptable
				if (freeSpaceAvailable < LowestAcceptableFreeSpace)
				{
					return 0;
				}

				// Disk space ratio may be too small to be of any use, use at least 1 GiB.
				// Unless a specific DiskBufferSpaceMaxAllowed is set.
				if (IsUsingDefaultDiskSpaceRatio)
				{
					// Free space plus current buffer usage is the space the buffers could have;
					// for example 30 GiB free and 2 GiB used gives 32 GiB * 0.1 = 3.2 GiB.
					long diskLimit = (long)((freeSpaceAvailable + this.TotalDiskUsage) * DefaultDiskSpaceRatio);
					// 1073741824 is 1 GiB, the smallest limit the ratio rule can give once free
					// space clears LowestAcceptableFreeSpace.
					if (diskLimit < 1073741824)
					{
						diskLimit = 1073741824;
					}

					return diskLimit;
				}

				return DiskSpaceBufferMaxAllowed;
			}
		}
		#endregion

		#region Constructors

		public DiskSpaceMonitorService()
			: this(DiskBufferLocation.BaseDirectoryPath)
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="DiskSpaceMonitorService"/>.
		/// </summary>
		/// <exception cref="ArgumentException"> Base directory cannot be resovled.</exception>
		internal DiskSpaceMonitorService(string directoryPath)
		{
			this.baseDirectoryPath = directoryPath;
			this.bufferFileManagers = new List<IBufferFileManager>();
			this.diskSpaceMonitorEvent = new AutoResetEvent(false);
			// The drive is taken from the root of the base path, so a relative path gives a null
			// root here.
			this.driveInfo = new DriveInfo(Path.GetPathRoot(directoryPath));
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Start the monitor service.
		/// </summary>
		/// <exception cref="ObjectDisposedException">The DiskSpaceMonitorService is disposed.</exception>
		/// <exception cref="InvalidOperationException">If the monitor is already started.</exception>
		public void Start()
		{
			ThrowIfDisposed();

			if (this.isStarted)
			{
				throw new InvalidOperationException("DiskSpaceMonitorService is already started");
			}

			// Reading DiskLimit queries the drive, so this log line costs a disk call.
			Log.Info("Disk space monitor is starting. Disk limit: {0}", this.DiskLimit);

			// Set before the thread starts, because the loop exits at once while isStarted is
			// false.
			this.isStarted = true;
			this.diskSpaceMonitorThread = new Thread(this.DiskSpaceMonitorThread);
			this.diskSpaceMonitorThread.IsBackground = true;
			this.diskSpaceMonitorThread.Name = this.diskSpaceMonitorThread.ManagedThreadId + "_DiskSpaceMonitorThread";
			this.diskSpaceMonitorThread.Start();
		}

		/// <summary>
		/// Stop the monitor service.
		/// </summary>
		/// <exception cref="ObjectDisposedException">The DiskSpaceMonitorService is disposed.</exception>
		/// <exception cref="InvalidOperationException">If the monitor is not started.</exception>
		public void Stop()
		{
			this.ThrowIfDisposed();

			if (!this.isStarted)
			{
				throw new InvalidOperationException("DiskSpaceMonitorService is not started");
			}

			this.isStarted = false;
			// Wakes the thread from its wait so it sees isStarted is false instead of sleeping up
			// to 15 minutes.
			this.diskSpaceMonitorEvent.Set();

			// The thread can be in the middle of a cleanup; after the timeout it may keep running
			// while the field is cleared.
			if (!this.diskSpaceMonitorThread.Join(TimeSpan.FromMinutes(1)))
			{
				Log.Warn("diskSpaceMonitorThread could not be stopped within timeout");
			}

			this.diskSpaceMonitorThread = null;
		}

		#region Registration

		/// <summary>
		/// Registers an instance of <see cref="IBufferFileManager"/>.
		/// <remarks>
		/// This method is thread-safe.
		/// </remarks>
		/// </summary>
		/// <exception cref="ArgumentException">
		/// The <see cref="IBufferFileManager"/> is already registered.
		/// </exception>
		/// <exception cref="ObjectDisposedException">The DiskSpaceMonitorService is disposed.</exception>
		public void Register(IBufferFileManager bufferFileManager)
		{
			this.ThrowIfDisposed();

			lock (this.syncRoot)
			{
				if (this.bufferFileManagers.Contains(bufferFileManager))
				{
					throw new ArgumentException("The BufferFileManager is already registered", "bufferFileManager");
				}

				this.bufferFileManagers.Add(bufferFileManager);
				// The manager's current usage is added now, because later changes arrive only as
				// deltas through DiskUsageChanged.
				this.totalDiskUsage += bufferFileManager.DiskUsage;
				bufferFileManager.DiskUsageChanged += this.HandleDiskUsageChanged;
			}
		}

		/// <summary>
		/// Unregisters an instance of <see cref="IBufferFileManager"/>.
		/// <remarks>
		/// This method is thread-safe.
		/// </remarks>
		/// </summary>
		/// <exception cref="ArgumentException">
		/// The <see cref="IBufferFileManager"/> is not registered.
		/// </exception>
		/// <exception cref="ObjectDisposedException">The DiskSpaceMonitorService is disposed.</exception>
		public void Unregister(IBufferFileManager bufferFileManager)
		{
			this.ThrowIfDisposed();

			lock (this.syncRoot)
			{
				if (!this.bufferFileManagers.Contains(bufferFileManager))
				{
					throw new ArgumentException("The BufferFileManager is not registered", "bufferFileManager");
				}

				this.bufferFileManagers.Remove(bufferFileManager);
				// Subtracts the manager's usage as it stands now, which keeps the sum right only
				// if every earlier change was reported through the event.
				this.totalDiskUsage -= bufferFileManager.DiskUsage;
				bufferFileManager.DiskUsageChanged -= this.HandleDiskUsageChanged;
			}
		}

		#endregion

		/// <summary>
		/// Trigger disk limit check.
		/// </summary>
		public void TriggerDiskLimitCheck()
		{
			try
			{
				// Can be called after Dispose has closed the event; that case is logged and
				// ignored.
				diskSpaceMonitorEvent.Set();
			}
			catch (ObjectDisposedException e)
			{
				Log.Debug("DiskSpaceMonitor was disposed {0}", e);
			}
		}

		/// <summary>
		/// Finds and deletes buffer files, which have been left behind.
		/// </summary>
		public void FindAndDeleteLeftoverFiles()
		{
			this.ThrowIfDisposed();

			lock (this.syncRoot)
			{
				// No buffers should be registered since it can delete buffer files which are in active use.
				if (this.bufferFileManagers.Count > 0)
				{
					Log.Warn("Cannot search for old buffer files when there is registered buffers.");
					return;
				}

				// Only files whose last access is over an hour old are removed, so files another
				// process touched recently survive.
				DateTime dateLimit = DateTime.UtcNow - TimeLimit;
				// Files are deleted before directories are checked, so directories emptied by this
				// pass are removed too.
				FindAndDeleteOldBufferFiles(dateLimit);
				DeleteEmptySubDirectories();
			}
		}

		/// <summary>
		/// Dispose this object.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#region Protected methods

		protected virtual void Dispose(bool disposing)
		{
			if (!this.isDisposed)
			{
				if (disposing)
				{
					this.DisposeManagedResources();
				}

				this.isDisposed = true;
			}
		}

		#endregion

		#region Private methods

		protected virtual void OnOutOfDiskSpaceError(EventArgs e)
		{
			this.RaiseEvent(this.OutOfDiskSpaceError, e);
		}

		private static void TryDeleteOldFiles(IEnumerable<string> filePaths, DateTime dateLimit)
		{
			foreach (var filePath in filePaths)
			{
				DateTime lastModifiedTime;
				try
				{
					// The last access time decides age, not the last write time the variable name
					// suggests.
					lastModifiedTime = File.GetLastAccessTimeUtc(filePath);
					if (dateLimit > lastModifiedTime)
					{
						FileUtilities.TryDelete(filePath);
					}
				}
				catch (UnauthorizedAccessException e)
				{
					Log.Warn("Error when trying get last access time. {0}", e);
				}
				catch (IOException e)
				{
					Log.Warn("Error when trying get last access time. {0}", e);
				}
				catch (System.Security.SecurityException e)
				{
					Log.Warn("Error when trying get last access time. {0}", e);
				}
			}
		}

		/// <summary>
		/// Returns the total file count for all registered buffers.
		/// </summary>
		private int GetFileCount()
		{
			lock (this.syncRoot)
			{
				return this
					.bufferFileManagers
					.Sum(bfm => bfm.BufferedFileCount);
			}
		}

		/// <summary>
		/// Deletes all empty buffer directories located in the base directory.
		/// <remarks>Should only be called if all BufferFileManagers are disposed</remarks>
		/// </summary>
		private void DeleteEmptySubDirectories()
		{
			string[] directories;
			try
			{
				directories = Directory.GetDirectories(this.baseDirectoryPath);
			}
			catch (UnauthorizedAccessException e)
			{
				Log.Warn("Error when trying list files in directory for temporary files {0}", e);
				return;
			}
			catch (IOException e)
			{
				Log.Warn("Error when trying to access directory for storing temporary files {0}", e);
				return;
			}
			catch (System.Security.SecurityException e)
			{
				Log.Warn("Unauthorized to access directory for storing temporary files {0}", e);
				return;
			}

			foreach (var directory in directories)
			{
				// Only files count, so a directory that holds just subdirectories is still passed
				// for deletion; the false argument is passed as it stands.
				if (!Directory.GetFiles(directory).Any())
				{
					PathUtilities.TryDeleteDirectory(directory, false);
				}
			}
		}

		/// <summary>
		/// Finds and deletes buffer files which are older than the specified date limit.
		/// </summary>
		private void FindAndDeleteOldBufferFiles(DateTime dateLimit)
		{
			try
			{
				// Index files are handled before media files, each found by its format's file name
				// suffix in every subdirectory.
				string[] fileIndexArray = Directory.GetFiles(
					this.baseDirectoryPath, "*" + AcsCore.MediaFileFormat.Index.IndexFileFormatHandler.DefaultFileNameSuffix, SearchOption.AllDirectories);

				TryDeleteOldFiles(fileIndexArray, dateLimit);

				string[] mediaFileArray = Directory.GetFiles(
					this.baseDirectoryPath, "*" + AcsCore.MediaFileFormat.MediaFileFormatHandler.DefaultFileNameSuffix, SearchOption.AllDirectories);

				TryDeleteOldFiles(mediaFileArray, dateLimit);
			}
			catch (UnauthorizedAccessException e)
			{
				Log.Warn("Error when trying list files in directory for temporary files {0}", e);
			}
			catch (IOException e)
			{
				Log.Warn("Error when trying to access directory for storing temporary files {0}", e);
			}
			catch (System.Security.SecurityException e)
			{
				Log.Warn("Unauthorized to access directory for storing temporary files {0}", e);
			}
		}

		private void DisposeManagedResources()
		{
			// Remove registered managers
			lock (this.syncRoot)
			{
				// Managers stay in the list; only the handlers are detached so no more deltas
				// arrive.
				foreach (var bufferManager in this.bufferFileManagers)
				{
					bufferManager.DiskUsageChanged -= this.HandleDiskUsageChanged;
				}
			}

			if (this.isStarted)
			{
				this.Stop();
			}

			// Closing the event makes later Set calls throw ObjectDisposedException, which
			// TriggerDiskLimitCheck catches.
			this.diskSpaceMonitorEvent.Close();
		}

		private void ThrowIfDisposed()
		{
			if (this.isDisposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		#region Private monitor methods

		private void DiskSpaceMonitorThread()
		{
			while (this.isStarted)
			{
				// Check disk space every CheckDiskSpaceInterval, unless the passed event is signaled.
				this.diskSpaceMonitorEvent.WaitOne(CheckDiskSpaceInterval);

				// Spurious wakeups should happen only if service is shutting down,
				// but can occur. If monitor is not started, do nothing and let
				// service exit.
				if (this.isStarted)
				{
					if (!this.IsDiskUsageAndFileCountWithinLimit)
					{
						// Disk usage is too high, clean up buffer
						this.DiskBufferCleanUp();
					}
				}
			}
		}

		/// <summary>
		/// Cleans up disk buffer(s).
		/// </summary>
		private void DiskBufferCleanUp()
		{
			lock (this.syncRoot)
			{
				Log.Info(
					"Starting disk buffer clean up. Disk usage: {0}, Disk limit: {1}, File count: {2}",
					this.totalDiskUsage,
					this.DiskLimit,
					this.GetFileCount());
			}

			bool didAnyBufferRemove;

			// Repeats while some buffer still gives up files and limits are still exceeded; it
			// stops once no buffer removes anything, so it cannot loop forever.
			do
			{
				didAnyBufferRemove = this.DiskBufferCleanUpIteration();
			}
			while (didAnyBufferRemove && !this.IsDiskUsageAndFileCountWithinLimit);

			Log.Info(
				"Ending disk buffer clean up. Disk usage: {0}, Disk limit: {1}, File count: {2}",
				this.totalDiskUsage,
				this.DiskLimit,
				this.GetFileCount());

			// File count and disk usage is still too high, sound an alarm
			if (!didAnyBufferRemove && !this.IsDiskUsageAndFileCountWithinLimit)
			{
				lock (this.syncRoot)
				{
					Log.Error(
						"Could not get disk usage within limit. Disk usage: {0}, File count: {1}",
						this.totalDiskUsage,
						this.GetFileCount());
				}

				// Raised outside the lock so handlers cannot block Register or the disk usage
				// updates.
				this.OnOutOfDiskSpaceError(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Removes the least critical files from all registered buffers.
		/// </summary>
		private bool DiskBufferCleanUpIteration()
		{
			// Remove the least critical files from all registered BufferFileManagers in this iteration.
			bool didAnyBufferRemove = false;

			// Make a copy of the buffer file managers list so that we can unlock before heavy disk operations.
			List<IBufferFileManager> bufferFileManagers;
			lock (this.syncRoot)
			{
				// Managers registered or unregistered during the iteration are not seen until the
				// next one.
				bufferFileManagers = this.bufferFileManagers.ToList();
			}

			// The cast in the foreach throws InvalidCastException for any registered
			// IBufferFileManager that is not a BufferFileManager.
			foreach (BufferFileManager bufferFileManager in bufferFileManagers)
			{
				// Stop buffering if the oldest files are about to be deleted
				if (bufferFileManager.BufferLevel != BufferLevel.Critical)
				{
					bufferFileManager.StopBuffering();
				}

				// Attempt to reduce the disk usage by deleting the least 
				// critical buffer file in every buffer.
				if (bufferFileManager.RemoveLeastCriticalBufferFiles())
				{
					didAnyBufferRemove = true;
				}
			}

			return didAnyBufferRemove;
		}

		// Adapt disk usage and trigger if needed
		private void HandleDiskUsageChanged(object sender, DiskUsageChangedEventArgs e)
		{
			lock (this.syncRoot)
			{
				this.totalDiskUsage += e.DiskUsageChange;
				// Every size change wakes the monitor, so limits are checked right away and not
				// only every 15 minutes.
				this.diskSpaceMonitorEvent.Set();
			}
		}

		#endregion

		/// <summary>
		/// The handler is passed in as a local copy, so a subscriber leaving after the null check
		/// cannot leave a null to invoke.
		/// </summary>
		private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
		{
			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion
	}
}
