/*
 * Trigger parameter whose value is picked from a fixed list of options. DefaultOptionId is null
 * when no default is given; otherwise it holds an option id.
 */
using System.Collections.Generic;

namespace Client.Common.Cache.ComponentTriggers.Data
{
    public class ComponentTriggerEnumerationParameter : ComponentTriggerParameterBase
	{
		public ComponentTriggerEnumerationParameter(string id, string name, int orderIndex, IReadOnlyList<ComponentTriggerEnumOption> options, string? defaultOptionId = null)
			: base(id, name, orderIndex)
		{
			Options = options;
			DefaultOptionId = defaultOptionId;
		}

		public IReadOnlyList<ComponentTriggerEnumOption> Options { get; }
		public string? DefaultOptionId { get; }

	}
}
