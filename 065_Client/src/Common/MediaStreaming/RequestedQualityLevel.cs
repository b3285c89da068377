/*
 * Stream quality choices: three fixed tiers, highest available, and external.
 */
namespace Client.Common.MediaStreaming
{
    public enum RequestedQualityLevel
    {
        High,
        Medium,
        Low,
        HighestAvailable,
        External,
    }
}
