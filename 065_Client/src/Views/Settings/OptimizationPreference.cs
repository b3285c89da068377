namespace Client.Views.Settings;

/// <summary>
/// An enumeration specifying whether bandwidth or video quality shall be optimized 
/// should multiple streams be requested from a server and the client is running into the
/// default limit of maximum 6 connections per domain.
/// 
/// Bandwidth - streaming requests to the server will share connections with remote recordings.
/// Quality - remote recordings will share connections with streaming requests.
/// </summary>
public enum OptimizationPreference
{
    /// <summary>
    /// Values are explicit because the setting is persisted.
    /// </summary>
    Bandwidth = 0,
    Quality = 1
}
