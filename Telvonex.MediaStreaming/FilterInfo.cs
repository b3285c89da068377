using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Describes one filter of a chain (name, instance, properties) and the filters it feeds.
    /// </summary>
    public class FilterInfo
    {
        public FilterInfo(string name, int instanceId, params FilterInfo[] children)
            : this(name, instanceId, null, children)
        {
        }

        public FilterInfo(string name, int instanceId, IDictionary<string, string> properties, params FilterInfo[] children)
        {
            this.Name = name;
            this.InstanceId = instanceId;
            this.Properties = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties);
            this.Children = (children ?? new FilterInfo[0]).Where(c => c != null).ToList();
        }

        public string Name { get; }

        public int InstanceId { get; }

        public IReadOnlyDictionary<string, string> Properties { get; }

        public IReadOnlyList<FilterInfo> Children { get; }

        /// <summary>
        /// A hash of the chain's shape (filter names and properties, not instances).
        /// </summary>
        public int GetFilterChainHash()
        {
            unchecked
            {
                var hash = 17;
                foreach (var c in this.Name ?? string.Empty)
                {
                    hash = hash * 31 + c;
                }

                foreach (var property in this.Properties.OrderBy(p => p.Key, StringComparer.Ordinal))
                {
                    foreach (var c in property.Key + "=" + property.Value)
                    {
                        hash = hash * 31 + c;
                    }
                }

                foreach (var child in this.Children)
                {
                    hash = hash * 31 + child.GetFilterChainHash();
                }

                return hash;
            }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            this.Append(builder, 0);
            return builder.ToString();
        }

        private void Append(StringBuilder builder, int depth)
        {
            builder.Append(' ', depth * 2).Append(this.Name);
            if (this.Properties.Count > 0)
            {
                builder.Append(" (").Append(string.Join(", ", this.Properties.Select(p => p.Key + "=" + p.Value))).Append(')');
            }

            builder.AppendLine();
            foreach (var child in this.Children)
            {
                child.Append(builder, depth + 1);
            }
        }
    }
}
