/*
 * Holds the options for setting up one media stream as public mutable fields: the source, video
 * and audio jitter buffer targets, decoder and hardware adapter choices, how the picture is drawn,
 * and the start position and rate. An instance is built either from the full argument list or by
 * copying another instance. After that, any field can be changed directly.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;


namespace MediaEngine_Intermediate_DirectShow
{
    /// <summary>
    /// Stream setup parameters.
    /// </summary>
	public class StreamSetupParameters
	{
        /// <summary>
        /// Copies all nineteen fields from other one by one and leaves other unchanged, even though
        /// it is passed by ref. Reference-typed fields are shared rather than cloned, so the copy
        /// and other point to the same SolidColorBrush, and changing that brush's colour shows in
        /// both. A null other throws NullReferenceException on the first field read.
        /// </summary>
        public StreamSetupParameters(ref StreamSetupParameters other)
        {
            var parameters = other;
            this.source = parameters.source;
            this.targetJitterBufferDuration = parameters.targetJitterBufferDuration;
            this.targetJitterBufferDurationForAudio = parameters.targetJitterBufferDurationForAudio;
            this.renderAudio = parameters.renderAudio;
            this.cameraName = parameters.cameraName;
            this.useTelvonexDecoders = parameters.useTelvonexDecoders;
            this.h264QualityMode = parameters.h264QualityMode;
            this.hardwareDecodingMode = parameters.hardwareDecodingMode;
            this.mpeg4Deblocking = parameters.mpeg4Deblocking;
            this.adapterId = parameters.adapterId;
            this.adapterIndex = parameters.adapterIndex;
            this.hardwareDecoderBitrateLimit = parameters.hardwareDecoderBitrateLimit;
            this.borderColor = parameters.borderColor;
            this.renderMode = parameters.renderMode;
            this.fillMode = parameters.fillMode;
            this.useDewarpingTransform = parameters.useDewarpingTransform;
            this.initialPosition = parameters.initialPosition;
            this.initialRate = parameters.initialRate;
            this.useNewRecordingApi = parameters.useNewRecordingApi;
        }

		/// <summary>
		/// Stores each argument in the field of the same name, except initialFillMode, which goes
		/// into fillMode. In this argument list initialFillMode comes before renderMode, the
		/// reverse of the field order, so positional callers must follow the signature. The bool
		/// parameters are marked for one-byte marshalling. Values are stored as given, with no
		/// range or null checks.
		/// </summary>
		public StreamSetupParameters(
            string source,
			uint targetJitterBufferDuration,
			uint targetJitterBufferDurationForAudio,
			[MarshalAs(UnmanagedType.U1)] bool renderAudio,
			string cameraName,
			[MarshalAs(UnmanagedType.U1)] bool useTelvonexDecoders,
			H264QualityMode h264QualityMode,
            HardwareDecodingMode hardwareDecodingMode,
			[MarshalAs(UnmanagedType.U1)] bool mpeg4Deblocking,
			uint adapterId,
			uint adapterIndex,
			long hardwareDecoderBitrateLimit,
			SolidColorBrush borderColor,
			FillMode initialFillMode,
            RenderMode renderMode,
			[MarshalAs(UnmanagedType.U1)] bool useDewarpingTransform,
			long initialPosition,
			double initialRate,
			[MarshalAs(UnmanagedType.U1)] bool useNewRecordingApi
        )
		{
            this.source = source;
            this.targetJitterBufferDuration = targetJitterBufferDuration;
            this.targetJitterBufferDurationForAudio = targetJitterBufferDurationForAudio;
            this.mpeg4Deblocking = mpeg4Deblocking;
            this.h264QualityMode = h264QualityMode;
            this.useTelvonexDecoders = useTelvonexDecoders;
            this.renderAudio = renderAudio;
            this.hardwareDecodingMode = hardwareDecodingMode;
            this.adapterId = adapterId;
            this.adapterIndex = adapterIndex;
            this.hardwareDecoderBitrateLimit = hardwareDecoderBitrateLimit;
            this.useDewarpingTransform = useDewarpingTransform;
            this.borderColor = borderColor;
            this.cameraName = cameraName;
            this.renderMode = renderMode;
			this.fillMode = initialFillMode;
			this.initialPosition = initialPosition;
			this.initialRate = initialRate;
            this.useNewRecordingApi = useNewRecordingApi;
		}
		
		/// <summary>
		/// These are public fields rather than properties, so callers and the copy constructor read
		/// and write them directly without validation.
		/// </summary>
		public string source;
		public uint targetJitterBufferDuration;
		public uint targetJitterBufferDurationForAudio;
		public bool renderAudio;
		public bool useTelvonexDecoders;
		public H264QualityMode h264QualityMode;
		public bool mpeg4Deblocking;
		public HardwareDecodingMode hardwareDecodingMode;
		public uint adapterId;
		public uint adapterIndex;
		public long hardwareDecoderBitrateLimit;
		public bool useDewarpingTransform;
        public SolidColorBrush borderColor;
        public string cameraName;
        public RenderMode renderMode;
        public FillMode fillMode;
		/// <summary>
		/// Only the starting position and playback rate handed over at setup; this class never
		/// updates them afterwards.
		/// </summary>
		public long initialPosition;
		public double initialRate;
        public bool useNewRecordingApi;
    }
}
