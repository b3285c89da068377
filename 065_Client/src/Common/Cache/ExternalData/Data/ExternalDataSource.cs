/*
 * Client-side model of one external data source on a server. Its settable properties can be
 * overwritten from a newer instance through UpdateObject.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.Cache.ExternalData.Data;

public class ExternalDataSource : DatabaseModel
{
    public ExternalDataSource(int id, ServerId serverId, string serverName, string key, string name, IReadOnlyList<string> groupNames, string componentId)
        : base(id, null, serverId)
    {
        ServerName = serverName;
        Key = key;
        Name = name;
        GroupNames = groupNames;
        ComponentId = componentId;
    }

    public string? ServerName { get; }

    public string Key { get; private set; }
    public string Name { get; private set; }
    public IReadOnlyList<string> GroupNames { get; private set; }
    public string ComponentId { get; private set; }

    /// <summary>
    /// Returns false for any other model type without touching this object. ServerName is get-only
    /// and keeps its value. The returned flag comes only from the base call, because the four
    /// copied properties are assigned without being compared.
    /// </summary>
    protected override bool UpdateObject(DatabaseModel model, object? parameter)
    {
        if (model is not ExternalDataSource updateModel)
        {
            return false;
        }

        var hasChanged = base.UpdateObject(model, parameter);

        Key = updateModel.Key;
        Name = updateModel.Name;
        GroupNames = updateModel.GroupNames;
        ComponentId = updateModel.ComponentId;

        return hasChanged;
    }
}
