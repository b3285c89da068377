/*
 * Holds an immutable tree of web page features tagged with a server. A group lists features, which
 * may themselves be groups or actions, and an action carries an enabled flag plus a list of
 * parameters. Each parameter is either an enum choice with options or a numeric range. All values
 * are set once in constructors and exposed only through getters, and the With methods build a new
 * object with chosen fields replaced, so callers change a feature by replacing it.
 */
using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;

namespace Client.Common.Cache.WebPageFeatures.Data;

/// <summary>
/// Shared identity of groups and actions; it has no With of its own, so a copy must go through the
/// concrete type's With.
/// </summary>
public abstract class WebPageFeature
{
    protected WebPageFeature(ServerId serverId, string id, string name, string tooltip)
    {
        ServerId = serverId;
        Id = id;
        Name = name;
        Tooltip = tooltip;
    }

    public ServerId ServerId { get; }

    public string Id { get; }

    public string Name { get; }

    public string Tooltip { get; }
}

public class WebPageFeatureAction : WebPageFeature
{
    public WebPageFeatureAction(
        ServerId serverId,
        string id,
        string name,
        string tooltip,
        bool isEnabled,
        IReadOnlyList<WebPageFeatureParameter> parameters)
        : base(serverId, id, name, tooltip)
    {
        IsEnabled = isEnabled;
        Parameters = parameters;
    }

    public bool IsEnabled { get; }

    public IReadOnlyList<WebPageFeatureParameter> Parameters { get; }

    public WebPageFeatureAction With(
        With<ServerId> serverId = default,
        With<string> id = default,
        With<string> name = default,
        With<string> tooltip = default,
        With<bool> isEnabled = default,
        With<IReadOnlyList<WebPageFeatureParameter>> parameters = default)
    {
        // Each argument's Or falls back to the current property, so calling With with no arguments
        // gives an equal copy. Lists are passed by reference, so the copy shares the same
        // parameter list unless a new one is supplied.
        return new WebPageFeatureAction(serverId.Or(ServerId), id.Or(Id), name.Or(Name), tooltip.Or(Tooltip), isEnabled.Or(IsEnabled), parameters.Or(Parameters));
    }
}

public class WebPageFeatureEnumOption
{
    public WebPageFeatureEnumOption(string id, string name)
    {
        Id = id;
        Name = name;
    }

    public string Id { get; }

    public string Name { get; }

    public WebPageFeatureEnumOption With(
        With<string> id = default,
        With<string> name = default)
    {
        return new WebPageFeatureEnumOption(id.Or(Id), name.Or(Name));
    }
}

public class WebPageFeatureEnumParameter : WebPageFeatureParameter
{
    public WebPageFeatureEnumParameter(string id, string name, IReadOnlyList<WebPageFeatureEnumOption> options)
        : base(id, name)
    {
        // Options are kept as the given list, in the order supplied.
        Options = options;
    }

    public IReadOnlyList<WebPageFeatureEnumOption> Options { get; }

    public WebPageFeatureEnumParameter With(
        With<string> id = default,
        With<string> name = default,
        With<IReadOnlyList<WebPageFeatureEnumOption>> options = default)
    {
        return new WebPageFeatureEnumParameter(id.Or(Id), name.Or(Name), options.Or(Options));
    }
}

public class WebPageFeatureGroup : WebPageFeature
{
    public WebPageFeatureGroup(
        ServerId serverId,
        string id,
        string name,
        string tooltip,
        IReadOnlyList<WebPageFeature> features)
        : base(serverId, id, name, tooltip)
    {
        Features = features;
    }

    /// <summary>
    /// Features may hold both groups and actions, so the tree can nest to any depth.
    /// </summary>
    public IReadOnlyList<WebPageFeature> Features { get; }

    public WebPageFeatureGroup With(
        With<ServerId> serverId = default,
        With<string> id = default,
        With<string> name = default,
        With<string> tooltip = default,
        With<IReadOnlyList<WebPageFeature>> features = default)
    {
        return new WebPageFeatureGroup(serverId.Or(ServerId), id.Or(Id), name.Or(Name), tooltip.Or(Tooltip), features.Or(Features));
    }
}

public abstract class WebPageFeatureParameter
{
    /// <summary>
    /// Base of the enum and range parameters; like WebPageFeature it has no With.
    /// </summary>
    protected WebPageFeatureParameter(string id, string name)
    {
        Id = id;
        Name = name;
    }

    public string Id { get; }

    public string Name { get; }
}

public class WebPageFeatureRangeParameter : WebPageFeatureParameter
{
    public WebPageFeatureRangeParameter(string id, string name, int? min, int? max)
        : base(id, name)
    {
        Min = min;
        Max = max;
    }

    public int? Min { get; }

    public int? Max { get; }

    public WebPageFeatureRangeParameter With(
        With<string> id = default,
        With<string> name = default,
        With<int?> min = default,
        With<int?> max = default)
    {
        return new WebPageFeatureRangeParameter(id.Or(Id), name.Or(Name), min.Or(Min), max.Or(Max));
    }
}
