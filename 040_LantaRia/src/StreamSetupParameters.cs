/*
 * Mutable settings bag holding the twelve public fields used to set up a stream: source, decoding
 * and rendering choices, adapter identifiers, dewarp settings, border colour and camera name. It
 * is filled either field by field from the constructor arguments or copied from another instance.
 * The copy is shallow, but every field is a value type or a string, so the copy shares no state
 * with the original that it could alter.
 */
using System.Runtime.InteropServices;

namespace LantaRia
{
    internal class StreamSetupParameters
    {
        public string source;
        public bool mpeg4Deblocking;
        public H264QualityMode h264QualityMode;
        public bool forceSoftwareRendering;
        public bool renderAudio;
        public HardwareDecodingMode hardwareDecodingMode;
        public uint adapterId;
        public uint adapterIndex;
        public bool useDewarpingTransform;
        public int dewarpOutputHeight;
        public uint borderColor;
        public string cameraName;

        /// <summary>
        /// Copies all twelve fields from other. It only reads through the ref, so the caller's
        /// variable is left unchanged; a null other throws NullReferenceException on the first
        /// field read.
        /// </summary>
        public StreamSetupParameters( ref StreamSetupParameters other )
        {
            StreamSetupParameters newParam = other;
            this.source = newParam.source;
            this.mpeg4Deblocking = newParam.mpeg4Deblocking;
            this.h264QualityMode = newParam.h264QualityMode;

            this.forceSoftwareRendering = newParam.forceSoftwareRendering;
            this.renderAudio = newParam.renderAudio;
            this.hardwareDecodingMode = newParam.hardwareDecodingMode;
            this.adapterId = newParam.adapterId;
            this.adapterIndex = newParam.adapterIndex;
            this.useDewarpingTransform = newParam.useDewarpingTransform;
            this.dewarpOutputHeight = newParam.dewarpOutputHeight;
            this.borderColor = newParam.borderColor;
            this.cameraName = newParam.cameraName;
        }

        /// <summary>
        /// The MarshalAs U1 attributes on the bool parameters affect only calls made from unmanaged
        /// code; every argument is stored unchanged, with no range checks.
        /// </summary>
        public StreamSetupParameters( string source,
            [MarshalAs( UnmanagedType.U1 )] bool mpeg4Deblocking,
            H264QualityMode h264QualityMode,
            [MarshalAs( UnmanagedType.U1 )] bool forceSoftwareRendering,
            [MarshalAs( UnmanagedType.U1 )] bool renderAudio,
            HardwareDecodingMode hardwareDecodingMode,
            uint adapterId,
            uint adapterIndex,
            [MarshalAs( UnmanagedType.U1 )] bool useDewarpingTransform,
            int dewarpOutputHeight,
            uint borderColor,
            string cameraName )
        {
            this.source = source;
            this.mpeg4Deblocking = mpeg4Deblocking;
            this.h264QualityMode = h264QualityMode;
            this.forceSoftwareRendering = forceSoftwareRendering;
            this.renderAudio = renderAudio;
            this.hardwareDecodingMode = hardwareDecodingMode;
            this.adapterId = adapterId;
            this.adapterIndex = adapterIndex;
            this.useDewarpingTransform = useDewarpingTransform;
            this.dewarpOutputHeight = dewarpOutputHeight;
            this.borderColor = borderColor;
            this.cameraName = cameraName;
        }
    }
}
