namespace Telvonex.MediaStreaming
{
    public class AudioInformation
    {
        public AudioInformation(AudioEncoding audioEncoding, uint sampleFrequency, uint bitrate, ushort channels, byte[] codecData)
        {
            this.AudioEncoding = audioEncoding;
            this.SampleFrequency = sampleFrequency;
            this.Bitrate = bitrate;
            this.Channels = channels;
            this.CodecData = codecData ?? new byte[0];
        }

        public AudioEncoding AudioEncoding { get; }

        public uint SampleFrequency { get; }

        /// <summary>Bits per second.</summary>
        public uint Bitrate { get; }

        public ushort Channels { get; }

        public byte[] CodecData { get; }

        public override string ToString() => $"{this.AudioEncoding} {this.SampleFrequency} Hz {this.Bitrate} bit/s";
    }
}
