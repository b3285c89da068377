using System.Windows.Input;

namespace Telvonex.UI.Extensions
{
    /// <summary>
    /// Application wide commands views raise for their host: a request (its parameter names what is asked, e.g. a
    /// region name) routed up from the view to whoever handles it.
    /// </summary>
    public static class AppServices
    {
        public static readonly RoutedCommand RaiseRequestEvent = new RoutedCommand(nameof(RaiseRequestEvent), typeof(AppServices));
    }
}
