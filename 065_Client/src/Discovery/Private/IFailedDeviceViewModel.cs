namespace Client.Discovery.Private
{
    using Client.Configuration.Discovery.Private.AddDevices.Wizard.Result;

    /// <summary>
    /// What callers use of <see cref="FailedDeviceViewModel"/>.
    /// </summary>
    public interface IFailedDeviceViewModel
    {
        string Name { get; }

        string IpAddress { get; }

        string MacAddress { get; }

        string Model { get; }

        ResultType ResultType { get; set; }

        string Reason { get; }
    }
}
