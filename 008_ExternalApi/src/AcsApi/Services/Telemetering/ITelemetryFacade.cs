using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Common;
using ExternalApi.AcsApi.Services.Telemetering.Dtos;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.Telemetering
{
    /// <summary>
    /// ACS external API operations related to telemetry.
    /// </summary>
    [ServiceContract]
    public interface ITelemetryFacade
    {
        /// <summary>
        /// Gets the telemetry settings of the server. Call <see cref="ITelemeteringService.SetTelemetrySettingsAsync"/> to update the telemetry settings.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.3.
        /// </remarks>
        /// <returns>The server telemetry settings.</returns>
        [HttpGet]
        [HttpPost]
        Task<TelemetrySettingsDto> GetServerTelemetrySettingsAsync();
    }
}
