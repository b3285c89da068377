/*
 * Streams a recording from a stream buffer to one network client, using two background threads
 * that Start creates. The writer thread sends an HTTP/1.0 success header, then header frames and
 * successive frame batches from a buffer position at the requested start time. It raises
 * PositionUpdate about every two seconds and once at the end, then sends an end-of-stream frame.
 * The reader thread only logs incoming lines. When the client closes or the stream fails, the
 * reader calls Stop, which raises SessionEnded and disposes the reader, stream and socket, so the
 * writer's later use of the stream fails and is caught.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace Client.Recording.StreamBuffer.Private
{
	internal class ClientConnection : IDisposable
	{
		/// <summary>
		/// Minimum gap between PositionUpdate events in the frame loop. For example, with the last
		/// update at 10:00:00.0, a batch written at 10:00:01.9 raises nothing, while one at
		/// 10:00:02.1 raises an event and restarts the timer.
		/// </summary>
		private static readonly TimeSpan UpdateFrequency = TimeSpan.FromSeconds(2.0);

		private readonly IStreamBuffer streamBuffer;

		private readonly Socket clientSocket;

		private readonly NetworkStream networkStream;

		private readonly StreamReader streamReader;

		private readonly TimeSpan startPosition;

		/// <summary>
		/// Shared by all connections and incremented with Interlocked in Start, so starts that
		/// happen at the same time still get distinct numbers; it is used only in thread names.
		/// </summary>
		private static int connectCounter;

		private Thread readerThread;

		private Thread writerThread;

		private bool isDisposed;

		/// <summary>
		/// Starts as an empty delegate so Stop can invoke it without a null check. Outside code has
		/// no reference to that delegate, so removing handlers cannot leave the field null.
		/// </summary>
		private EventHandler<EventArgs> sessionEnded = delegate
		{
		};

		private EventHandler<PositionUpdateEventArgs> positionUpdate = delegate
		{
		};

		public event EventHandler<EventArgs> SessionEnded
		{
			// Lock-free subscribe: combine against a snapshot and store the result only if the
			// field still holds that snapshot, otherwise retry with the value another thread
			// stored.
			add
			{
				EventHandler<EventArgs> current = this.sessionEnded;
				EventHandler<EventArgs> previous;
				do
				{
					previous = current;
					EventHandler<EventArgs> newValue = (EventHandler<EventArgs>)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref sessionEnded, newValue, previous);
				}
				while (current != previous);
			}
			remove
			{
				EventHandler<EventArgs> current = this.sessionEnded;
				EventHandler<EventArgs> previous;
				do
				{
					previous = current;
					EventHandler<EventArgs> newValue = (EventHandler<EventArgs>)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref sessionEnded, newValue, previous);
				}
				while (current != previous);
			}
		}

		public event EventHandler<PositionUpdateEventArgs> PositionUpdate
		{
			add
			{
				EventHandler<PositionUpdateEventArgs> current = this.positionUpdate;
				EventHandler<PositionUpdateEventArgs> previous;
				do
				{
					previous = current;
					EventHandler<PositionUpdateEventArgs> newValue = (EventHandler<PositionUpdateEventArgs>)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref positionUpdate, newValue, previous);
				}
				while (current != previous);
			}
			remove
			{
				EventHandler<PositionUpdateEventArgs> current = this.positionUpdate;
				EventHandler<PositionUpdateEventArgs> previous;
				do
				{
					previous = current;
					EventHandler<PositionUpdateEventArgs> newValue = (EventHandler<PositionUpdateEventArgs>)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref positionUpdate, newValue, previous);
				}
				while (current != previous);
			}
		}

		internal IStreamBuffer StreamBuffer => streamBuffer;

		/// <summary>
		/// Takes an already connected socket with its stream and reader, and owns them from here,
		/// since Dispose closes all three.
		/// </summary>
		public ClientConnection(IStreamBuffer streamBuffer, Socket clientSocket, NetworkStream networkStream, StreamReader streamReader, TimeSpan startPosition)
		{
			this.streamBuffer = streamBuffer;
			this.clientSocket = clientSocket;
			this.networkStream = networkStream;
			this.streamReader = streamReader;
			this.startPosition = startPosition;
		}

		public void Dispose()
		{
			Log.Debug("Disposing");
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		public void Start()
		{
			int connectionNumber = Interlocked.Add(ref connectCounter, 1);
			readerThread = new Thread(ReaderThreadWorker);
			readerThread.IsBackground = true;
			readerThread.Name = string.Format(CultureInfo.InvariantCulture, "{0} Reader", connectionNumber);
			writerThread = new Thread(WriterThreadWorker);
			writerThread.IsBackground = true;
			writerThread.Name = string.Format(CultureInfo.InvariantCulture, "{0} Writer", connectionNumber);
			Log.Debug("Start - Reader thread is {0}, Writer thread is {1}.", readerThread.Name, writerThread.Name);
			readerThread.Start();
			writerThread.Start();
		}

		/// <summary>
		/// The isDisposed flag makes repeated calls do nothing, which matters because Stop disposes
		/// and the owner may dispose as well.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					streamReader.Dispose();
					networkStream.Dispose();
					clientSocket.Close();
				}
				isDisposed = true;
			}
		}

		/// <summary>
		/// SessionEnded is raised before disposing, so handlers run while the socket is still open.
		/// </summary>
		private void Stop()
		{
			sessionEnded(this, EventArgs.Empty);
			Dispose();
		}

		private void ReaderThreadWorker()
		{
			try
			{
				string value;
				// Ends when the socket reports disconnected or ReadLine returns null at end of
				// stream; the lines themselves are only logged.
				while (clientSocket.Connected && (value = streamReader.ReadLine()) != null)
				{
					Log.Debug("Reader thread got command, {0}.", value);
				}
			}
			catch (IOException ex)
			{
				Log.Debug("Reader thread got IOException, {0}", ex.Message);
			}
			catch (MediaException ex)
			{
				Log.Debug("Stream disposed by writer/manager. ({0})", ex.Message);
			}
			catch (ObjectDisposedException ex)
			{
				Log.Debug("Stream disposed by writer/manager. ({0})", ex.Message);
			}
			Log.Debug("Reader thread done.");
			Stop();
		}

		private void WriterThreadWorker()
		{
			BinaryWriter writer;
			IPosition streamPosition = null;
			try
			{
				// BinaryWriter rejects a stream that cannot be written, as when the reader has
				// already disposed it; the thread then exits without requesting a buffer position.
				writer = new BinaryWriter(networkStream);
			}
			catch (ArgumentException ex)
			{
				Log.Debug("Argument exception, stream probably closed. {0}", ex);
				return;
			}
			try
			{
				MediaFrameNetworkWriter mediaFrameNetworkWriter = new MediaFrameNetworkWriter(writer, ServiceLocator.Get<IMediaFrameByteFormat>(), true);
				// Written as a char array so BinaryWriter emits the raw characters without the
				// length prefix it adds when writing a string.
				writer.Write("HTTP/1.0 200 OK\r\n\r\n".ToCharArray());
				writer.Flush();
				// Released by FinishedReading in the finally block below.
				streamPosition = streamBuffer.RequestTimePosition(startPosition, true);
				IList<MediaFrame> headerFrames = streamBuffer.GetHeaderFrames(streamPosition);
				// A null result means the buffer has no headers for this position, and the client
				// then receives only the end-of-stream frame.
				if (headerFrames != null)
				{
					foreach (MediaFrame headerFrame in headerFrames)
					{
						mediaFrameNetworkWriter.Write(headerFrame);
					}
					networkStream.Flush();
					DateTime lastPositionUpdate = DateTime.Now;
					// The loop condition overwrites this before first use. After the loop it is
					// null only if the buffer ran out of frames, not if the socket disconnected.
					IList<MediaFrame> frames = headerFrames;
					while (clientSocket.Connected && (frames = streamBuffer.GetNextFrame(streamPosition)) != null)
					{
						foreach (MediaFrame frame in frames)
						{
							mediaFrameNetworkWriter.Write(frame);
						}
						if (DateTime.Now - lastPositionUpdate > UpdateFrequency)
						{
							Log.Debug("Updating position, {0:yyyy-MM-dd HH:mm:ss.fffffff}.", streamPosition.Position);
							positionUpdate(this, new PositionUpdateEventArgs(streamPosition.Position));
							lastPositionUpdate = DateTime.Now;
						}
					}
					Log.Debug("Frame loop done, frames is null {0}, connected is {1}", frames == null, clientSocket.Connected);
					// Sent whether the loop ended normally or on disconnect, and followed by a
					// final position update regardless of the two-second interval.
					mediaFrameNetworkWriter.Write(MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.Success));
					Log.Debug("Last position update for this connection, {0:yyyy-MM-dd HH:mm:ss.fffffff}.", streamPosition.Position);
					positionUpdate(this, new PositionUpdateEventArgs(streamPosition.Position));
				}
				else
				{
					Log.Warn("No header frames for recording with start time {0:yyyy-MM-dd HH:mm:ss.fffffff}, sending end of stream.", streamPosition.Position);
					mediaFrameNetworkWriter.Write(MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.Success));
				}
				networkStream.Flush();
			}
			catch (ArgumentOutOfRangeException ex)
			{
				Log.Warn("Possibly invalid recording offset requested. {0}", ex);
			}
			catch (IOException ex)
			{
				Log.Debug("Reader thread got IOException. {0}", ex);
			}
			catch (MediaException ex)
			{
				Log.Debug("Stream disposed by reader/manager. {0}", ex);
			}
			catch (ObjectDisposedException ex)
			{
				Log.Debug("Stream disposed by reader/manager. {0}", ex);
			}
			finally
			{
				if (streamPosition != null)
				{
					streamBuffer.FinishedReading(streamPosition);
				}
			}
			Log.Debug("Writer thread done.");
		}
	}
}
