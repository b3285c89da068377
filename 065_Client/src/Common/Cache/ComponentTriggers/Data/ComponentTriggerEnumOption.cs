/*
 * One selectable choice of an enumeration trigger parameter, holding its id and display name.
 */
namespace Client.Common.Cache.ComponentTriggers.Data
{
    public class ComponentTriggerEnumOption
	{
		public ComponentTriggerEnumOption(string id, string name)
		{
			Id = id;
			Name = name;
		}

		public string Id { get; }
		public string Name { get; }
	}

}
