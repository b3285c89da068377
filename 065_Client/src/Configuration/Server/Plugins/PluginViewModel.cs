/*
 * Holds one plugin as shown in the plugin list: its id, name, version, status, verification state
 * and the server it belongs to. All values are stored through the base class's named Get and Set,
 * so bound views see changes to the writable ones. Id and ServerId can only be set in the
 * constructor, which fixes the plugin's identity.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Services.Components;

namespace Client.Configuration.Server.Plugins {
  public class PluginViewModel : ViewModelBase, IFilterable {
    #region Constructors
    public PluginViewModel(string id, string name, Version version, ComponentStatusDto status, bool isVerified,
                           ServerId serverId, string serverName) {
      Id = id;
      Name = name;
      Version = version;
      Status = status;
      IsVerified = isVerified;
      ServerId = serverId;
      ServerName = serverName;
    }
    #endregion

    #region Properties
    public string Id {
      get { return Get<string>("Id"); }
      // Private setter: the id stays as given at construction.
      private set { Set(value, "Id"); }
    }

    public string Name {
      get { return Get<string>("Name"); }
      set { Set(value, "Name"); }
    }

    public Version Version {
      get { return Get<Version>("Version"); }
      set { Set(value, "Version"); }
    }

    public ComponentStatusDto Status {
      get { return Get<ComponentStatusDto>("Status"); }
      set { Set(value, "Status"); }
    }

    public bool IsVerified {
      get { return Get<bool>("IsVerified"); }
      set { Set(value, "IsVerified"); }
    }

    public ServerId ServerId {
      get { return Get<ServerId>("ServerId"); }
      // Private setter: a view model is tied to one server for its whole life.
      private set { Set(value, "ServerId"); }
    }

    public string ServerName {
      get { return Get<string>("ServerName"); }
      set { Set(value, "ServerName"); }
    }
    #endregion

    #region Overrides of Object
    public override string ToString() {
      // For example, name "Alpha", id "a1", version 1.2.0 and status Running give "Alpha (a1)
      // v1.2.0 Running".
      return $"{Name} ({Id}) v{Version} {Status}";
    }
    #endregion

    #region Implementation of IFilterable
    /// <summary>
    /// Filtering matches only on name, version and server name; id, status and verification state
    /// are not searched. Subclasses may override this to add values.
    /// </summary>
    public virtual object[] GetFilterableObjects() {
      return new object[] {
        Name,
        Version,
        ServerName,
      };
    }
    #endregion
  }
}
