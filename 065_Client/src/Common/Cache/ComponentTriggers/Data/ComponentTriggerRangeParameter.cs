/*
 * Trigger parameter taking an integer within optional bounds. A null Min, Max or DefaultValue
 * holds no bound or default.
 */
namespace Client.Common.Cache.ComponentTriggers.Data
{
    public class ComponentTriggerRangeParameter : ComponentTriggerParameterBase
	{
		public ComponentTriggerRangeParameter(string id, string name, int orderIndex, int? min, int? max, int? defaultValue)
			: base(id, name, orderIndex)
		{
			this.Min = min;
			this.Max = max;
			this.DefaultValue = defaultValue;
		}

		public int? Min { get; }
		public int? Max { get; }
		public int? DefaultValue { get; }
	}
}
