// Stands in for the streaming engine's Matroska container writer (not to be had): writes the frames in the plain
// container described in FrameContainerFile, tagged "MKV ", with the export attributes as its attribute text
// (one "name=value" line each, times as ISO 8601 UTC).
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.MediaStreaming;

namespace AcsCore.Export
{
    public class MatroskaContainerWriter : IMediaContainerWriter
    {
        private readonly TelvonexExportAttributes exportAttributes;

        public MatroskaContainerWriter(TelvonexExportAttributes exportAttributes)
        {
            this.exportAttributes = exportAttributes;
        }

        public Task WriteContainerAsync(
            string filePath, Func<IWriteFilter<MediaFrame>, CancellationToken, Task> downloadAction, CancellationToken ct)
        {
            return FrameContainerFile.WriteAsync(filePath, "MKV ", GetAttributeText(), downloadAction, ct);
        }

        private string GetAttributeText()
        {
            if (exportAttributes == null)
            {
                return null;
            }

            var text = new StringBuilder();
            text.Append("CameraId=").Append(exportAttributes.CameraId).Append('\n');
            text.Append("CameraName=").Append(exportAttributes.CameraName).Append('\n');
            text.Append("StartTime=").Append(exportAttributes.StartTime.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture)).Append('\n');
            text.Append("StopTime=").Append(exportAttributes.StopTime.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture)).Append('\n');
            text.Append("Notes=").Append(exportAttributes.Notes).Append('\n');
            return text.ToString();
        }
    }
}
