/*
 * Holds the settings for one serial request-response exchange, with defaults of 9600 baud, 5000 ms
 * timeouts and a carriage-return line terminator.
 */
namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.UsbBridge;

internal class ComConfig
{
    /// <summary>
    /// Has no real default, so callers must assign it before the port is opened.
    /// </summary>
    public string PortName
    {
        get;
        set;
    } = default!;

    public int BaudRate
    {
        get;
        set;
    } = 9600;

    public int ReadTimeoutMs
    {
        get;
        set;
    } = 5000;

    public int WriteTimeoutMs
    {
        get;
        set;
    } = 5000;

    public string LineTerminator
    {
        get;
        set;
    } = "\r";
}
