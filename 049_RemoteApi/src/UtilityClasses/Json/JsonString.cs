using System.Globalization;
using System.Text;

namespace WindowsClientApi.UtilityClasses.Json
{
    public class JsonString : JsonBase
    {
        private readonly string value;

        public JsonString(string value)
        {
            this.value = value;
        }

        public override string ValueAsString => value;

        internal override void Write(StringBuilder builder, bool indented, int level)
        {
            WriteQuoted(builder, value);
        }

        internal static void WriteQuoted(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (var c in text)
            {
                switch (c)
                {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            builder.Append(c);
                        }

                        break;
                }
            }

            builder.Append('"');
        }
    }
}
