using System;

namespace Client.Properties;

public static class ResourcesExtension
{
    /// <summary>
    /// Doubles each underscore, so "A_B" becomes "A__B" and WPF shows a literal underscore instead
    /// of an access key.
    /// </summary>
    public static string ShowUnderscores(this string text)
    {
        return text.Replace("_", "__", StringComparison.Ordinal);
    }

    /// <summary>
    /// The format with its arguments filled in for showing in the user interface (current UI culture), as
    /// CA.Core's ResourceStringExtensions.FormatUI does; not an extension, so it doesn't compete with that one.
    /// </summary>
    public static string FormatUI(string format, params object[] args)
    {
        return CA.Core.Properties.ResourceStringExtensions.FormatUI(format, args);
    }
}
