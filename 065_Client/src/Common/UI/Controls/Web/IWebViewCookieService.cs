/*
 * Defines a registry of IAcsWebBrowser instances, with one call that deletes all cookies.
 */
namespace Client.Common.UI.Controls.Web;

public interface IWebViewCookieService
{
    void Register(IAcsWebBrowser browser);

    void Unregister(IAcsWebBrowser browser);

    void DeleteAllCookies();
}
