/*
 * Holds two observable switches, both on by default, that LiveModuleBase copies into every stream
 * start request to allow audio and video transformations.
 */
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.Streaming.Live;

public class LiveVideoFrameConfiguration : Notifier
{
    public LiveVideoFrameConfiguration()
    {
        AllowAudio = true;
        AllowVideoTransformations = true;
    }
    
    public bool AllowAudio
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool AllowVideoTransformations
    {
        get => Get<bool>();
        set => Set(value);
    }
}
