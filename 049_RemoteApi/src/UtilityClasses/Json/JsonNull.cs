using System.Text;

namespace WindowsClientApi.UtilityClasses.Json
{
    public class JsonNull : JsonBase
    {
        internal override void Write(StringBuilder builder, bool indented, int level)
        {
            builder.Append("null");
        }
    }
}
