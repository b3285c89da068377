using System.Collections.Generic;
using System.Text;

namespace WindowsClientApi.UtilityClasses.Json
{
    public class JsonArray : JsonBase
    {
        public JsonArray(IEnumerable<JsonBase> items)
        {
            Items = new List<JsonBase>(items);
        }

        public IList<JsonBase> Items { get; }

        internal override void Write(StringBuilder builder, bool indented, int level)
        {
            builder.Append('[');
            for (var i = 0; i < Items.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }

                NewLine(builder, indented, level + 1);
                if (Items[i] == null)
                {
                    builder.Append("null");
                }
                else
                {
                    Items[i].Write(builder, indented, level + 1);
                }
            }

            if (Items.Count > 0)
            {
                NewLine(builder, indented, level);
            }

            builder.Append(']');
        }
    }
}
