/*
 * Declares a factory that creates export providers for PDF or TXT output.
 */
namespace Client.Recordings.ExternalData.Private
{
    internal interface IExternalDataExportProviderFactory
    {
        IExternalDataExportProvider CreatePdfProvider();
        IExternalDataExportProvider CreateTxtProvider();
    }
}
