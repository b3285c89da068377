/*
 * Describes one disk buffer file pair, a media file and an index file, with its time range, size,
 * optional data rate limit and empty flag. Only IsCompleted has behaviour: changing it raises
 * IsCompletedChanged. The other properties are plain values that callers set.
 */
using System;
using System.Threading;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
	public class BufferFile
	{
		private bool isCompleted;

		private EventHandler<EventArgs> isCompletedChanged;

		public string MediaFilePath
		{
			get;
			set;
		}

		public string IndexFilePath
		{
			get;
			set;
		}

		public DateTime? StartTime
		{
			get;
			set;
		}

		public DateTime? StopTime
		{
			get;
			set;
		}

		public long Size
		{
			get;
			set;
		}

		public uint? DataRateLimit
		{
			get;
			set;
		}

		/// <summary>
		/// The event fires only on a real change, so setting true twice raises it once, and its
		/// handlers run synchronously inside the setter.
		/// </summary>
		public bool IsCompleted
		{
			get
			{
				return isCompleted;
			}
			set
			{
				if (isCompleted != value)
				{
					isCompleted = value;
					OnIsCompletedChanged(EventArgs.Empty);
				}
			}
		}

		public bool IsEmpty
		{
			get;
			set;
		}

		public event EventHandler<EventArgs> IsCompletedChanged
		{
			add
			{
				EventHandler<EventArgs> current = isCompletedChanged;
				EventHandler<EventArgs> previous;
				do
				{
					previous = current;
					EventHandler<EventArgs> newValue = (EventHandler<EventArgs>)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref isCompletedChanged, newValue, previous);
				}
				while (current != previous);
			}
			remove
			{
				EventHandler<EventArgs> current = isCompletedChanged;
				EventHandler<EventArgs> previous;
				do
				{
					previous = current;
					EventHandler<EventArgs> newValue = (EventHandler<EventArgs>)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref isCompletedChanged, newValue, previous);
				}
				while (current != previous);
			}
		}

		protected virtual void OnIsCompletedChanged(EventArgs e)
		{
			RaiseEvent(isCompletedChanged, e);
		}

		/// <summary>
		/// The null check covers the case of no subscribers, since the event field starts null.
		/// </summary>
		private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
		{
			if (handler != null)
			{
				handler(this, e);
			}
		}
	}
}
