/*
 * Exposes the playback panel layout stored in the user settings of the selected server. Every
 * property reads and writes through SettingsData on the current UserSettings object. When the
 * selected server changes, that server's settings are loaded, but the current panel data is
 * carried over, so the layout stays the same across servers.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Client.Configuration.Application.Settings.Acs;

namespace Client.Recording.WorkspaceRecordings.Playback.Private.Expandables
{
  [SingleInstance]
  internal class ExpandableSettingsService : IExpandableSettingsService
  {
    /// <summary>
    /// Replaced on each server change; it always points to the settings of the most recently
    /// selected server.
    /// </summary>
    private UserSettings settings;

    public ExpandableSettingsService(IServerSelectionService serverSelectionService)
    {
      serverSelectionService.SelectedServerChanged += OnSelectedServerChanged;
      settings = UserSettings.GetUserSetting(serverSelectionService.SelectedServerId);
    }

    public bool IsBookmarksExpanded
    {
      get { return SettingsData.IsBookmarksExpanded; }
      set { SettingsData.IsBookmarksExpanded = value; }
    }

    public bool IsSmartSearchExpanded
    {
      get { return SettingsData.IsSmartSearchExpanded; }
      set { SettingsData.IsSmartSearchExpanded = value; }
    }

    public double BookmarksWidth
    {
      get { return SettingsData.BookmarksWidth; }
      set { SettingsData.BookmarksWidth = value; }
    }

    public double SmartSearchWidth
    {
      get { return SettingsData.SmartSearchWidth; }
      set { SettingsData.SmartSearchWidth = value; }
    }

    private ExpandablesSettingsData SettingsData
    {
      get { return settings.ExpandablesSettings; }
    }

    private void OnSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
    {
      UserSettings newSettings = UserSettings.GetUserSetting(e.NewServerId);
      // This copies the reference, so the old and new settings share one data object, and later
      // changes show in both.
      newSettings.ExpandablesSettings = settings.ExpandablesSettings;
      settings = newSettings;
    }
  }
}
