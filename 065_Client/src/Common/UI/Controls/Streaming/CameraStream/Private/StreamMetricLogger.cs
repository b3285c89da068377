/*
 * Records live stream metrics to a CSV file while the rendering information overlay is visible. A
 * thread-pool timer polls the controller every 50 ms once its graph is running. The first
 * qualifying sample creates the file in the client logs folder and writes the header, and each
 * sample then adds one row. lockObject keeps file creation, writes and Dispose from overlapping.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using CA.Core.ApplicationSettings;
using CA.Core.FileSystem;
using JetBrains.Annotations;

using Client.Views.Settings;
using CPath = CA.Core.IO.PathUtilities;

namespace Client.Common.UI.Controls.Streaming.CameraStream.Private
{
    internal class StreamMetricLogger : IDisposable
    {
        private static readonly string[] CsvHeader = { "time", "render-fps", "received-fps", "dropped-frames", "missing-frames", "jitter-buffer-ms", "bitrate-kbps" };
        /// <summary>
        /// Both the separator and the number formats follow the current culture, so rows match the
        /// header's separator.
        /// </summary>
        private static readonly string ListSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        private readonly IStreamController streamController;
        private readonly IRenderingClientSettings renderingClientSettings;
        private readonly ILocations locations;
        private readonly object lockObject = new object();
        private StreamWriter? streamWriter;
        private FileStream? fileStream;
        private Timer? timer;
        private bool isRunning;
        private DateTime startTime;

        public StreamMetricLogger(IStreamController streamController, IRenderingClientSettings renderingClientSettings, ILocations locations)
        {
            this.streamController = streamController;
            this.renderingClientSettings = renderingClientSettings;
            this.locations = locations;
            // Set here, by the event, or by the timer poll. It never returns to false.
            isRunning = streamController.GraphState == FilterGraphState.Running;
            streamController.StateChanged += StreamControllerOnStateChanged;

            CreateTimer();
        }

        public void Dispose()
        {
            // The timer is stopped first. Any callback already running then finds a null writer
            // and writes nothing.
            timer?.Dispose();

            lock (lockObject)
            {
                streamWriter?.Flush();
                streamWriter?.Dispose();
                streamWriter = null;

                fileStream?.Dispose();
                fileStream = null;
            }
        }

        private void StreamControllerOnStateChanged(object? sender, GraphStateChangedEventArgs e)
        {
            if (e.State == FilterGraphState.Running && !isRunning)
            {
                isRunning = true;
            }
        }

        private void CreateTimer()
        {
            // The first tick is immediate, then one every 50 ms, which is about 20 rows a second.
            timer = new Timer(TimerCallback, null, TimeSpan.Zero, TimeSpan.FromMilliseconds(50));
        }

        private void TimerCallback(object? state)
        {
            if (isRunning)
            {
                OnMetrics(streamController.Metrics);
            }
            else
            {
                // Polling catches a running graph even when no state event has set isRunning.
                if (streamController.GraphState == FilterGraphState.Running)
                {
                    isRunning = true;
                    OnMetrics(streamController.Metrics);
                }
            }
        }

        private void OnMetrics(StreamMetrics metrics)
        {
            // Settings are read on each tick, so hiding the overlay pauses rows and showing it
            // again appends to the same file.
            if (!isRunning || renderingClientSettings.RenderInformationOverlayVisibility != RenderInformationOverlayVisibility.Visible)
            {
                return;
            }

            // The writer is also null after a failed creation, so creation is attempted again on
            // the next tick.
            if (streamWriter == null)
            {
                OnFirstMetrics(metrics);
            }

            WriteMetrics(metrics);
        }

        private void OnFirstMetrics(StreamMetrics metrics)
        {
            int tries;

            lock (lockObject)
            {
                tries = 0;

                try
                {
                    // Each retry increments tries, which GetFileName appends, so a clashing name
                    // gets a suffix such as "_1".
                    ActionRepeater.RetryOnException(5,
                        () => { fileStream = File.Create(locations.ClientLogsFolderPathCurrentVersion + '/' + GetFileName(streamController, metrics, tries)); },
                        () => { tries++; });
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to create file for stream statistics: {e}");
                    return;
                }

                // Only created once the file exists, so a failed attempt leaves streamWriter null.
                streamWriter = new StreamWriter(fileStream, Encoding.UTF8);
                streamWriter.WriteLine(GetCsvHeader());
            }

            // Set once the header is written, so the first row's time is close to zero.
            startTime = DateTime.UtcNow;
        }

        private void WriteMetrics(StreamMetrics metrics)
        {
            var time = DateTime.UtcNow - startTime;

            lock (lockObject)
            {
                streamWriter?.WriteLine(GetCsvRow(time, metrics));
            }
        }

        private static string GetCsvRow(TimeSpan time, StreamMetrics metrics)
        {
            return string.Join(ListSeparator,
                               time.TotalSeconds.ToString("0.0000", CultureInfo.CurrentCulture),
                               metrics.RenderFrameRate.ToString("0.00", CultureInfo.CurrentCulture),
                               metrics.ReceivedFrameRate.ToString("0.00", CultureInfo.CurrentCulture),
                               metrics.NumberOfDroppedFrames.ToString(CultureInfo.CurrentCulture),
                               metrics.NumberOfMissingFrames.ToString(CultureInfo.CurrentCulture),
                               metrics.JitterBufferDuration.ToString(CultureInfo.CurrentCulture),
                               ((int)(metrics.VideoBitrate / 1024d)).ToString(CultureInfo.CurrentCulture));
        }

        private static string GetCsvHeader()
        {
            return string.Join(ListSeparator, CsvHeader);
        }

        /// <summary>
        /// The name joins camera, local round-trip time stamp, culture, encodings, decoded size and
        /// target frame rate, plus optional hardware and retry suffixes. The "O" stamp contains
        /// colons, so the whole name goes through GetSafeFileName.
        /// </summary>
        private static string GetFileName(IStreamController streamController, StreamMetrics metrics, int tries)
        {
            string cameraName = streamController.Configuration.CameraName;
            string cultureName = CultureInfo.CurrentCulture.Name;
            string videoEncoding = metrics.VideoEncoding;
            string audioEncoding = string.IsNullOrEmpty(metrics.AudioEncoding) ? "" : "_" + metrics.AudioEncoding;
            string hardwareDecoding = metrics.IsHardwareDecodingActive ? "_" + metrics.DecodingDeviceDescription : "";
            string triesString = tries > 0 ? $"_{tries}" : "";

            var dateTime = DateTime.Now;
            var decodedVideoSize = streamController.DecodedVideoSize;
            int frameRate = (int)metrics.TargetFrameRate;

            return CPath.GetSafeFileName($"{cameraName}_{dateTime:O}_{cultureName}_{videoEncoding}{audioEncoding}_{decodedVideoSize.Width}x{decodedVideoSize.Height}@{frameRate}fps{hardwareDecoding}{triesString}.csv");
        }
    }
}
