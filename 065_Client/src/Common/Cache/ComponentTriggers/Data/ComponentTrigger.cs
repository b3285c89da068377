/*
 * Cached model of one component trigger, keyed by server, component, trigger group and trigger id.
 * UpdateObject can refresh its name and parameter list from a newer instance.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.Cache.ComponentTriggers.Data;

public class ComponentTrigger : DatabaseModel
{
	public ComponentTrigger(
		ServerId serverId,
		string componentId,
		string componentTriggerGroupId,
		string componentTriggerId,
		string name,
		IReadOnlyList<ComponentTriggerParameterBase> parameters)
		: base(null, null, serverId)
	{
		ComponentId = componentId;
		ComponentTriggerGroupId = componentTriggerGroupId;
		ComponentTriggerId = componentTriggerId;
		Name = name;
		Parameters = parameters;
	}

	public string ComponentId { get; }
	public string ComponentTriggerGroupId { get; }
	public string ComponentTriggerId { get; }
    public string Name { get; private set; }
    public IReadOnlyList<ComponentTriggerParameterBase>? Parameters { get; private set; }

    protected override bool UpdateObject(DatabaseModel model, object? parameter)
    {
	    bool result = base.UpdateObject(model, parameter);
        // The base update runs before this type check. A model of another type therefore still
        // reaches base.UpdateObject, but the method returns false and keeps the current Name and
        // Parameters.
        if (model is not ComponentTrigger trigger)
        {
            return false;
        }

        Name = trigger.Name;
        Parameters = trigger.Parameters;
        return result;
    }
}
