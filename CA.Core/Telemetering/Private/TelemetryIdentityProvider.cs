using System;

namespace CA.Core.Telemetering.Private
{
    /// <summary>
    /// The user id stored by the telemetry registry settings (a new one is stored when there is none) and a session
    /// id made once per run.
    /// </summary>
    internal class TelemetryIdentityProvider : ITelemetryIdentityProvider
    {
        private static readonly string SessionId = Guid.NewGuid().ToString();

        private readonly ITelemetryRegistryIO registryIO;

        public TelemetryIdentityProvider(ITelemetryRegistryIO registryIO)
        {
            this.registryIO = registryIO;
        }

        public string GetUserId()
        {
            var userId = registryIO.GetUserId();
            if (string.IsNullOrEmpty(userId))
            {
                userId = Guid.NewGuid().ToString();
                registryIO.SetUserId(userId);
            }

            return userId;
        }

        public string GetSessionId()
        {
            return SessionId;
        }
    }
}
