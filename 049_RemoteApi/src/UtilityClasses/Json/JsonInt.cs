using System.Globalization;
using System.Text;

namespace WindowsClientApi.UtilityClasses.Json
{
    /// <summary>
    /// An integer number.
    /// </summary>
    public class JsonInt : JsonBase
    {
        public JsonInt(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public override int? ValueAsInt => Value >= int.MinValue && Value <= int.MaxValue ? (int)Value : (int?)null;

        internal override void Write(StringBuilder builder, bool indented, int level)
        {
            builder.Append(Value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
