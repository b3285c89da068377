namespace Telvonex.UI
{
    /// <summary>
    /// A view or view model that names the help page to open for it.
    /// </summary>
    public interface IHelpSource
    {
        string HelpIdentifier { get; }
    }
}
