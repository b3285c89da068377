/*
 * Records one network media stream into a storage directory and reports on it. The constructor
 * wires up a MediaParser whose data and error events drive the work, a Recorder writing into the
 * chosen storage's directory, and a PreBuffer. Without a usable storage the recorder stays
 * uninitialized and carries a StorageUnavailable error. StartAsync opens the recorder and then the
 * parser on a pool task. Each media event is sampled for receive rate and written, and StopAsync
 * closes the parser and then the recorder. The first error set is the one the report shows.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using Telvonex.BRIVIDOR.RecordingEngineAMP.Recording;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Storage;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Streaming;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Util;
using Telvonex.Core.Logging;
using System.Threading.Tasks;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP
{
    class StreamRecorder : IMonitor
    {
        MediaParser mediaParser;
        Recorder recorder;
        PreBuffer preBuffer;
        string url;
        SampleList frameSizeKiloBitSampleList;
        Dictionary<string, string> properties;
        PreciseClock preciseClock = new PreciseClock();
        bool isReceiving = false;
      
        /// <summary>
        /// properties are what the report lists for this stream; the password is passed to the
        /// parser but never added to them.
        /// </summary>
        public StreamRecorder(string id, string url, string userName, string password, RecordingStorage recordingStorage, int preBufferDuration)
        {
            Id = id; 
            this.url = url;
            properties = new Dictionary<string, string>();
            properties.Add("url", url);
            if (!String.IsNullOrEmpty(userName))
            {
                properties.Add("user", userName);
            }
            properties.Add("storage_id", recordingStorage != null ? recordingStorage.Id : "N/A");
            properties.Add("prebuffer", preBufferDuration.ToString());

            if (recordingStorage == null || recordingStorage.RecordingDirectory == null)
            {
                SetError(new Error(ErrorCode.StorageUnavailable));
            }
            else
            {
                recorder = new Recorder(recordingStorage.RecordingDirectory.FullName);      
                preBuffer = new PreBuffer(preBufferDuration);
                mediaParser = new MediaParser(url, userName, password, NetworkTimeout);
                mediaParser.OnError += MediaParser_OnError;
                mediaParser.OnMediaData += MediaParser_OnMediaData;
                IsInitialized = true;
            }
        }

        public string Id { get; private set; }

        public bool IsInitialized { get; private set; }

        public bool IsRunning { get; private set; }

        public Error Error { get; private set; }
  

        /// <summary>
        /// Reads mediaParser and recorder directly, so it would throw on an uninitialized recorder.
        /// The engine reads it only when Error is null, which never holds for such a recorder.
        /// </summary>
        public List<Measurable> Measurables
        {
            get
            {
                List<Measurable> measurableList = new List<Measurable>();

                measurableList.AddRange(mediaParser.Measurables);
                measurableList.AddRange(recorder.Measurables);
                measurableList.Add(new Measurable("receive_rate", "kbps", frameSizeKiloBitSampleList, Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.ValueType.Average));

                return measurableList;
            }
        }

        public Dictionary<string, string> Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Clears the earlier error, the receiving flag and the sample list, so a restarted
        /// recorder reports only this run.
        /// </summary>
        public Task StartAsync(DateTime startTime)
        {
            System.Diagnostics.Debug.Assert(IsInitialized);

            Error = null;
            IsRunning = true;
            isReceiving = false;
            frameSizeKiloBitSampleList = new Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.SampleList(startTime);

            // Open runs on a pool task. Its exception becomes this recorder's error, with
            // ErrorException unwrapped to keep its code, and everything is closed. The returned
            // continuation does not rethrow the open failure.
            return Task.Factory.StartNew(() => Open(startTime)).ContinueWith(a =>
            {
                if (a.IsFaulted)
                {
                    Exception e = a.Exception.InnerException;
                    if (e is ErrorException)
                    {
                        SetError((e as ErrorException).Error);
                    }
                    else
                    {
                        SetError(new Error(e.Message));
                    }

                    Close();
                }
            });
        }

        /// <summary>
        /// Runs Close on a pool task and then picks an error: NoDataReceived if no media event
        /// arrived this run, otherwise the recorder's error if it has one. SetError keeps any
        /// earlier error over both.
        /// </summary>
        public Task StopAsync()
        {
            return Task.Factory.StartNew(() => Close()).ContinueWith(a =>
            {
                if (!isReceiving)
                {
                    SetError(new Error(ErrorCode.NoDataReceived));
                }
                else if (recorder.Error != null)
                {
                    SetError(recorder.Error);
                }
            });
        }

        void Open(DateTime startTime)
        {
            recorder.Open(startTime);
            mediaParser.Open(startTime);
        }

        /// <summary>
        /// The nested finally blocks close the recorder even if the parser's Close throws, and they
        /// clear IsRunning even if both throw.
        /// </summary>
        void Close()
        {
            try
            {
                mediaParser.Close();
                Log.Debug("Media parser closed: {0}", url);
            }
            finally
            {
                try
                {
                    recorder.Close();
                    Log.Debug("Media recorder closed: {0}", url);
                }
                finally
                {
                    IsRunning = false;
                }
            }
        }

        /// <summary>
        /// Keeps only the first error, so a later NoDataReceived or stop-time error never hides the
        /// cause that ended the stream.
        /// </summary>
        void SetError(Error error)
        {
            if (Error == null)
            {
                Error = error;
            }
        }

        private void MediaParser_OnMediaData(object sender, Buffer buffer)
        {
            isReceiving = true;
            try
            {
                // Receive-rate sample in kilobits. For example, a 1500-byte buffer gives 1500 * 8
                // / 1000 = 12, which is passed to Accumulate at the current precise time.
                frameSizeKiloBitSampleList.Accumulate(new Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Sample(preciseClock.Now, (double)buffer.Data.Length * 8 / 1000));
                // Metadata buffers count toward the receive rate but are neither pre-buffered nor
                // recorded.
                if (buffer.MediaType == MediaType.Metadata)
                {
                }
                else
                {
                    preBuffer.AddBuffer(buffer);
                    recorder.Write(buffer);
                }
            }
            catch (ErrorException e)
            {
                SetError(e.Error);
                // StopAsync is not awaited, so the handler returns at once while closing happens
                // on a pool task.
                StopAsync();
                
            }
            catch (Exception e)
            {
                SetError(new Error(e.Message));
                StopAsync();
                
            }
        }

        private void MediaParser_OnError(object sender, Error e)
        {
            SetError(e);
            StopAsync();
          
        }



        /// <summary>
        /// Each constructor reads this and passes it to its MediaParser, so a change affects only
        /// recorders built afterwards. The engine sets it from the settings on every Start.
        /// </summary>
        public static double NetworkTimeout { get; internal set; } = 60;
      
    }
}
