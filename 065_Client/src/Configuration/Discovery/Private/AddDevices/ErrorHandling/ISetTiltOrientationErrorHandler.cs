namespace Client.Configuration.Discovery.Private.AddDevices.ErrorHandling
{
    /// <summary>
    /// The error handler for setting the tilt orientation.
    /// </summary>
    internal interface ISetTiltOrientationErrorHandler : IErrorHandler
    {
    }
}
