/*
 * Maps an IOStateDto value to a fixed English label through an extension method.
 */
namespace WindowsClientApi.DeviceHandling.IO;

public static class IOStateDescription
{
    public static string GetDescription(this IOStateDto ioState)
    {
        // Four states have labels. Any other value, such as an integer cast to the enum, throws
        // ArgumentException naming the value.
        return ioState switch
        {
            IOStateDto.Unknown => "Unknown",
            IOStateDto.Active => "Active",
            IOStateDto.Inactive => "Inactive",
            IOStateDto.Changing => "Changing",
            _ => throw new ArgumentException(@"Unknown IO state: " + ioState, nameof(ioState))
        };
    }
}
