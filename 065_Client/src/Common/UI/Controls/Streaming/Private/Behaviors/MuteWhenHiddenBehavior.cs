/*
 * Mutes a stream's audio while the attached element is hidden, and puts back the user's own mute
 * setting once it is shown again. Visibility changes, replacement of the StreamController property
 * and graph state changes on the controller all lead into UpdateMuteState. That method acts only
 * when the controller has audio and its graph is running. The isMuted field records that this
 * behavior applied the mute, and savedIsMuted holds the value to restore.
 */
namespace Client.Common.UI.Controls.Streaming.Private.Behaviors;


using System.Windows;

using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Telvonex.UI.Mvvm;


internal class MuteWhenHiddenBehavior : BehaviorBase<FrameworkElement>
{
    private static readonly DependencyProperty StreamControllerProperty = DependencyProperty.Register("StreamController", typeof(IStreamController), typeof(MuteWhenHiddenBehavior), new FrameworkPropertyMetadata(OnStreamControllerValueChanged));
    private bool savedIsMuted;
    private bool isMuted;


    public IStreamController? StreamController
    {
        get { return (IStreamController)GetValue(StreamControllerProperty); }
        set { SetValue(StreamControllerProperty, value); }
    }


    protected override void Initialize()
    {
        base.Initialize();
        isMuted = false;
        savedIsMuted = false;
        AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
        UpdateMuteState(AssociatedObject.IsVisible);
    }


    protected override void Uninitialize()
    {
        base.Uninitialize();
        AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
        if (StreamController != null)
        {
            StreamController.StateChanged -= OnStateChanged;
        }
    }


    /// <summary>
    /// The guards mean that hiding a stopped graph does nothing; a later StateChanged to Running
    /// calls this again and applies the mute then. On showing, the saved value is written back only
    /// if the stream is still muted. So if the user unmuted while hidden, the stream stays unmuted
    /// and only the flag is cleared.
    /// </summary>
    private void UpdateMuteState(bool isVisible)
    {
        if (StreamController == null || !StreamController.HasAudio || StreamController.GraphState != FilterGraphState.Running)
        {
            return;
        }

        if (!isVisible && !isMuted)
        {
            isMuted = true;
            savedIsMuted = StreamController.IsMuted;
            StreamController.IsMuted = true;
        }
        else if (isVisible && isMuted)
        {
            if (StreamController.IsMuted)
            {
                StreamController.IsMuted = savedIsMuted;
            }

            isMuted = false;
        }
    }


    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        UpdateMuteState((bool)e.NewValue);
    }


    private static void OnStreamControllerValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not MuteWhenHiddenBehavior behavior)
        {
            return;
        }

        if (e.OldValue is IStreamController oldStreamController)
        {
            oldStreamController.StateChanged -= behavior.OnStateChanged;
        }

        if (e.NewValue is IStreamController newStreamController)
        {
            behavior.isMuted = false;
            // A new controller starts fresh: its current mute value becomes the one to restore,
            // and no mute applied to the old controller carries over.
            behavior.savedIsMuted = newStreamController.IsMuted;
            newStreamController.StateChanged += behavior.OnStateChanged;
        }

        // With no attached element yet, visibility is passed as false, so the stream is handled as
        // hidden.
        behavior.UpdateMuteState(behavior.AssociatedObject?.IsVisible ?? false);
    }


    private void OnStateChanged(object? sender, GraphStateChangedEventArgs e)
    {
        UpdateMuteState(AssociatedObject?.IsVisible ?? false);
    }
}
