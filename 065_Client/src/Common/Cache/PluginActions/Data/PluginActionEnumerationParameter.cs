using System.Collections.Generic;

namespace Client.Common.Cache.PluginActions.Data
{
    /// <summary>
    /// A parameter whose value is chosen from a fixed list of options.
    /// </summary>
    public class PluginActionEnumerationParameter : PluginActionParameter
    {
        public PluginActionEnumerationParameter(string id, string name, IReadOnlyList<PluginActionEnumOption> options)
            : base(id, name)
        {
            this.Options = options;
        }

        /// <summary>
        /// Gets the available enumeration parameter options.
        /// </summary>
        public IReadOnlyList<PluginActionEnumOption> Options { get; }
    }

    /// <summary>
    /// Represents a plugin action enum option.
    /// </summary>
    public class PluginActionEnumOption
    {
        /// <summary>
        /// An option pairs an id with a display name.
        /// </summary>
        public PluginActionEnumOption(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// Gets the enum option Id.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the enum option name.
        /// </summary>
        public string Name { get; }
    }
}
