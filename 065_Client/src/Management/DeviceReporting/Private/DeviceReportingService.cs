/*
 * Builds device reports by asking the reporting facade for data on the given devices and turning
 * the results into CSV through an exporter made for a chosen culture. Reports saved to a file use
 * the current UI culture for texts, while string reports always use en-US. Calls with an owner run
 * the server request under a progress dialog with telemetry and treat a null result as
 * cancellation. The owner-less string overload skips the dialog and uses the caller's cancellation
 * token. Facade failures are wrapped in DeviceReportingException.
 */
using System.Globalization;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;
using CA.Core.ApplicationSettings;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;
using WindowsClientApi.Services.DeviceReporting;

namespace Client.Management.DeviceReporting.Private;

[SingleInstance]
internal class DeviceReportingService : IDeviceReportingService
{
    private const string EnglishCulture = "en-US";
    private readonly IDeviceReportingFacade deviceReportingFacade;
    private readonly IProgressService progressService;
    /// <summary>
    /// Builds an exporter for a given resource culture; a new one is requested for every export.
    /// </summary>
    private readonly Func<CultureInfo, ICsvFileExporter> exportToCsvFileProvider;
    private readonly IProductInformation productInformation;

    public DeviceReportingService(IDeviceReportingFacade deviceReportingFacade, IProgressService progressService, Func<CultureInfo, ICsvFileExporter> exportToCsvFileProvider, IProductInformation productInformation)
    {
        this.deviceReportingFacade = deviceReportingFacade;
        this.progressService = progressService;
        this.exportToCsvFileProvider = exportToCsvFileProvider;
        this.productInformation = productInformation;
    }

    public async Task CreateReportAsync(IViewModelBase owner, string path, IList<IdDto> deviceIds, IList<InformationType> informationTypes)
    {
        IEnumerable<DeviceReportDataDto> responses = await CreateReportOnServersAsync(owner, deviceIds, informationTypes);
        // With no device ids the response list is empty, so the file gets only the header row.
        exportToCsvFileProvider(CultureInfo.CurrentUICulture).Export(informationTypes, responses, path);
    }

    /// <summary>
    /// Create the report with the information types specified in the order.
    /// </summary>
    /// <param name="owner">Owner of this operation. Will be used to for example cancel the progress dialog if this view model is closed.</param>
    /// <param name="path">The path to the file.</param>
    /// <param name="deviceIds">Id of the devices to get information from.</param>
    /// <param name="order">New order for the information types.</param>
    public Task CreateReportWithOrderAsync(IViewModelBase owner, string path, IList<IdDto> deviceIds, IReadOnlyList<InformationType> order)
    {
        // Types missing from order get index -1 and, because OrderBy is stable, come first in enum
        // order; e.g. order [Name, Mac] puts every other type first, then Name, then Mac.
        var informationTypes = GetDefaultInformationTypes().OrderBy(t => order.ToList().IndexOf(t)).ToList();
        return CreateReportAsync(owner, path, deviceIds, informationTypes);
    }

    public async Task<string> CreateReportAsStringAsync(IViewModelBase owner, IList<IdDto> deviceIds, IList<InformationType> informationTypes)
    {
        IEnumerable<DeviceReportDataDto> deviceReportDataDtos = await CreateReportOnServersAsync(owner, deviceIds, informationTypes);

        // Resource texts are fixed to en-US, but the separator still follows the current culture
        // inside the exporter.
        return exportToCsvFileProvider(CultureInfo.GetCultureInfo(EnglishCulture)).ExportAsString(informationTypes, deviceReportDataDtos);
    }

    public Task<string> CreateReportAsStringAsync(IViewModelBase owner, IList<IdDto> deviceIds)
    {
        return CreateReportAsStringAsync(owner, deviceIds, GetDefaultInformationTypes());
    }

    /// <summary>
    /// Without an owner no progress dialog is shown, and an empty or null id list returns an empty
    /// string without contacting servers.
    /// </summary>
    public async Task<string> CreateReportAsStringAsync(IList<IdDto> deviceIds, CancellationToken ct)
    {
        if (deviceIds == null || deviceIds.Count == 0)
        {
            return string.Empty;
        }

        IEnumerable<DeviceReportDataDto> deviceReportDataDtos = await CreateReportOnServerAsync(deviceIds, GetDefaultInformationTypes(), ct);

        return exportToCsvFileProvider(CultureInfo.GetCultureInfo(EnglishCulture)).ExportAsString(GetDefaultInformationTypes(), deviceReportDataDtos);
    }

    private async Task<IEnumerable<DeviceReportDataDto>> CreateReportOnServersAsync(IViewModelBase owner, IList<IdDto> deviceIds, IList<InformationType> informationTypes)
    {
        if (deviceIds == null || deviceIds.Count == 0)
        {
            return new List<DeviceReportDataDto>();
        }

        var responses = await progressService.ShowProgressWithTelemetryAsync(
            owner,
            async (model, ct) =>
            {
                model.Title = Resources.SaveDeviceReport_Title;
                model.Message = Resources.DeviceReporting_Creating;

                return await CreateReportOnServerAsync(deviceIds, informationTypes, ct);
            },
            UserInteractionTelemetryResources.CreatingDeviceReport
        );

        // The progress service yields null when the operation was cancelled, which is surfaced as
        // an exception rather than an empty report.
        if (responses == null)
        {
            // Cancelled
            throw new DeviceReportingException(wasCanceled: true);
        }

        return responses;
    }

    private async Task<IList<DeviceReportDataDto>> CreateReportOnServerAsync(IList<IdDto> deviceIds, IList<InformationType> informationTypes, CancellationToken ct)
    {
        try
        {
            return await deviceReportingFacade.CreateReportAsync(deviceIds, informationTypes, ct);
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            throw new DeviceReportingException("Could not get data from servers.", exception);
        }
    }

    private IList<InformationType> GetDefaultInformationTypes()
    {
        // The exclusion set is empty, so every InformationType value is returned, including the
        // two the exporter later drops.
        ISet<InformationType> unsupportedTypes = new HashSet<InformationType>();
        return Enum.GetValues<InformationType>().Except(unsupportedTypes).ToList();
    }
}
