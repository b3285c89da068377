namespace Client.Common
{
    /// <summary>
    /// Product names shown in the user interface.
    /// </summary>
    public interface IProductNames
    {
        string ClientProductName { get; }

        string ServerProductName { get; }
    }
}
