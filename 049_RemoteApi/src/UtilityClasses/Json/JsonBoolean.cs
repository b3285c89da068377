using System.Text;

namespace WindowsClientApi.UtilityClasses.Json
{
    public class JsonBoolean : JsonBase
    {
        private readonly bool value;

        public JsonBoolean(bool value)
        {
            this.value = value;
        }

        public override bool? ValueAsBool => value;

        internal override void Write(StringBuilder builder, bool indented, int level)
        {
            builder.Append(value ? "true" : "false");
        }
    }
}
