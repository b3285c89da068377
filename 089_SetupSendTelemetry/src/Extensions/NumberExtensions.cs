namespace Setup.SendTelemetry.Extensions;

internal static class NumberExtensions
{
    /// <summary>
    /// 1 MB = 1024 * 1024 bytes; e.g. 5,242,880 gives 5.
    /// </summary>
    public static double ConvertBytesToMegabytes(this long bytes) => bytes / 1024d / 1024d;
}
