/*
 * Proxy selection modes: none, manual, or IE.
 */
namespace Telvonex.Net
{
    public enum ProxyType
    {
        None,

        Manual,

        IE
    }
}
