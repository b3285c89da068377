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
}
