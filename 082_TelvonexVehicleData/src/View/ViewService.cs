/*
 * Loads the list of views with a GET request and parses the JSON body; unlike the permission
 * lookup, nothing is cached, so each call goes to the network.
 */
namespace Telvonex.Vehicle.Data.View;

using System.Threading.Tasks;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Communication;
using Telvonex.Vehicle.Data.Telemetry;
using Telvonex.Vehicle.Data.Telemetry.Model;
using Microsoft.Extensions.Logging;

public class ViewService : IViewService
{
    private readonly ITelvonexHttpClientFactory httpClientFactory;
    private readonly ILogger logger;

    private readonly TelemetryData telemetryData;

    public ViewService(ITelvonexHttpClientFactory httpClientFactory, ILogger<ViewService> logger, TelemetryData telemetryData)
    {
        this.httpClientFactory = httpClientFactory;
        this.logger = logger;

        this.telemetryData = telemetryData;
    }

    public async Task<Model.Views> GetViewsAsync(CancellationToken ct)
    {
        var responseBody = await this.httpClientFactory.GetAsync(StringConstants.GetViewFacadeUrl, ct);

        // An empty or missing body skips parsing.
        if (!string.IsNullOrEmpty(responseBody))
        {
            // The callback receives the raw text and the exception; it logs the text and records
            // the error in telemetry.
            return responseBody.FromJson<Model.Views>((s, e) =>
            {
                this.logger.LogError("GetViewsAsync-" + s);
                this.telemetryData.AddOrUpdateTelemetryErrors(e.Message, e.StackTrace);
            });
        }

        // Callers get an empty list rather than null when nothing came back.
        return new(new List<Model.View>());
    }
}
