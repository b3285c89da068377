namespace Client.Common.Cache.PluginActions.Data
{
    /// <summary>
    /// A plugin action parameter.
    /// <remarks>Not thread safe to modify</remarks>
    /// </summary >
    public abstract class PluginActionParameter
    {
        /// <summary>
        /// Base for typed plugin action parameters; id and name are fixed once it is built.
        /// </summary>
        protected PluginActionParameter(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// Gets the parameter id.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the parameter name.
        /// </summary>
        public string Name { get; }
    }
}
