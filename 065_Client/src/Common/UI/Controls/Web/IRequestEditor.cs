/*
 * Defines a single hook that prepares an IWebRequest before use.
 */
using Telvonex.Core;

namespace Client.Common.UI.Controls.Web
{
    public interface IRequestEditor
    {
        void PrepareRequest(IWebRequest request);
    }
}
