/*
 * Scans a set of recordings for motion by sampling a snapshot at each one-second step and
 * comparing it with the previous sample through a pluggable motion detector. Callers add
 * recordings and then start SearchAsync from a position. The recordings are sorted by start time,
 * and a loop walks forward through them, raising MotionSearchEvent on each detection and once more
 * at the end. It raises MotionSearchProgressEvent in steps of ten percent or more. A small state
 * machine guarded by syncRoot refuses overlapping starts and lets Stop end the loop at its next
 * pass. A manual reset event lets another thread wait until the loop is idle again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Snapshots;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Telvonex.ClientCommunication.Servers;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
	public class RecordingMotionSearcher : IRecordingMotionSearcher, IDisposable
	{
		#region Fields
		/// <summary>
		/// Idle until SearchAsync claims Starting, Searching inside the loop, and Stopping after
		/// Stop until the loop sees it and goes back to Idle.
		/// </summary>
		private enum MotionSearchState
		{
			Idle,
			Starting,
			Searching,
			Stopping
		}

		private readonly object syncRoot = new object();
		/// <summary>
		/// Signalled while no search loop runs; it starts signalled so WaitForStopped returns at
		/// once before any search.
		/// </summary>
		private readonly ManualResetEvent stopped = new ManualResetEvent(true);
		private readonly IList<RecordingViewModel> recordingViewModels;
		private readonly IList<RecordingViewModel> preparedRecordings = new List<RecordingViewModel>();
		private readonly IRecordingSnapshotService recordingSnapshotService;

		private bool isDisposed;
		private TimeSpan sampleInterval;

		/// <summary>
		/// These two bounds span every added recording. They start at opposite extremes so the
		/// first AddRecording replaces both.
		/// </summary>
		private DateTime recordingStartTime = DateTime.MaxValue;
		private DateTime recordingsEndTime = DateTime.MinValue;
		private MotionSearchState state;
		private int lastProgressSent;
		/// <summary>
		/// The sample time the loop has reached, also compared with the next start position to
		/// decide whether the held frames still apply.
		/// </summary>
		private DateTime currentTime;

		/// <summary>
		/// videoFrame1 is the reference (previous sample); videoFrame2 is only set between fetching
		/// the current sample and handing it over.
		/// </summary>
		private Bitmap videoFrame1;
		private Bitmap videoFrame2;
		#endregion

		#region Constructors

		public RecordingMotionSearcher(IRecordingSnapshotService recordingSnapshotService)
		{
			this.recordingSnapshotService = recordingSnapshotService;
			this.sampleInterval = TimeSpan.FromSeconds(1);
			this.recordingViewModels = new List<RecordingViewModel>();

			// Empty handlers keep both events non-null, which the RequiresNotNull checks and the
			// direct invocations below rely on.
			MotionSearchEvent += (sender, e) => { };
			MotionSearchProgressEvent += (sender, e) => { };
		}
		#endregion

		#region Events

		/// <summary>
		/// Callback when motion has been detected or end-of-recording happened.
		/// 
		/// Event will always occur on main thread.
		/// </summary>
		public event EventHandler<MotionSearchResultEventArgs> MotionSearchEvent;

		/// <summary>
		/// Callback when search progress has been made.
		/// 
		/// Event will always occur on main thread.
		/// </summary>
		public event EventHandler<MotionSearchProgressEventArgs> MotionSearchProgressEvent;
		#endregion

		#region Properties

		public IMotionDetector MotionDetector { get; set; }
		#endregion

		#region Methods

		/// <summary>
		/// Add a recording to the searcher.
		/// Search will be performed on the added recordings.
		/// </summary>
		/// <param name="recording"></param>
		public void AddRecording(RecordingViewModel recording)
		{
			// Widens the overall span: adding 10:00–10:30 and then 09:50–10:10 gives 09:50–10:30.
			if (recordingStartTime > recording.StartTime)
			{
				recordingStartTime = recording.StartTime;
			}

			if (recordingsEndTime < recording.EndTime)
			{
				recordingsEndTime = recording.EndTime;
			}

			recordingViewModels.Add(recording);
		}

		public async Task SearchAsync(DateTime startPosition, CancellationToken ct)
		{
			if (MotionDetector == null)
			{
				throw new InvalidOperationException("It is not possible to search without a motion detector");
			}

			// The state check and the claim of Starting share one lock, so two concurrent calls
			// cannot both pass.
			lock (syncRoot)
			{
				if (state == MotionSearchState.Searching)
				{
					throw new InvalidOperationException("Not allowed to start new motion search if already searching");
				}
				if (state == MotionSearchState.Stopping)
				{
					throw new InvalidOperationException("Not allowed to start new motion search if stopping");
				}
				if (state == MotionSearchState.Starting)
				{
					// Searching are already about to start, no need to start new search
					return;
				}

				state = MotionSearchState.Starting;
			}

			// Frames taken at another position are not valid references, so a fresh reference
			// frame is fetched.
			if (startPosition != currentTime)
			{
				videoFrame1 = videoFrame2 = null;
			}

			currentTime = startPosition;
			lastProgressSent = 0;

			// Sorting is redone on every search, so recordings added since the last search are
			// included.
			PrepareSearch();

			await this.SearchForMotionAsync(ct);
		}

		/// <summary>
		/// Share of the overall span already passed: for a span of 09:00–10:00 with current time
		/// 09:15, this gives 100 * 15 / 60 = 25.
		/// </summary>
		private int CalculatePercentageDone()
		{
			TimeSpan totalSearchInterval = this.recordingsEndTime - this.recordingStartTime;
			TimeSpan searchedInterval = this.currentTime - this.recordingStartTime;
			return (int)(100 * searchedInterval.Ticks / totalSearchInterval.Ticks);
		}

		public void Clear()
		{
			recordingViewModels.Clear();
			recordingStartTime = DateTime.MaxValue;
			recordingsEndTime = DateTime.MinValue;
			videoFrame1 = null;
			videoFrame2 = null;
		}

		/// <summary>
		/// Only requests a stop. The loop sees Stopping at its next pass, finishes, and then sets
		/// the stopped event that WaitForStopped waits on.
		/// </summary>
		public void Stop()
		{
			lock (syncRoot)
			{
				if (!(state == MotionSearchState.Stopping) && !(state == MotionSearchState.Idle))
				{
					state = MotionSearchState.Stopping;
				}
			}
		}

		public bool WaitForStopped(int millisecondsTimeout)
		{
			return stopped.WaitOne(millisecondsTimeout, false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// isDisposed is set under the lock, so the loop's finish or catch path skips setting the
		/// closed event afterwards.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				lock (syncRoot)
				{
					if (isDisposed)
					{
						return;
					}

					isDisposed = true;
				}

				stopped.Close();
			}
		}

		private static void SafeDispose(IDisposable disposable)
		{
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		/// <summary>
		/// Rounds down to the sample grid and adds one step: with a 1 s interval, 10:00:00.400
		/// gives 10:00:01.000, and 10:00:01.000 gives 10:00:02.000.
		/// </summary>
		private DateTime GetNextSampleTime(DateTime time)
		{
			return (time + sampleInterval) - TimeSpan.FromTicks(time.Ticks % sampleInterval.Ticks);
		}

		#region SmartSearch
		/// <summary>
		/// Insertion sort by start time. Equal start times keep their adding order, because only a
		/// strictly later start causes an insert in front.
		/// </summary>
		private void PrepareSearch()
		{
			preparedRecordings.Clear();
			foreach (RecordingViewModel recording in recordingViewModels)
			{
				bool inserted = false;
				for (int i = 0; i < preparedRecordings.Count; ++i)
				{
					if (preparedRecordings[i].StartTime > recording.StartTime)
					{
						preparedRecordings.Insert(i, recording);
						inserted = true;
						break;
					}
				}
				if (!inserted)
				{
					preparedRecordings.Add(recording);
				}
			}
		}

		/// <summary>
		/// Returns the first recording in start order that ends after the position; it may start
		/// later, and the loop then jumps forward to its start.
		/// </summary>
		private RecordingViewModel GetRecording(DateTime position)
		{
			return preparedRecordings.FirstOrDefault(recording => recording.EndTime > position);
		}

		/// <summary>
		/// Each pass either picks a recording, moves on past one, or fetches one snapshot and
		/// compares it with the last. It then updates progress and advances one sample step.
		/// </summary>
		private async Task SearchForMotionAsync(CancellationToken ct)
		{
			Parameter.RequiresNotNull(this.MotionSearchEvent);

			lock (syncRoot)
			{
				state = MotionSearchState.Searching;
				stopped.Reset();
			}

			DateTime frame1Timestamp = DateTime.MinValue;
			RecordingViewModel currentRecording = null;
			bool motionDetected = false;
			bool endOfRecording = false;
			int cameraId = 0;
			DateTime resultTime;

			try
			{
			while (true)
			{
				// Check if searcher should exit
				if (state != MotionSearchState.Searching || ct.IsCancellationRequested)
				{
					// A stopped or cancelled search reports the overall start time as its result.
					resultTime = this.recordingStartTime;
					break;
				}

				// Check if we still have recording to work with
				if (currentRecording == null)
				{
					// When no recording ends after currentTime, every recording has been scanned
					// and the end of recordings is reported.
					currentRecording = GetRecording(currentTime);
					if (currentRecording == null)
					{
						endOfRecording = true;
						resultTime = this.recordingsEndTime;
						break;
					}
					// Skips the gap between recordings.
					if (currentTime < currentRecording.StartTime)
					{
						currentTime = currentRecording.StartTime;
					}
					cameraId = currentRecording.Camera.Id.Value;
				}
				// Go to next recording
				else if (currentRecording.EndTime < currentTime)
				{
					// Frames from different recordings must not be compared, so both are released
					// before the next recording is picked.
					currentRecording = null;

					SafeDispose(videoFrame1);
					SafeDispose(videoFrame2);
					videoFrame1 = null;
					videoFrame2 = null;

					continue;
				}

				// No reference frame, get reference frame from reference time
				if (videoFrame1 == null)
				{
					// A missing snapshot leaves videoFrame1 null, so the next pass fetches a new
					// reference at the next sample time.
					SnapshotBitmap snapshot = await this.recordingSnapshotService.GetSnapshotObsoleteAsync(currentRecording.ServerId, currentRecording.Camera.Id.Value, currentRecording.SequenceId, currentTime, true, null);
					videoFrame1 = GetBitmap(snapshot?.Bitmap);
					frame1Timestamp = currentTime;
				}
				else
				{
					SnapshotBitmap snapshot = await this.recordingSnapshotService.GetSnapshotObsoleteAsync(currentRecording.ServerId, currentRecording.Camera.Id.Value, currentRecording.SequenceId, currentTime, true, null);
					videoFrame2 = GetBitmap(snapshot?.Bitmap);

					DateTime frame2Timestamp = currentTime;

					motionDetected = this.IsMotionDetected(frame1Timestamp, frame2Timestamp);

					// Move video frame2 to videoFrame1 for next iteration
					videoFrame1.Dispose();
					videoFrame1 = videoFrame2;
					frame1Timestamp = frame2Timestamp;

					videoFrame2 = null;

					if (motionDetected)
					{
						Log.Debug("Motion at {0}", frame1Timestamp);

						// Report progress
						resultTime = frame1Timestamp;
						// Each detection is reported at once while the loop goes on, so one search
						// can raise several motion events before the final one.
						this.MotionSearchEvent(this, new MotionSearchResultEventArgs(cameraId, resultTime, motionDetected, endOfRecording));
					}
				}

				UpdateProgress(cameraId, currentRecording.ServerId);

				currentTime = GetNextSampleTime(currentTime);
			}
			}
			catch
			{
				lock (syncRoot)
				{
					if (!isDisposed)
					{
						state = MotionSearchState.Idle;
						stopped.Set();
					}
				}
				throw;
			}

			// Reached only when the loop exits normally; the catch path resets the state on its
			// own and rethrows.
			this.FinishMotionSearch(cameraId, resultTime, motionDetected, endOfRecording);
		}

		/// <summary>
		/// Compares only when a current frame was obtained and the two samples differ in time;
		/// otherwise no motion is reported.
		/// </summary>
		private bool IsMotionDetected(DateTime frame1Timestamp, DateTime frame2Timestamp)
		{
			if (this.videoFrame2 != null && frame1Timestamp != frame2Timestamp)
			{
				Log.Debug("Check for motion frames {0} and {1}", frame1Timestamp, frame2Timestamp);
				return this.MotionDetector.CheckMotion(this.videoFrame1, this.videoFrame2);
			}
			return false;
		}

		/// <summary>
		/// Releases the frames and returns to Idle, then raises the final MotionSearchEvent
		/// carrying the end-of-recording flag. Nothing is raised once disposed.
		/// </summary>
		private void FinishMotionSearch(int cameraId, DateTime resultTime, bool motionDetected, bool endOfRecording)
		{
			Parameter.RequiresNotNull(this.MotionSearchEvent);

			SafeDispose(videoFrame1);
			SafeDispose(videoFrame2);
			videoFrame1 = null;
			videoFrame2 = null;

			lock (syncRoot)
			{
				if (isDisposed)
				{
					return;
				}

				state = MotionSearchState.Idle;
				stopped.Set();
			}

			MotionSearchEvent(this, new MotionSearchResultEventArgs(cameraId, resultTime, motionDetected, endOfRecording));
		}

		private void UpdateProgress(int cameraId, ServerId serverId)
		{
			Parameter.RequiresNotNull(this.MotionSearchProgressEvent);
			int progress = CalculatePercentageDone();
			// Reports progress only after a gain of ten points or more, or at 100. With
			// lastProgressSent at 20, a value of 29 is held back and 30 is sent.
			if ((progress - this.lastProgressSent) >= 10 || progress >= 100)
			{
				this.MotionSearchProgressEvent(this, new MotionSearchProgressEventArgs(cameraId, serverId, progress));
				lastProgressSent = progress;
			}
		}
		#endregion

		#region Private
		/// <summary>
		/// Copies a WPF bitmap source into a new GDI+ bitmap in premultiplied 32-bit ARGB.
		/// Int32Rect.Empty copies the whole source into a buffer of height times stride bytes.
		/// </summary>
		private static Bitmap GetBitmap(System.Windows.Media.Imaging.BitmapSource bitmapSource)
		{
			if (bitmapSource == null)
			{
				return null;
			}
			Bitmap bitmap = new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, PixelFormat.Format32bppPArgb);
			BitmapData bitmapdata = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);

			if (bitmapdata == null)
			{
				return null;
			}

			bitmapSource.CopyPixels(System.Windows.Int32Rect.Empty, bitmapdata.Scan0, bitmapdata.Height * bitmapdata.Stride, bitmapdata.Stride);
			bitmap.UnlockBits(bitmapdata);

			return bitmap;
		}
		#endregion
		#endregion
	}
}
