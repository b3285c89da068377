namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// What application data (metadata/events) a stream asks the camera for.
    /// </summary>
    public class ApplicationDataConfiguration
    {
        public ApplicationDataConfiguration(ApplicationDataFormat applicationDataFormat, string subscriptionFilters)
        {
            this.ApplicationDataFormat = applicationDataFormat;
            this.SubscriptionFilters = subscriptionFilters ?? string.Empty;
        }

        public ApplicationDataFormat ApplicationDataFormat { get; }

        /// <summary>
        /// Query string parameters appended to the metadata URL as they are.
        /// </summary>
        public string SubscriptionFilters { get; }
    }
}
