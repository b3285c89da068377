namespace Client.Common.UI.Controls.Web
{
    /// <summary>
    /// The request editor of web views that need nothing added to their requests.
    /// </summary>
    public class DefaultRequestEditor : IRequestEditor
    {
        public void PrepareRequest(IWebRequest request)
        {
        }
    }
}
