/*
 * Mutes a stream's audio while the attached element is hidden and restores the earlier mute
 * setting when the element is shown again. It acts only when the bound StreamController has audio
 * and its graph is Started. It checks again on visibility changes, on controller state changes and
 * when the controller is replaced, so a stream that starts playing while hidden is muted at that
 * point.
 */
using System.Windows;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.MediaEngine.Streaming.Events;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI.Controls.Streaming.Private
{
    internal class MuteWhenHiddenBehavior : BehaviorBase<FrameworkElement>
    {
        private static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register("StreamController",
                typeof(IStreamController),
                typeof(MuteWhenHiddenBehavior),
                new FrameworkPropertyMetadata(OnStreamControllerValueChanged));

        /// <summary>
        /// True only while this behavior is holding the stream muted because the element is hidden.
        /// </summary>
        private bool isMuted;
        /// <summary>
        /// The controller's IsMuted value just before the behavior muted it.
        /// </summary>
        private bool savedIsMuted;

        public IStreamController StreamController
        {
            get
            {
                return (IStreamController) GetValue(StreamControllerProperty);
            }
            set
            {
                SetValue(StreamControllerProperty, value);
            }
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

        private void UpdateMuteState(bool isVisible)
        {
            if (StreamController == null || !StreamController.HasAudio ||
                StreamController.GraphState != FilterGraphState.Started)
            {
                return;
            }

            // Take an unmuted stream whose element is hidden: savedIsMuted becomes false and the
            // stream is muted. When the element is shown again and the stream is still muted,
            // IsMuted returns to false. If something unmuted the stream while it was hidden, it is
            // left as it is.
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
            UpdateMuteState((bool) e.NewValue);
        }

        /// <summary>
        /// Moves the StateChanged subscription from the old controller to the new one and resets
        /// the flags, so a mute applied by the behavior is not carried over to a different
        /// controller. It then applies the current visibility, treating the element as hidden when
        /// the behavior is not attached.
        /// </summary>
        private static void OnStreamControllerValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = d as MuteWhenHiddenBehavior;
            if (instance == null)
            {
                return;
            }

            var oldValue = e.OldValue as IStreamController;
            if (oldValue != null)
            {
                oldValue.StateChanged -= instance.OnStateChanged;
            }

            var newValue = e.NewValue as IStreamController;
            if (newValue != null)
            {
                instance.isMuted = false;
                instance.savedIsMuted = newValue.IsMuted;
                newValue.StateChanged += instance.OnStateChanged;
            }

            instance.UpdateMuteState(instance.AssociatedObject?.IsVisible ?? false);
        }

        private void OnStateChanged(object sender, GraphStateChangedEventArgs e)
        {
            UpdateMuteState(AssociatedObject?.IsVisible ?? false);
        }
    }
}
