/*
 * Makes external data export providers from the services it receives at construction. Each call
 * returns a new provider: the PDF one gets the two PDF services, and the text one gets the server
 * information service.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Recordings.ExternalData.Private.Pdf;

namespace Client.Recordings.ExternalData.Private
{
    class ExternalDataExportProviderFactory : IExternalDataExportProviderFactory
    {
        readonly IServerInformationService serverInformationService;
        readonly IExternalDataPdfService externalDataPdfService;
        readonly IPdfCreatorService pdfCreatorService;


        public ExternalDataExportProviderFactory(IServerInformationService serverInformationService, IExternalDataPdfService externalDataPdfService, IPdfCreatorService pdfCreatorService)
        {
            this.serverInformationService = serverInformationService;
            this.externalDataPdfService = externalDataPdfService;
            this.pdfCreatorService = pdfCreatorService;
        }

        public IExternalDataExportProvider CreatePdfProvider()
        {
            return new ExternalDataExportPdfProvider(externalDataPdfService, pdfCreatorService);
        }

        /// <summary>
        /// The text provider uses the server information to decide whether to write a server
        /// column.
        /// </summary>
        public IExternalDataExportProvider CreateTxtProvider()
        {
            return new ExternalDataExportTxtProvider(serverInformationService);
        }
    }
}
