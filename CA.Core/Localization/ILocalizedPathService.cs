namespace CA.Core.Localization
{
    /// <summary>
    /// Folders of the program's localized resources: the one of the activated language, and the one of the default
    /// language to fall back to.
    /// </summary>
    public interface ILocalizedPathService
    {
        /// <summary>
        /// e.g. "C:\App\de-DE".
        /// </summary>
        string ResourcePath { get; }

        /// <summary>
        /// e.g. "C:\App\en-US".
        /// </summary>
        string FallbackResourcePath { get; }
    }
}
