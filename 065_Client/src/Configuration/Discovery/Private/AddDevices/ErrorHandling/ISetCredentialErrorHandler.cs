namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// The error handler for setting credentials.
    /// </summary>
    internal interface ISetCredentialErrorHandler : IErrorHandler
    {
    }
}
