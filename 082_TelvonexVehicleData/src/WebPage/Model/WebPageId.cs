/*
 * Holds a single optional identifier, settable after construction.
 */
namespace Telvonex.Vehicle.Data.WebPage.Model
{
    internal class WebPageId
    {
        public string? Id { get; set; }

        public WebPageId()
        {
        }
    }
}
