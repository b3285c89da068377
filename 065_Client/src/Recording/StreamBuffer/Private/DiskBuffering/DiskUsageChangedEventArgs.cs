using System;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
	/// <summary>
	/// Holds information about Disk usage change.
	/// </summary>
	public class DiskUsageChangedEventArgs : EventArgs
	{
		#region Constructor

		/// <summary>
		/// Creates a new instance of <see cref="DiskUsageChangedEventArgs"/>.
		/// </summary>
		/// <param name="diskUsageChange"> The disk usage change.</param>
		public DiskUsageChangedEventArgs(long diskUsageChange)
		{
			// Positive values mean growth and negative values mean freed space; the monitor adds
			// the value to its running total.
			this.DiskUsageChange = diskUsageChange;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the disk usage change.
		/// </summary>
		/// <value> The disk usage change. </value>
		public long DiskUsageChange { get; private set; }
		#endregion
	}
}
