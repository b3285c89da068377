namespace CA.Core.Properties
{
    /// <summary>
    /// The static form of <see cref="ResourceStringExtensions.FormatUI"/>, for callers that import it with
    /// `using static` or call it by class name.
    /// </summary>
    public static class ResourcesExtension
    {
        public static string FormatUI(string format, params object[] args)
        {
            return format.FormatUI(args);
        }
    }
}
