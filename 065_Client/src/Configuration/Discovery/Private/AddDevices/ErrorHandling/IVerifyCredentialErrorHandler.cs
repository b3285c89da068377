namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// The error handler for verifying credentials.
    /// </summary>
    internal interface IVerifyCredentialErrorHandler : IErrorHandler
    {
    }
}
