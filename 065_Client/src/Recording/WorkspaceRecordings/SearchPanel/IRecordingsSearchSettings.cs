/*
 * Read-write setting holding the camera server list selected for recordings search.
 */
using Client.Configuration.Application.Settings.Acs;

namespace Client.Recording.WorkspaceRecordings.SearchPanel
{
    public interface IRecordingsSearchSettings
    {
        CameraServerSettingsList SelectedRecordingsSearchCameras { get; set; }
    }
}
