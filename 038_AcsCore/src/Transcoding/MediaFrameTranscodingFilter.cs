/*
 * Forwards media frames to the next filter and, when a transcoding configuration is given, decodes
 * the video, runs each picture through a frame processor with the redaction settings and
 * re-encodes it as H.264 or MJPEG. A Media-format frame acts as the stream header: it builds the
 * decoder, processor and encoder and records the audio type. Before the first encoded video frame,
 * one media-type frame is written that describes the new video and the recorded audio. Until that
 * frame is written, transcoding drops audio. Start and Stop are passed on to the output, and Stop
 * also disposes the decode chain.
 */
using System;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.FrameDecoding;
using Telvonex.FrameDecoding.DirectXMediaObject;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.MediaExceptions;
using AcsCore.FrameEncoding;
using AcsCore.MediaStreaming;
using AcsCore.FrameProcessing;

using JetBrains.Annotations;
using Framewrk = Telvonex.Core.Contracts;

namespace AcsCore.Transcoding
{
    public class MediaFrameTranscodingFilter : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// Cut-off time: audio frames whose StartTime is earlier are dropped in both modes, and so
        /// are decoded video frames when transcoding.
        /// </summary>
        private readonly DateTime startTime;

        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

        private readonly TranscodingConfiguration transcodingConfiguration;

        /// <summary>
        /// The decoder, processor and encoder are created together by InitializeVideoProcessing and
        /// stay null until a header with a video type succeeds; TranscodeAndWriteFrame needs all
        /// three.
        /// </summary>
        private FrameDecoder frameDecoder;
        private FrameEncoder frameEncoder;
        private FrameProcessor frameProcessor;

        private IWriteFilter<MediaFrame> output;

        /// <summary>
        /// Chosen from the header by GetOutputMediaSubType. It decides how the media-type frame is
        /// built and whether key frames are found by scanning NAL units.
        /// </summary>
        private Guid outputMediaSubType;

        /// <summary>
        /// Audio type read from the header; null when the stream has none, in which case the
        /// media-type frame lists only the video type.
        /// </summary>
        private TelvonexMediaType audioType;

        private VideoInformation videoInfo;

        /// <summary>
        /// Becomes true only once the media-type frame has been written. While transcoding, audio
        /// is held back until then.
        /// </summary>
        private bool isMediaTypeSent;

        private readonly ILog log = Log.Create();


        public MediaFrameTranscodingFilter(ITelvonexMediaTypeService telvonexMediaTypeService, DateTime startTime, TranscodingConfiguration transcodingConfiguration)
        {
            log.Debug("Constructing");

            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.startTime = startTime;
            this.transcodingConfiguration = transcodingConfiguration;
        }

        public IWriteFilter<MediaFrame> Output
        {
            get
            {
                return output;
            }

            set
            {
                Framewrk.Parameter.RequiresNotNull(value, nameof(Output));
                // The output can be set only once; a second assignment fails the assertion.
                Framewrk.Asserter.Requires(output == null, "Output filter already set.");

                output = value;
            }
        }

        public void Start()
        {
            log.Debug("Start");

            output.Start();
        }

        public void Stop()
        {
            log.Debug("Stop");

            // The output is stopped first. The null-conditional calls cover the case where no
            // valid header arrived and the chain was never built.
            output.Stop();
            frameDecoder?.Dispose();
            frameProcessor?.Dispose();
            frameEncoder?.Dispose();
        }

        public void Write(MediaFrame mediaItem)
        {
            Framewrk.Parameter.RequiresNotNull(mediaItem, nameof(Write));
            Framewrk.Asserter.Requires(output != null, "Output has not been set.");

            log.Trace(mediaItem);

            var mediaFrame = mediaItem;

            // Without a configuration every frame is forwarded unchanged, except audio earlier
            // than startTime.
            switch (mediaItem.MajorFormat)
            {
                case MajorFormat.Media:
                    if (transcodingConfiguration != null)
                    {
                        // The header is not forwarded. Downstream instead receives the media-type
                        // frame built in WriteMediaTypeFrameIfNotWritten, which describes the
                        // re-encoded stream.
                        InitializeVideoProcessing(mediaFrame);
                    }
                    else
                    {
                        output.Write(mediaFrame);
                    }

                    return;
                case MajorFormat.Video:
                    if (transcodingConfiguration != null)
                    {
                        TranscodeAndWriteFrame(mediaFrame);
                    }
                    else
                    {
                        output.Write(mediaFrame);
                    }

                    return;
                case MajorFormat.Audio:
                    // Audio stamped before startTime leaves the switch without being written.
                    if (mediaFrame.StartTime < startTime)
                    {
                        break;
                    }

                    // Keeps downstream from seeing audio before the media-type frame that
                    // announces it.
                    if (transcodingConfiguration != null && !isMediaTypeSent)
                    {
                        log.Warn("Audio frame arrived before header and was dropped.");
                        return;
                    }

                    output.Write(mediaFrame);
                    break;
                default:
                    output.Write(mediaFrame);
                    break;
            }
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(MediaFrameTranscodingFilter), GetHashCode(), Output.GetFilterInfo());
        }

        /// <summary>
        /// If the header has no video type, or any media call fails, the failure is only logged and
        /// the decoder or encoder fields may stay null. Later video frames are then not sent by
        /// TranscodeAndWriteFrame.
        /// </summary>
        private void InitializeVideoProcessing(MediaFrame mediaFrame)
        {
            try
            {
                var byteArray = mediaFrame.GetData();
                var mediaTypes = telvonexMediaTypeService.GetMediaTypes(byteArray);
                var videoType = telvonexMediaTypeService.TryGetVideoType(mediaTypes);
                audioType = telvonexMediaTypeService.TryGetAudioType(mediaTypes);
                // audioType has already been stored, so it is kept even when the missing video
                // type aborts setup.
                if (videoType == null)
                {
                    throw new GeneralMediaException("This stream should have video.");
                }

                frameDecoder = new FrameDecoder(telvonexMediaTypeService);
                frameDecoder.Initialize(videoType, MatrixCoefficient.Unspecified);
                frameDecoder.SetToLowCpuUsage();
                videoInfo = telvonexMediaTypeService.GetVideoInformation(videoType);

                // The decoder's RGB32 output type is the input format for both the processor and
                // the encoder, and it is disposed once they are built.
                using (var outputMediaType = frameDecoder.GetMatchingOutputMediaType(MediaSubtypes.Rgb32))
                {
                    frameProcessor = new FrameProcessor(
                        outputMediaType,
                        videoInfo.Resolution,
                        transcodingConfiguration.VideoRedactionConfiguration);
                    outputMediaSubType = GetOutputMediaSubType(transcodingConfiguration.VideoEncodingFormat, videoInfo.DirectShowMediaSubtype);
                    frameEncoder = new FrameEncoder(outputMediaType, outputMediaSubType);
                }
            }
            catch (MediaException mediaException)
            {
                Log.Warn("Unable to setup transcoding. {0}", mediaException);
            }
        }

        private void TranscodeAndWriteFrame(MediaFrame mediaFrame)
        {
            Framewrk.Parameter.Requires(mediaFrame.MajorFormat == MajorFormat.Video);

            // Returns silently when no header has arrived yet or when setup failed, so those video
            // frames are lost.
            if (frameDecoder == null || frameProcessor == null || frameEncoder == null)
            {
                return;
            }

            try
            {
                frameDecoder.ProcessFrame(mediaFrame);

                IMediaBuffer outputBuffer;
                DateTime decodedTime;

                // The decoder may hold input without producing a picture yet; in that case this
                // frame yields no output now.
                if (frameDecoder.TryReceiveBuffer(out outputBuffer, FrameDecoderOutput.Default, out decodedTime) == false)
                {
                    return;
                }

                // Uses the decoded picture's time, not the input frame's, for the startTime
                // cut-off.
                if (decodedTime < startTime)
                {
                    return;
                }

                var encodedFrame = EncodeBuffer(mediaFrame, outputBuffer, decodedTime);
                // The media-type frame must come before the first encoded frame. For H.264 its SPS
                // and PPS are taken from this encoded frame.
                WriteMediaTypeFrameIfNotWritten(encodedFrame);

                output.Write(encodedFrame);
            }
            catch (MediaException mediaException)
            {
                Log.Warn("Unable to write transcoded video frame. {0}", mediaException);
            }
        }

        private void WriteMediaTypeFrameIfNotWritten(MediaFrame frame)
        {
            if (isMediaTypeSent)
            {
                return;
            }

            TelvonexMediaType resultingMediaType = null;
            if (outputMediaSubType == MediaSubtypes.H264)
            {
                resultingMediaType = GetVideoType(frame.Data.ToByteArray(), videoInfo.PictureAspectRatio, videoInfo.FrameRate);
            }

            if (outputMediaSubType == MediaSubtypes.MJPEG)
            {
                resultingMediaType = telvonexMediaTypeService
                    .CreateMjpegVideoTypeWithPictureAspectRatio(videoInfo.Resolution, videoInfo.PictureAspectRatio, videoInfo.FrameRate);
            }

            // If no media type could be built, the flag stays false and the attempt repeats on the
            // next encoded frame, so audio stays blocked meanwhile.
            if (resultingMediaType == null)
            {
                return;
            }

            var mediaTypeFrame = audioType != null ? telvonexMediaTypeService.CreateMediaTypeFrame(new[] { resultingMediaType, audioType }) : telvonexMediaTypeService.CreateMediaTypeFrame(resultingMediaType);
            output.Write(mediaTypeFrame);
            isMediaTypeSent = true;
        }

        private MediaFrame EncodeBuffer(MediaFrame mediaFrame, IMediaBuffer outputBuffer, DateTime decodedTime)
        {
            var processedBuffer = frameProcessor.Process(mediaFrame, outputBuffer);

            // The encoder returns a native pointer and length, and the bytes are copied into a
            // managed array so the frame owns its data.
            frameEncoder.Encode(mediaFrame, processedBuffer).GetBufferAndLength(out var encodedDataPointer, out var encodedDataLength);

            var encodedDataByteArray = new byte[(int)encodedDataLength];
            System.Runtime.InteropServices.Marshal.Copy(encodedDataPointer, encodedDataByteArray, 0, (int)encodedDataLength);

            // Every MJPEG frame is flagged as a key frame because each JPEG picture stands alone.
            // H.264 frames count as key frames only when they contain an IDR slice.
            var isKeyFrame = outputMediaSubType != MediaSubtypes.H264 || IsIdrPicture(encodedDataByteArray);

            // Keeps the input's major format and pre-roll but stamps the frame with the decoded
            // time.
            return new MediaFrame(mediaFrame.MajorFormat, FrameTypeConverter.GetFrameType(isKeyFrame), mediaFrame.PreRoll, decodedTime, encodedDataByteArray);
        }

        /// <summary>
        /// Automatic and unknown values follow the source: an MJPEG source stays MJPEG and any
        /// other source becomes H.264. For example, Automatic with an H.264 source gives H.264, and
        /// Mjpeg always gives MJPEG.
        /// </summary>
        private static Guid GetOutputMediaSubType(TranscodingVideoEncodingFormat videoEncodingFormat, DirectShowMediaSubtype directShowMediaSubtype)
        {
            switch (videoEncodingFormat)
            {
                case TranscodingVideoEncodingFormat.Automatic:

                    return directShowMediaSubtype == DirectShowMediaSubtype.MJPEG
                         ? MediaSubtypes.MJPEG
                         : MediaSubtypes.H264;
                case TranscodingVideoEncodingFormat.H264:
                    return MediaSubtypes.H264;
                case TranscodingVideoEncodingFormat.Mjpeg:
                    return MediaSubtypes.MJPEG;
                default:
                    return directShowMediaSubtype == DirectShowMediaSubtype.MJPEG
                         ? MediaSubtypes.MJPEG
                         : MediaSubtypes.H264;
            }
        }

        private static bool IsIdrPicture([NotNull] byte[] byteArray)
        {
            // Splits the stream on three-byte start codes and reads each unit's type from its
            // first, header byte.
            var toBeAccountedNalUnitTypes = NalUnitPrefixService.TryGetNalUnits(byteArray, NalUnitPrefixFormat.ThreeByte).Select(u => u[0].GetNalUnitTypeFromNalUnitHeader());
            var result = toBeAccountedNalUnitTypes.Contains(H264NalUnitType.IdrSlice);
            return result;
        }

        private TelvonexMediaType GetVideoType(byte[] byteArray, AspectRatio overrideAspectRatio, double? frameRate)
        {
            var nalUnits = NalUnitPrefixService.TryGetNalUnits(byteArray, NalUnitPrefixFormat.ThreeByte);
            // All SPS units are placed before all PPS units, whatever their order in the stream.
            var spsNalUnits = nalUnits.Where(u => u[0].GetNalUnitTypeFromNalUnitHeader() == H264NalUnitType.SequenceParameterSet);
            var ppsNalUnits = nalUnits.Where(u => u[0].GetNalUnitTypeFromNalUnitHeader() == H264NalUnitType.PictureParameterSet);
            var spsAndPpsArray = spsNalUnits.Concat(ppsNalUnits).ToArray();

            // The source's picture aspect ratio is passed in as the pixel aspect ratio.
            var mediaType = telvonexMediaTypeService.CreateH264VideoType(spsAndPpsArray, frameRate, pixelAspectRatio: overrideAspectRatio);

            return mediaType;
        }
    }
}
