using System.Globalization;

namespace CA.Core.Localization.Private
{
    internal class CultureProvider : ICultureProvider
    {
        public CultureInfo UICulture => CultureInfo.CurrentUICulture;
    }
}
