/*
 * Envelope returned by bridge methods: Success, plus either Data or an Error.
 */
namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;

internal class JsResult<TData>
{
    public bool Success { get; set; }
    public TData Data { get; set; }
    public ErrorMessage Error { get; set; }
}
