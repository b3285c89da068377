namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// The error handler for adding a device by address.
    /// </summary>
    internal interface IAddDeviceManuallyErrorHandler : IErrorHandler
    {
    }
}
