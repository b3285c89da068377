/*
 * Carries a flag for sharing anonymous data, session and user ids, and the deployment environment,
 * all fixed at construction.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ExternalApi.AcsApi.Services.Telemetering.Dtos
{
    public class TelemetrySettingsDto
    {
        public TelemetrySettingsDto(bool mayShareAnonymousData, string sessionId, string userId, DeploymentEnvironmentDto deploymentEnvironment)
        {
            MayShareAnonymousData = mayShareAnonymousData;
            SessionId = sessionId;
            UserId = userId;
            DeploymentEnvironment = deploymentEnvironment;
        }

        public bool MayShareAnonymousData { get; }
        public string SessionId { get; }
        public string UserId { get; }

        /// <summary>
        /// Writes the enum as its declared name, left unchanged by DefaultNamingStrategy; the false
        /// argument makes reading reject plain integer values.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter), typeof(DefaultNamingStrategy), new object[] { }, false)]
        public DeploymentEnvironmentDto DeploymentEnvironment { get; }
    }
}
