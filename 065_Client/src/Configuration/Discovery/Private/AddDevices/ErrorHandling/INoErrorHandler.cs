namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// The error handler for the scanning scenarios, which show nothing.
    /// </summary>
    internal interface INoErrorHandler : IErrorHandler
    {
    }
}
