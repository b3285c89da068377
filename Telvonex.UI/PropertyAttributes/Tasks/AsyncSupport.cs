namespace Telvonex.UI.PropertyAttributes.Tasks
{
    /// <summary>
    /// How a method takes part in asynchronous flow.
    /// </summary>
    public enum AsyncSupport
    {
        Synchronous,
        Asynchronous,
    }
}
