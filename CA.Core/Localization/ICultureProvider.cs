using System.Globalization;

namespace CA.Core.Localization
{
    public interface ICultureProvider
    {
        CultureInfo UICulture { get; }
    }
}
