/*
 * Holds an internal speaker device id together with the selected output id, both settable after
 * construction.
 */
namespace Client.Configuration.Cameras.MediaProfiles.Private;

public class InternalSpeakerDevice
{
    public InternalSpeakerDevice(string speakerInternalDeviceId, string selectedSpeakerInternalOutputId)
    {
        SpeakerInternalDeviceId = speakerInternalDeviceId;
        SelectedSpeakerInternalOutputId = selectedSpeakerInternalOutputId;
    }

    public string SpeakerInternalDeviceId { get; set; }

    public string SelectedSpeakerInternalOutputId { get; set; }
}
