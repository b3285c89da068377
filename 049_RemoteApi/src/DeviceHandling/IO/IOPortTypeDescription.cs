/*
 * Maps an IOPortTypeDto value to a fixed English label through an extension method.
 */
namespace WindowsClientApi.DeviceHandling.IO;

public static class IOPortTypeDescription
{
    public static string GetDescription(this IOPortTypeDto ioPortType)
    {
        // Only Unknown, Input and Output have labels. Any other value, such as an integer cast to
        // the enum, throws ArgumentException and puts the value in the message.
        return ioPortType switch
        {
            IOPortTypeDto.Unknown => "Unknown",
            IOPortTypeDto.Input => "Input",
            IOPortTypeDto.Output => "Output",
            _ => throw new ArgumentException(@"Unknown IO port type: " + ioPortType, nameof(ioPortType))
        };
    }
}
