/*
 * Adds the client configuration sheet to the report as two files, ClientConfigurationSheet.xml and
 * ClientConfigurationSheet.html. A fresh sheet is taken from the provider and its XML is generated
 * once. That same string is both saved and converted to HTML, so both files describe one snapshot.
 */
namespace Client.Application.DiagnosticsReport.Private.Process.Plugins
{
  using System;
  using System.IO;
  using System.Threading;
  using System.Threading.Tasks;
  using Telvonex.SystemReport;
  using Telvonex.SystemReport.Utilities;
  using CA.Core.SystemReport.Attributes;

  [ClientInformation]
  internal class ClientConfigurationSheetPlugin : ISystemReportPlugin
  {
    private const string ClientConfigurationSheet = "ClientConfigurationSheet";

    private readonly Func<ClientConfigurationSheet> clientConfigurationSheetProvider;
    private readonly IFileSystemOperations fileSystemOperations;

    public ClientConfigurationSheetPlugin(Func<ClientConfigurationSheet> clientConfigurationSheetProvider, IFileSystemOperations fileSystemOperations)
    {
      this.clientConfigurationSheetProvider = clientConfigurationSheetProvider;
      this.fileSystemOperations = fileSystemOperations;
    }

    public async Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
    {
      var clientConfigurationSheet = this.clientConfigurationSheetProvider();
      var clientSheetPath = Path.Combine(reportParameters.DestinationFolder, ClientConfigurationSheet);
      // ChangeExtension appends the extension to the extensionless base name, e.g.
      // folder\ClientConfigurationSheet becomes folder\ClientConfigurationSheet.xml.
      var xmlFilePath = Path.ChangeExtension(clientSheetPath, "xml");
      var htmlFilePath = Path.ChangeExtension(clientSheetPath, "html");

      var xmlString = await clientConfigurationSheet.GenerateXmlAsync();
      var htmlString = clientConfigurationSheet.ConvertToHtml(xmlString);

      // Neither the sheet generation nor the two writes take the token, so cancellation has no
      // effect inside this method.
      this.fileSystemOperations.TryCreateTextFile(xmlFilePath, xmlString);
      this.fileSystemOperations.TryCreateTextFile(htmlFilePath, htmlString);
    }
  }
}
