namespace EdgeHostComponent.Models
{
    /// <summary>
    /// Interface for edge host component client operations.
    /// </summary>
    public interface IEdgeHostComponentClient
    {        
        /// <summary>
        /// Stops when the token is cancelled, so cancelling it is how the subscription is ended at
        /// shutdown.
        /// </summary>
        Task SubscribeToCloudOnboardingChannelAsync(CancellationToken ct);

        /// <summary>
        /// Takes no token, so it can be called during shutdown after the token has already been
        /// cancelled.
        /// </summary>
        Task UnsubscribeFromCloudOnboardingChannelAsync();
    }      
}
