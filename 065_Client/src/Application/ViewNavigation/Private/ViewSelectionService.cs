namespace Client.Application.ViewNavigation.Private
{
  using System.Collections.Generic;
  using System.Linq;

  using Telvonex.ClientCommunication.Servers;
  using Telvonex.Core.Contracts;

  using Client.Common.Cache;
  using Client.Configuration.Application.Settings.Acs;
  using Client.LiveView.Views.Data;
  using Client.LiveView.Views.Process;
  using Client.Properties;

  /// <summary>
  /// Service for setting the selected LayoutItem per server.
  /// </summary>
  public class ViewSelectionService : IViewSelectionService
  {
    private readonly Settings settings;
    private readonly ICacheService cacheService;
    private readonly Dictionary<ServerId, LiveViewSettings> liveViewSettingsDictionary = new Dictionary<ServerId, LiveViewSettings>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewSelectionService"/> class.
    /// </summary>
    /// <param name="settings">User settings in the configuration application.</param>
    /// <param name="cacheService">Service for registering and accessing caches for each server.</param>
    /// <param name="serverInformationService">Service for information about servers.</param>
    public ViewSelectionService(Settings settings, ICacheService cacheService, IServerInformationService serverInformationService)
    {
      this.settings = settings;
      this.cacheService = cacheService;
      // The handler keeps this service referenced by the server information service for its
      // lifetime.
      serverInformationService.ServerRemoved += this.OnServerRemoved;
    }

    /// <inheritdoc/>
    public LayoutItemDO GetLayoutItem(ServerId serverId)
    {
      var layoutItemId = this.GetLayoutItemId(serverId);
      var viewCache = this.cacheService.GetCache<IViewCache>(serverId);
      return viewCache.GetLayoutItemById(layoutItemId);
    }

    /// <inheritdoc/>
    public void SetLayoutItem(ServerId serverId, LayoutItemDO layoutItem)
    {
      var liveViewSettings = this.settings.LiveViewSettingsList.GetByServerId(serverId);
      LiveViewSettings setting = liveViewSettings;
      // A null layout item, or one without an Id, is stored as NoLayoutItemId.
      setting.LastUsedLayoutItemId = layoutItem?.Id == null ? LiveViewSettings.NoLayoutItemId : layoutItem.Id.Value;
    }

    /// <summary>
    /// Gets the id of the selected layout item.
    /// </summary>
    /// <param name="serverId">The server id for the server where the layout item was last used.</param>
    /// <returns>The id of the layout item which is to be activated.</returns>
    private int GetLayoutItemId(ServerId serverId)
    {
      int layoutItemId;

      LiveViewSettings liveViewSetting;
      // Once read, a server's settings are reused from the dictionary, so the initial layout item
      // applies at most once.
      if (this.liveViewSettingsDictionary.TryGetValue(serverId, out liveViewSetting))
      {
        layoutItemId = liveViewSetting.LastUsedLayoutItemId;
      }
      else
      {
        liveViewSetting = this.settings.LiveViewSettingsList.GetByServerId(serverId);
        // The first server looked up in this session opens its initial layout item; every later
        // server reopens its last used one.
        layoutItemId = this.liveViewSettingsDictionary.Count == 0
                         ? liveViewSetting.InitialLayoutItemId
                         : liveViewSetting.LastUsedLayoutItemId;

        this.liveViewSettingsDictionary.Add(serverId, liveViewSetting);
      }

      return layoutItemId;
    }

    private void OnServerRemoved(object sender, ServersChangedEventArgs e)
    {
      // Evaluate forces the lazy Select to run, otherwise no entries would be removed; ids not
      // present are ignored.
      e.ServerIds.Select(this.liveViewSettingsDictionary.Remove).Evaluate();
    }
  }
}
