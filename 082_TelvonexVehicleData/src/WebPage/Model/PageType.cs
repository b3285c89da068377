/*
 * Identifies the two license plate web pages, and is the key that IWebPageService.GetWebPageId
 * maps to a page id.
 */
namespace Telvonex.Vehicle.Data.WebPage.Model;

public enum PageType
{
    GroupConfiguration,
    ListManagement
}
