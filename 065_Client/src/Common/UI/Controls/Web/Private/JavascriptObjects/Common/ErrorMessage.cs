/*
 * Carries a machine-readable code and a readable message for a failed call.
 */
namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;

internal class ErrorMessage
{
    public string Code { get; set; }
    public string Message { get; set; }
}
