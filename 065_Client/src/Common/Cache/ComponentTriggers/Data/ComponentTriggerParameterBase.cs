/*
 * Common shape of a trigger parameter: id, display name and OrderIndex, the key Converter sorts
 * parameters by. Subclasses add the type-specific data.
 */
using System.Runtime.Serialization;

namespace Client.Common.Cache.ComponentTriggers.Data
{
    public abstract class ComponentTriggerParameterBase
	{
		protected ComponentTriggerParameterBase(string id, string name, int orderIndex)
		{
			this.Id = id;
			this.Name = name;
			this.OrderIndex = orderIndex;
		}

		[DataMember]
		public string Name { get; }

		[DataMember]
		public string Id { get; }

		[DataMember]
		public int OrderIndex { get; }
	}
}
