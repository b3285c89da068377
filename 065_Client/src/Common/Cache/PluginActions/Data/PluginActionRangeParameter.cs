namespace Client.Common.Cache.PluginActions.Data
{
    /// <summary>
    /// A numeric parameter; a null bound means that side is open.
    /// </summary>
    public class PluginActionRangeParameter : PluginActionParameter
    {
        public PluginActionRangeParameter(string id, string name, int? min, int? max)
            : base(id, name)
        {
            this.Min = min;
            this.Max = max;
        }

        /// <summary>
        /// Gets the min value of this range parameter.
        /// </summary>
        public int? Min { get; }

        /// <summary>
        /// Gets the max value of this range parameter.
        /// </summary>
        public int? Max { get; }
    }
}
