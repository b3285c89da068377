using System.Collections.Generic;
using System.Text;

namespace WindowsClientApi.UtilityClasses.Json
{
    /// <summary>
    /// A JSON object; members keep the order they were added in.
    /// </summary>
    public class JsonDict : JsonBase
    {
        private readonly List<KeyValuePair<string, JsonBase>> members = new List<KeyValuePair<string, JsonBase>>();
        private readonly Dictionary<string, JsonBase> byKey = new Dictionary<string, JsonBase>();

        /// <summary>
        /// False (and nothing added) when the key is there already.
        /// </summary>
        public bool TryAdd(string key, JsonBase value)
        {
            if (byKey.ContainsKey(key))
            {
                return false;
            }

            byKey.Add(key, value);
            members.Add(new KeyValuePair<string, JsonBase>(key, value));
            return true;
        }

        public override JsonBase this[string key] => key != null && byKey.TryGetValue(key, out var value) ? value : null;

        public IEnumerable<KeyValuePair<string, JsonBase>> Members => members;

        internal override void Write(StringBuilder builder, bool indented, int level)
        {
            builder.Append('{');
            for (var i = 0; i < members.Count; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }

                NewLine(builder, indented, level + 1);
                JsonString.WriteQuoted(builder, members[i].Key);
                builder.Append(indented ? ": " : ":");
                if (members[i].Value == null)
                {
                    builder.Append("null");
                }
                else
                {
                    members[i].Value.Write(builder, indented, level + 1);
                }
            }

            if (members.Count > 0)
            {
                NewLine(builder, indented, level);
            }

            builder.Append('}');
        }
    }
}
