#if NETFRAMEWORK
// Stands in for System.Text.CompositeFormat (.NET 8) on net48, for StartupService and ThemeService:
// Parse keeps the format string, and string.Format takes it through the conversion to string.
namespace System.Text
{
    internal sealed class CompositeFormat
    {
        private CompositeFormat(string format)
        {
            Format = format;
        }

        public string Format { get; }

        public static CompositeFormat Parse(string format) => new CompositeFormat(format ?? throw new ArgumentNullException(nameof(format)));

        public static implicit operator string(CompositeFormat compositeFormat) => compositeFormat.Format;
    }
}
#endif
