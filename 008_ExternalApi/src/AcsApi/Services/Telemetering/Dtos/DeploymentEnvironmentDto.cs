namespace ExternalApi.AcsApi.Services.Telemetering.Dtos
{
    /// <summary>
    /// Deployment type of system
    /// </summary>
    public enum DeploymentEnvironmentDto
    {
        /// <summary>Production environment.</summary>
        Production,
        /// <summary>Development environment.</summary>
        Development,
        /// <summary>Testing environment.</summary>
        Testing
    }
}
