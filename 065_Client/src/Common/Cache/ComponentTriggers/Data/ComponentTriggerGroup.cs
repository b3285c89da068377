/*
 * Cached model of a component trigger group, identified by server, component and group id. Its
 * name, description and optional help topic id can be overwritten through UpdateObject.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.Cache.ComponentTriggers.Data;

public class ComponentTriggerGroup : DatabaseModel
{
	public ComponentTriggerGroup(
		ServerId serverId,
		string componentId,
		string componentTriggerGroupId,
		string? helpTopicId,
		string name,
		string description)
		: base(null, null, serverId)
	{
		ComponentId = componentId;
		ComponentTriggerGroupId = componentTriggerGroupId;
		HelpTopicId = helpTopicId;
		Name = name;
		Description = description;
	}

	public string ComponentId { get; }
	public string ComponentTriggerGroupId { get; }
	public string? HelpTopicId { get; private set; }
	public string Name { get; private set; }
	public string Description { get; private set; }

	protected override bool UpdateObject(DatabaseModel model, object? parameter)
	{
		bool result = base.UpdateObject(model, parameter);
		// The base update runs first. When the incoming model is not a group, the method returns
		// false and leaves Name, Description and HelpTopicId as they were.
		if (model is not ComponentTriggerGroup group)
		{
			return false;
		}

		Name = group.Name;
		Description = group.Description;
		HelpTopicId = group.HelpTopicId;
		return result;
	}
}
