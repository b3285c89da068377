/*
 * Wraps the media parser COM object that connects to a stream and delivers its samples. Open
 * connects with the stored URL and credentials, reads the returned media type bytes to decide
 * whether to track video statistics, then starts the parser. The sample callbacks wrap each
 * payload in a Buffer with its start time in seconds and pass it on through OnMediaData. Parser
 * error codes are turned into Error objects and raised through OnError. Setting isAborting makes
 * Open return early and makes the callbacks drop samples, and openLock allows only one Open at a
 * time.
 */
using TelvonexMediaParserLib;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Text;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Streaming
{
    partial class MediaParser
    {
        TelvonexMediaParser parser;
        /// <summary>
        /// Exists only while the connected stream is video; otherwise it is null and Measurables
        /// returns an empty list.
        /// </summary>
        VideoAnalyser videoAnalyser;

        object openLock = new object();
        object parserLock = new object();

        /// <summary>
        /// Checked at the start of Open, again after Connect returns, and at the start of every
        /// sample callback.
        /// </summary>
        bool isAborting = false;

        String url;
        String username;
        String password;
        double networkTimeout;

        internal MediaParser(string url, string username, string password, double networkTimeout)
        {
            this.url = url;
            this.username = username;
            this.password = password;
            this.networkTimeout = networkTimeout;
        }

        internal event EventHandler<Error> OnError;
        internal event EventHandler<Buffer> OnMediaData;

        public IEnumerable<Measurable> Measurables 
        {
            get
            {
                var measurables = new List<Measurable>();

                if (videoAnalyser != null)
                {
                    measurables.AddRange(videoAnalyser.Measurables);
                }
                
                return measurables;
            }
        }

        internal void Open(DateTime startTime)
        {
            // Serializes Open, so two calls cannot connect or start the same parser at the same
            // time.
            lock (openLock)
            {
                if (isAborting)
                {
                    return;
                }

                // Runs before Connect, so each Open works with the parser it prepares.
                InitMediaParser();

                object mediaTypes;
                int mediaTypeSize;
                int hr;
                
                try
                {
                    // The media type description comes back as an object that is cast to a byte
                    // array below.
                    parser.Connect(out mediaTypeSize, out hr, out mediaTypes);
                }
                catch (Exception exc)
                {
                    // This specific HRESULT is reported as a Cancelled error, and every other
                    // exception is rethrown unchanged.
                    if (exc.HResult == unchecked((int)0x80040403))
                    {
                        throw new ErrorException(new Error(ErrorCode.Cancelled), exc);
                    }

                    throw;
                }

                // An abort requested while Connect was blocking stops Open here, before the parser
                // is started.
                if (isAborting)
                {
                    return;
                }

                var media = new MediaTypeArray((byte[])mediaTypes);
                if (media.IsVideo)
                {
                    videoAnalyser = new VideoAnalyser(media.TargetFrameDuration, startTime);
                }
                else
                {
                    // Cleared for non-video streams, so an analyser from an earlier Open is not
                    // reused.
                    videoAnalyser = null;
                }

                // Started last, so the sample callbacks find videoAnalyser already set for this
                // stream.
                parser.Start();
            }
        }

        void parser_OnVideoSample(Int32 CookieID, int SampleType, int SampleFlags, UInt64 StartTime, UInt64 StopTime, Object SampleArray)
        {
            if (isAborting)
            {
                return;
            }

            Buffer buffer = null;

            try
            {
                // The start time is divided by 1e7 to give seconds; for example 25,000,000 becomes
                // a timestamp of 2.5.
                buffer = new Buffer(StartTime / 1e7, MediaType.Video, (byte[]) SampleArray);

                // Configuration replies are left out of the frame statistics but are still
                // forwarded as media data below.
                if (!IsConfigData((AMP_VIDEO_SAMPLE_TYPE)SampleType))
                {
                    // Statistics
                    videoAnalyser.AddVideoFrame(buffer.Timestamp, buffer.Data.Length); 
                }

                // Send buffer
                if (OnMediaData != null)
                {
                    // Runs on the parser's callback thread, so handlers must be able to run there.
                    OnMediaData(this, buffer);
                }
            }
            catch (Exception exc)
            {
                if (OnError != null)
                {
                    // Exceptions from the analyser or from handlers are reported through OnError
                    // and are not passed back into the parser.
                    OnError(this, new Error("Video sample exception: " + exc.Message));
                }
            }
        }

        void parser_OnAudioSample(Int32 CookieID, int SampleType, int SampleFlags, UInt64 StartTime, UInt64 StopTime, Object SampleArray)
        {
            if (isAborting)
            {
                return;
            }

            try
            {
                // With no subscriber, no Buffer is built and the sample is dropped.
                if (OnMediaData == null)
                {
                    return;
                }
                
                var buffer = new Buffer(StartTime / 1e7, MediaType.Audio, (byte[]) SampleArray);
                OnMediaData(this, buffer);
            }
            catch (Exception exc)
            {
                if (OnError != null)
                {
                    OnError(this, new Error("Audio sample exception: " + exc.Message));
                }
            }
        }

        void parser_OnMetaDataSample(Int32 CookieID, int SampleType, int SampleFlags, UInt64 StartTime, UInt64 StopTime, string MetaData)
        {
            if (isAborting)
            {
                return;
            }

            try
            {
                if (OnMediaData == null)
                {
                    return;
                }

                // The metadata string is stored as UTF-8 bytes, so it travels through the same
                // Buffer path as video and audio.
                var bytes = Encoding.UTF8.GetBytes(MetaData);
                var buffer = new Buffer(StartTime / 1e7, MediaType.Metadata, bytes);
                OnMediaData(this, buffer);
            }
            catch (Exception exc)
            {
                if (OnError != null)
                {
                    OnError(this, new Error("Metadata sample exception: " + exc.Message));
                }
            }
        }

        void parser_OnError(int ampErrorCode)
        {
            Error error;

            // Most codes become a message-only Error; those that name an authentication,
            // availability, lost-stream, service or initialization problem get a matching
            // ErrorCode instead.
            switch ((AMP_ERROR)ampErrorCode)
            {
                case AMP_ERROR.AMPERR_CONNECTED:
                    error = new Error("A connection has already been established for this object.");
                    break;
                case AMP_ERROR.AMPERR_STARTED:
                    error = new Error("Object has already been started.");
                    break;
                case AMP_ERROR.AMPERR_NOTCONNECTED:
                    error = new Error("A connection has not been established for this object.");
                    break;
                case AMP_ERROR.AMPERR_NOTSTARTED:
                    error = new Error("Object has not been started.");
                    break;
                case AMP_ERROR.AMPERR_INVALIDSAFEARRAY:
                    error = new Error("A parameter did not contain a valid safearray.");
                    break;
                case AMP_ERROR.AMPERR_PARTIALCONNECT:
                    error = new Error("One or several sources failed to connect, but not all.");
                    break;
                case AMP_ERROR.AMPERR_CALLBACKFAILED:
                    error = new Error("Failed to add internal callback.");
                    break;
                case AMP_ERROR.AMPERR_GRAPHBUILDING:
                    error = new Error("Failed to build DirectShow graph.");
                    break;
                case AMP_ERROR.AMPERR_D3DCREATE:
                    error = new Error(ErrorCode.Initialization, "Unable to create the DirectX 9 class object.");
                    break;
                case AMP_ERROR.AMPERR_BADPROPERTIES:
                    error = new Error("One or more properties are invalid.");
                    break;
                case AMP_ERROR.AMPERR_BADCONTENTTYPE:
                    error = new Error("Error reading Content-Type in stream.");
                    break;
                case AMP_ERROR.AMPERR_CONFIGCHANGED:
                    error = new Error("The configuration header has changed.");
                    break;
                case AMP_ERROR.AMPERR_DEVICEACCESS:
                    error = new Error(ErrorCode.DeviceAuthentication);
                    break;
                case AMP_ERROR.AMPERR_DEVICENOTFOUND:
                    error = new Error(ErrorCode.DeviceUnavailable);
                    break;
                case AMP_ERROR.AMPERR_CONNECTIONLOST:
                    error = new Error(ErrorCode.StreamLost);
                    break;
                case AMP_ERROR.AMPERR_MJPEGFILTERNOTINSTALLED:
                    error = new Error(ErrorCode.Initialization, "No TELVONEX MJPEG source filter has been installed.");
                    break;
                case AMP_ERROR.AMPERR_MJPEGFILTERTOOOLD:
                    error = new Error(ErrorCode.Initialization, "A newer version of the TELVONEX MJPEG source filter is required.");
                    break;
                case AMP_ERROR.AMPERR_NOAUDIOAVAILABLE:
                    error = new Error("No audio stream available.");
                    break;
                case AMP_ERROR.AMPERR_NOVIDEOAVAILABLE:
                    error = new Error("No video stream available.");
                    break;
                case AMP_ERROR.AMPERR_RESTARTREQUIRED:
                    error = new Error("Reconnection required.");
                    break;
                case AMP_ERROR.AMPERR_RTPFILTERNOTINSTALLED:
                    error = new Error(ErrorCode.Initialization, "No TELVONEX RTP source filter has been installed.");
                    break;
                case AMP_ERROR.AMPERR_RTPFILTERTOOOLD:
                    error = new Error(ErrorCode.Initialization, "A newer version of the TELVONEX RTP source filter is required.");
                    break;
                case AMP_ERROR.AMPERR_EOF:
                    error = new Error("End of stream");
                    break;
                case AMP_ERROR.AMPERR_SERVICEUNAVAILABLE:
                    error = new Error(ErrorCode.ServiceUnavailable);
                    break;
                case AMP_ERROR.AMPERR_FAIL:
                    error = new Error("An unspecified error occurred (AMP).");
                    break;
                default:
                    // Unknown codes are shown as eight hex digits; for example 255 becomes
                    // "Unknown error code (AMP): 0x000000FF".
                    error = new Error(string.Format("Unknown error code (AMP): 0x{0:X8}", ampErrorCode));
                    break;
            }

            // Raised only when someone has subscribed; otherwise the mapped error is discarded.
            if (OnError != null)
            {
                OnError(this, error);
            }
        }

        /// <summary>
        /// Both the short and the full configuration reply count as configuration data.
        /// </summary>
        bool IsConfigData(AMP_VIDEO_SAMPLE_TYPE sampleType)
        {
            return sampleType == AMP_VIDEO_SAMPLE_TYPE.AMPSAMPLE_CONFIGSHORTREPLY ||
                   sampleType == AMP_VIDEO_SAMPLE_TYPE.AMPSAMPLE_CONFIGREPLY;
        }
    }
}
