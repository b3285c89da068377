/*
 * Bindable view model for one component on one server, with every property kept in the base
 * class's Get/Set store so changes raise notifications. Id, ServerId and RequiresInternet can only
 * be set through the constructor. Version and BundledVersion also notify IsBundledVersionMismatch,
 * because that flag is computed from both of them. Name, Version and ServerName are offered for
 * filtering, and two instances are equal when Id and ServerId match.
 */
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.Components;

namespace Client.Configuration.Server.Components;

public class ComponentViewModel : ViewModelBase, IFilterable, IEquatable<ComponentViewModel>
{
    public ComponentViewModel(
        string id,
        string name,
        Version version,
        ComponentStatusDto status,
        string publisher,
        ServerId serverId,
        string serverName,
        bool requiresInternet,
        bool useNatsStatus,
        bool isRequiredComponent,
        Version bundledVersion)
    {
        Id = id;
        Name = name;
        Version = version;
        Status = status;
        Publisher = publisher;
        ServerId = serverId;
        ServerName = serverName;
        RequiresInternet = requiresInternet;
        UseNatsStatus = useNatsStatus;
        IsRequiredComponent = isRequiredComponent;
        BundledVersion = bundledVersion;
    }

    public string Id
    {
        get => Get<string>();
        private set => Set(value);
    }

    public string Name
    {
        get => Get<string>();
        set => Set(value);
    }
    public bool IsRequiredComponent
    {
        get => Get<bool>();
        set => Set(value);
    }

    public Version Version
    {
        get => Get<Version>();
        set
        {
            Set(value);
            // Raised by hand because the computed flag has no setter of its own; without it a
            // bound mismatch indicator would keep its old value.
            OnPropertyChanged(nameof(IsBundledVersionMismatch));
        }
    }

    public ComponentStatusDto Status
    {
        get => Get<ComponentStatusDto>();
        set => Set(value);
    }

    public string Publisher
    {
        get => Get<string>();
        set => Set(value);
    }

    public ServerId ServerId
    {
        get => Get<ServerId>();
        private set => Set(value);
    }

    public string ServerName
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool RequiresInternet
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public bool UseNatsStatus
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsDisabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public Version BundledVersion
    {
        get => Get<Version>();
        set
        {
            Set(value);
            OnPropertyChanged(nameof(IsBundledVersionMismatch));
        }
    }

    /// <summary>
    /// A null BundledVersion means there is nothing to compare, so there is no mismatch. Otherwise
    /// Version's != compares values: 2.1.0 against 2.1.0 is false, 2.0.0 against 2.1.0 is true, and
    /// a null Version is a mismatch.
    /// </summary>
    public bool IsBundledVersionMismatch => BundledVersion != null && BundledVersion != Version;

    /// <summary>
    /// Virtual, so derived view models can widen the set of values filtering looks at.
    /// </summary>
    public virtual object[] GetFilterableObjects()
    {
        return new object[] { Name, Version, ServerName };
    }

    public bool Equals(ComponentViewModel other)
    {
        if (other is null)
        {
            return false;
        }

        // Name, version and status are ignored, so a refreshed copy of the same component on the
        // same server compares equal.
        return Id == other.Id && ServerId == other.ServerId;
    }

    public override string ToString() => $"{Name} ({Id}) v{Version} {Status}";
}
