using System.Globalization;
using System.Text;

namespace WindowsClientApi.UtilityClasses.Json
{
    /// <summary>
    /// A number with a fraction or an exponent.
    /// </summary>
    public class JsonDouble : JsonBase
    {
        public JsonDouble(double value)
        {
            Value = value;
        }

        public double Value { get; }

        internal override void Write(StringBuilder builder, bool indented, int level)
        {
            builder.Append(Value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
