/*
 * Runs an export of external data results by choosing a provider from the target file's extension
 * and handing the whole job to it. After an export, AskOpenExportFolder offers to open the folder
 * that holds the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.OS;
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Recordings.ExternalData.Private
{
    class ExternalDataExporter : IExternalDataExporter
    {
        const string PdfFileExtension = ".pdf";

        readonly IExternalDataExportProviderFactory externalDataExportProviderFactory;
        readonly IViewService viewService;

        public ExternalDataExporter(IViewService viewService, IExternalDataExportProviderFactory externalDataExportProviderFactory)
        {
            this.viewService = viewService;
            this.externalDataExportProviderFactory = externalDataExportProviderFactory;
        }

        public void AskOpenExportFolder(Window owner, string path)
        {
            var dialogResult = viewService.ShowMessageBoxWithTelemetry(owner,
                                                     Resources.Export_ExportFinished,
                                                     Resources.Export,
                                                     MessageBoxButton.YesNo,
                                                     MessageBoxImage.Information,
                                                     UserInteractionTelemetryResources.BrowseTargetExportFolder);

            if (dialogResult == MessageBoxResult.Yes)
                ShellProcess.Start(Path.GetDirectoryName(path), owner, Resources.FailedBrowsing, Resources.Export);
        }

        public Task ExportDataListAsync(string path, IReadOnlyList<ColumnDescriptor> headers, IReadOnlyList<ExternalDataResultModel> externalDataList, CancellationToken ct)
        {
            // Null arguments are rejected before a provider is created.
            Parameter.RequiresNotNull(path);
            Parameter.RequiresNotNull(headers);
            Parameter.RequiresNotNull(externalDataList);

            // Example: "report.PDF" matches because case is ignored. Any other extension, or none,
            // such as ".csv" or ".txt", goes to the text provider.
            var provider = string.Equals(Path.GetExtension(path), PdfFileExtension, StringComparison.InvariantCultureIgnoreCase) ? 
                externalDataExportProviderFactory.CreatePdfProvider() :
                externalDataExportProviderFactory.CreateTxtProvider();

            return provider.ExportDataAsync(path, headers, externalDataList, ct);
        }
    }
}
