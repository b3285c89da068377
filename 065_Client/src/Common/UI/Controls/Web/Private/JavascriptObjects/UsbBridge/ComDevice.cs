/*
 * Describes one serial port found on the machine and reads the vendor and product IDs out of its
 * Plug and Play device ID, ignoring case.
 */
using System.Text.RegularExpressions;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;

internal class ComDevice
{
    private static readonly Regex PidRegex = new(@"PID_([0-9A-F]{4})", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    private static readonly Regex VidRegex = new(@"VID_([0-9A-F]{4})", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    public string Description
    {
        get;
        set;
    } = string.Empty;

    public string Name
    {
        get;
        set;
    } = string.Empty;

    public string PnpDeviceId
    {
        get;
        set;
    } = string.Empty;

    public string PortName
    {
        get;
        set;
    } = string.Empty;

    /// <summary>
    /// Returns the whole match with its prefix, so "USB\VID_1234&amp;PID_ABCD" yields "PID_ABCD".
    /// With no match it returns an empty string.
    /// </summary>
    public string ProductId => PidRegex.Match(this.PnpDeviceId).Value;

    public string VendorId => VidRegex.Match(this.PnpDeviceId).Value;
}
