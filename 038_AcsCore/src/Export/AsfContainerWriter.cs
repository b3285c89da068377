/*
 * Writes media to an ASF file. An Asf.AsfWriter is opened on the target path with the export
 * attributes and optional signature settings, and a MediaTypeConversionFilter is placed in front
 * of it. The caller's download delegate then pushes frames into that filter until the delegate
 * completes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace AcsCore.Export
{
  public class AsfContainerWriter : IMediaContainerWriter
  {
    private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
    private readonly TelvonexExportAttributes asfAttributes;
    private readonly Asf.AsfDigitalSignatureAttributes digitalSignatureAttributes;

    public AsfContainerWriter(
      ITelvonexMediaTypeService telvonexMediaTypeService, TelvonexExportAttributes asfAttributes,
      Asf.AsfDigitalSignatureAttributes digitalSignatureAttributes = null)
    {
      this.telvonexMediaTypeService = telvonexMediaTypeService;
      this.asfAttributes = asfAttributes;
      this.digitalSignatureAttributes = digitalSignatureAttributes;
    }

    public async Task WriteContainerAsync(
      string filePath, Func<IWriteFilter<MediaFrame>, CancellationToken, Task> downloadAction, CancellationToken ct)
    {
      var asfWriter = new Asf.AsfWriter(
        telvonexMediaTypeService, filePath, asfAttributes, digitalSignatureAttributes);

      // The delegate only sees the conversion filter, and frames reach the ASF writer through its
      // Output, so the filter must be wired up before the download starts.
      MediaTypeConversionFilter conversion = new MediaTypeConversionFilter(DirectShowMediaSubtype.MediaSample2, DirectShowMediaSubtype.XmlPackets2)
      {
        Output = asfWriter
      };

      await downloadAction(conversion, ct);
    }
  }
}
