// Stands in for LanreRen, the native COM ASF writer of the CalriRix type library (CLSID FFBCF410-..., built on
// the Windows Media Format runtime; not to be had, and Mono activates no COM classes). It writes an ASF-like
// file: ASF's top-level objects (Header Object, Data Object: GUID + 64-bit size), the attributes in the layout of
// ASF's Extended Content Description Object, the media type given to BeginRecord in a Stream Properties Object,
// and the samples as they come (stream number, sample time in 100 ns, flags, length, data) instead of ASF
// packets. Nothing is encoded or signed.
namespace CalriRix
{
    using System;
    using System.IO;
    using System.Text;

    public class LanreRenStandIn : LanreRen
    {
        private static readonly Guid HeaderObject = new Guid("75B22630-668E-11CF-A6D9-00AA0062CE6C");
        private static readonly Guid StreamPropertiesObject = new Guid("B7DC0791-A9B7-11CF-8EE6-00C00C205365");
        private static readonly Guid ExtendedContentDescriptionObject = new Guid("D2D0A440-E307-11D2-97F0-00A0C95EA850");
        private static readonly Guid DataObject = new Guid("75B22636-668E-11CF-A6D9-00AA0062CE6C");

        private readonly TelvonexAttributeStoreStandIn attributeStore = new TelvonexAttributeStoreStandIn();
        private BinaryWriter writer;
        private long dataObjectPosition;
        private long sampleCount;

        public ITelvonexAttributeStore AttributeStore => attributeStore;

        public int Options { get; set; }

        public bool AddSignature { get; set; }

        public string SignaturePassword { get; set; }

        public bool CheckRecordingCapability()
        {
            return true;
        }

        /// <summary>
        /// Creates the file and writes the header with the attributes set so far; a repeated call while
        /// recording keeps the open file.
        /// </summary>
        public void BeginRecord(string FileName, object MediaType)
        {
            if (writer != null)
            {
                return;
            }

            var mediaType = (byte[])MediaType;
            writer = new BinaryWriter(new FileStream(FileName, FileMode.CreateNew, FileAccess.Write), Encoding.Unicode);
            var header = new MemoryStream();
            using (var headerWriter = new BinaryWriter(header, Encoding.Unicode, true))
            {
                var streamProperties = new MemoryStream();
                using (var w = new BinaryWriter(streamProperties))
                {
                    w.Write((ushort)1);
                    w.Write(mediaType.Length);
                    w.Write(mediaType);
                }

                WriteObject(headerWriter, StreamPropertiesObject, streamProperties.ToArray());
                WriteObject(headerWriter, ExtendedContentDescriptionObject, attributeStore.ToExtendedContentDescription());
            }

            writer.Write(HeaderObject.ToByteArray());
            writer.Write((ulong)(16 + 8 + 4 + 2 + header.Length));
            writer.Write(2u);
            writer.Write((byte)1);
            writer.Write((byte)2);
            writer.Write(header.ToArray());

            dataObjectPosition = writer.BaseStream.Position;
            writer.Write(DataObject.ToByteArray());
            writer.Write(0UL);
            writer.Write(0UL);
            sampleCount = 0;
        }

        public void WriteStreamSample(ushort StreamType, ulong SampleTime, uint Flags, object Sample)
        {
            if (writer == null)
            {
                throw new InvalidOperationException("BeginRecord has not been called.");
            }

            var sample = (byte[])Sample;
            writer.Write(StreamType);
            writer.Write(SampleTime);
            writer.Write(Flags);
            writer.Write(sample.Length);
            writer.Write(sample);
            sampleCount++;
        }

        public void WriteStreamSample32(short StreamType, int SampleTimeLow, int SampleTimeHigh, int Flags, object Sample)
        {
            WriteStreamSample((ushort)StreamType, ((ulong)(uint)SampleTimeHigh << 32) | (uint)SampleTimeLow, (uint)Flags, Sample);
        }

        /// <summary>
        /// Fills in the Data Object's size and sample count and closes the file.
        /// </summary>
        public void EndRecording()
        {
            if (writer == null)
            {
                return;
            }

            var end = writer.BaseStream.Position;
            writer.BaseStream.Position = dataObjectPosition + 16;
            writer.Write((ulong)(end - dataObjectPosition));
            writer.Write((ulong)sampleCount);
            writer.Dispose();
            writer = null;
        }

        private static void WriteObject(BinaryWriter writer, Guid id, byte[] content)
        {
            writer.Write(id.ToByteArray());
            writer.Write((ulong)(16 + 8 + content.Length));
            writer.Write(content);
        }
    }
}
