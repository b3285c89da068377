/*
 * Records one network media stream into a storage directory. The constructor fills report
 * properties and, when the storage has a directory, builds a Recorder, a PreBuffer and a
 * MediaParser and subscribes to the parser's data and error events; otherwise it stores
 * StorageUnavailable and stays uninitialized. StartAsync opens the recorder and then the parser on
 * a background task; the parser's buffers feed the receive-rate samples, and non-metadata buffers
 * are pre-buffered and written. Every failure path keeps only the first error and closes the
 * parser, then the recorder.
 */
using Telvonex.Brividor.RecordingEngineAmp.Recording;
using Telvonex.Brividor.RecordingEngineAmp.Reports;
using Telvonex.Brividor.RecordingEngineAmp.Storage;
using Telvonex.Brividor.RecordingEngineAmp.Streaming;
using Telvonex.Brividor.RecordingEngineAmp.Util;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Mime;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Telvonex.Brividor.RecordingEngineAmp
{
    internal class StreamRecorder : IMonitor, IDisposable
    {
        /// <summary>
        /// Created with the object; every receive-rate sample takes its time from this clock.
        /// </summary>
        PreciseClock preciseClock = new PreciseClock();

        MediaParser mediaParser = null;
        Recorder recorder = null;
        PreBuffer preBuffer = null;
        Uri url = null;
        bool isReceiving = false;
        /// <summary>
        /// Created in StartAsync, so OnMediaData and Measurables need StartAsync to have run first.
        /// </summary>
        SampleItems frameSizeKiloBitSamples;
        Dictionary<string, string> properties;
        bool isDisposed = false;

        public StreamRecorder(string id, Uri url, string userName, string password, RecordingStorage recordingStorage, int preBufferDuration)
        {
            this.Id = id;
            this.url = url;
            this.properties = new Dictionary<string, string>();
            this.properties.Add("url", url.ToString());
            if (!string.IsNullOrEmpty(userName))
            {
                this.properties.Add("user", userName);
            }
            // "N/A" marks a streamer whose target storage was not found.
            this.properties.Add("storage_id", (recordingStorage != null) ? recordingStorage.Id : "N/A");
            this.properties.Add("prebuffer", preBufferDuration.ToString(CultureInfo.InvariantCulture));

            // Returning early leaves IsInitialized false and the recorder and parser null; the
            // engine never starts such a recorder, and because Error is set its report skips
            // Measurables, which would read those null fields.
            if(recordingStorage == null || recordingStorage.RecordingDirectory == null)
            {
                SetError(new Error(ErrorCode.StorageUnavailable));
                return;
            }
            this.recorder = new Recorder(recordingStorage.RecordingDirectory.FullName);
            preBuffer = new PreBuffer(preBufferDuration);

            // NetworkTimeout is read once, here, so changes after construction do not affect this
            // parser.
            this.mediaParser = new MediaParser(url, userName, password, StreamRecorder.NetworkTimeout);
            this.mediaParser.OnError += MediaParser_OnError;
            this.mediaParser.OnMediaData += MediaParser_OnMediaData;

            IsInitialized = true;
        }

        void MediaParser_OnMediaData(object sender, Buffer buffer)
        {
            // Set before anything can fail, so a buffer whose handling throws still counts as
            // received in the NoDataReceived check at stop.
            this.isReceiving = true;
            try
            {
                // 0.008 converts bytes to kilobits, e.g. 1500 bytes gives 12; these are averaged
                // into receive_rate.
                this.frameSizeKiloBitSamples.Accumulate(new Sample(preciseClock.Now, 0.008 * buffer.Data.Length));
                // Metadata counts toward the receive rate but is neither pre-buffered nor written.
                if (buffer.MediaType != MediaType.Metadata)
                {
                    preBuffer.AddBuffer(buffer);
                    recorder.Write(buffer);
                }
            }
            catch (ErrorException e)
            {
                SetError(e.Error);
                // The stop task is not awaited, so the handler returns while Close runs on another
                // task.
                StopAsync();
            }
            catch (Exception e)
            {
                SetError(new Error(e.Message));
                StopAsync();
            }
        }

        void MediaParser_OnError(object sender, Error e)
        {
            SetError(e);
            StopAsync();
        }

        /// <summary>
        /// Static and shared by all recorders; RecordingEngine.StartAsync overwrites the default of
        /// 60 from its settings.
        /// </summary>
        public static double NetworkTimeout { get; internal set; } = 60;

        #region IMonitor Members

        public string Id { get; private set; }

        public bool IsInitialized { get; private set; }

        public bool IsRunning { get; private set; }
        public Error Error { get; private set; }

        /// <summary>
        /// Builds a new list on each read: the parser's measurables, the recorder's, and then the
        /// average receive rate.
        /// </summary>
        public List<Reports.Measurable> Measurables
        {
            get
            {
                var measurables = new List<Reports.Measurable>();
                measurables.AddRange(mediaParser.Measurables);
                measurables.AddRange(recorder.Measurables);
                measurables.Add(new Measurable("receive_rate", "kbps",
                    frameSizeKiloBitSamples, Reports.ValueType.Average));

                return measurables;
            }
        }

        public Dictionary<string, string> Properties
        {
            get
            {
                return this.properties;
            }
        }

        /// <summary>
        /// Error, receive flag and samples are reset per start, and IsRunning is set before the
        /// open task runs so a stop issued during connection still reaches this recorder.
        /// </summary>
        public Task StartAsync(DateTime startTime)
        {
            Error = null;
            this.IsRunning = true;
            this.isReceiving = false;
            this.frameSizeKiloBitSamples = new SampleItems(startTime);
            return Task.Factory.StartNew(() =>
            {
                Open(startTime);
            }).ContinueWith(a =>
            {
                // StartNew wraps the thrown exception in an AggregateException, so its
                // InnerException is the original; handling it here means the returned task never
                // faults.
                if (a.IsFaulted)
                {
                    var innerException = a.Exception.InnerException;
                    if(innerException is ErrorException)
                    {
                        SetError((innerException as ErrorException).Error);
                    }
                    else
                    {
                        SetError(new Error(innerException.Message));
                    }
                    Close();
                }
            });
        }
        public Task StopAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                Close();
            }).ContinueWith(a =>
            {
                // With no buffer since start the error is NoDataReceived and the recorder's error
                // is not checked; either way SetError keeps any earlier error.
                if (isReceiving == false)
                {
                    SetError(new Error(ErrorCode.NoDataReceived));
                    return;
                }
                else if(recorder.Error != null)
                {
                    SetError(recorder.Error);
                }
            });
        }

        #endregion

        #region Private Members
        
        void Open(DateTime startTime)
        {
            // The recorder opens first, so a failure to open storage throws before the parser
            // connects.
            this.recorder.Open(startTime);
            this.mediaParser.Open(startTime);
        }

        void Close()
        {
            // Nested finally blocks close the recorder even when the parser's Close throws and
            // clear IsRunning even when both throw; the exception still propagates.
            try
            {
                this.mediaParser.Close();
                Log.Debug("Media parser closed: {0}", this.url);
            }
            finally
            {
                try
                {
                    this.recorder.Close();
                    Log.Debug("Media recorder closed: {0}", this.url);
                }
                finally
                {
                    this.IsRunning = false;
                }
            }
        }
        /// <summary>
        /// Later failures, such as the errors found at stop, are dropped once an error is set;
        /// StartAsync clears it for a new run.
        /// </summary>
        void SetError(Error error)
        {
            // Keep first error
            if(this.Error == null)
            {
                this.Error = error;
            }
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    DisposeManagedResources();
                }

                isDisposed = true;
            }
        }

        private void DisposeManagedResources()
        {
            // The recorder is null when construction returned early, hence the null check.
            this.recorder?.Dispose();
        }
        #endregion
    }
}
