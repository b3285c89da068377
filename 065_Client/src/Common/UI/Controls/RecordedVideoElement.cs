/*
 * Hosts a single TelvonexVideoElement inside a Border and forwards playback, dewarping and audio
 * calls to it, with Volume and IsMuted as bindable dependency properties. The VideoElement getter
 * creates the inner element on first use, under a lock, and makes it the Border's Child. When it
 * raises Unloaded its handlers are detached and the reference dropped, so the next access builds a
 * fresh element. Its MediaEnded and StepCompleted events are raised again with this control as
 * sender, and its size changes are copied into NaturalSize.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using LantaRia;
using Client.Configuration.Application.Settings.Acs;
using Client.Properties;
using Telvonex.Core.Logging;

namespace Client.Common.UI.Controls
{
    /// <summary>
    /// Represents a hosted Video Element for displaying recorded media.
    /// </summary>
    public sealed class RecordedVideoElement : Border
    {
        /// <summary>
        /// Volume is held on a 0 to 1 scale with a default of 0.5; the inner element receives it as
        /// an integer percentage.
        /// </summary>
        public static readonly DependencyProperty VolumeProperty = DependencyProperty.Register(nameof(Volume), typeof(double), typeof(RecordedVideoElement), new UIPropertyMetadata(0.5, VolumePropertyChanged));
        public static readonly DependencyProperty IsMutedProperty = DependencyProperty.Register(nameof(IsMuted), typeof(bool), typeof(RecordedVideoElement), new UIPropertyMetadata(false, IsMutedPropertyChanged));

        public static readonly DependencyProperty NaturalSizeProperty = DependencyProperty.Register(nameof(NaturalSize), typeof(Size), typeof(RecordedVideoElement));

        /// <summary>
        /// Guards both creation and teardown of the inner element, since both replace the ave
        /// field.
        /// </summary>
        private readonly object syncAveObject = new object();

        private TelvonexVideoElement ave;

        /// <summary>
        /// Static and shared with CameraVideoControl, so it affects every instance; an inner
        /// element reads it only when created, while InstanceForceSoftwareRendering changes one
        /// live element.
        /// </summary>
        public static bool ForceSoftwareRendering
        {
            get { return CameraVideoControl.ForceSoftwareRendering; }
            set { CameraVideoControl.ForceSoftwareRendering = value; }
        }

        public bool UseDewarpingTransform
        {
            get { return ave.UseDewarpingTransform; }
            set { ave.UseDewarpingTransform = value; }
        }

        public double SpeedRatio
        {
            get { return VideoElement.SpeedRatio; }
            set { VideoElement.SpeedRatio = value; }
        }

        public TimeSpan Position
        {
            get { return VideoElement.Position; }
            set { VideoElement.Position = value; }
        }

        public bool RenderAudio
        {
            get { return VideoElement.RenderAudio; }
            set { VideoElement.RenderAudio = value; }
        }

        public bool HasAudio => VideoElement.HasAudio;

        public bool HasVideo => VideoElement.HasVideo;

        public string ConnectedSource => VideoElement.ConnectedSource;
        

        /// <summary>
        /// Gets the playback state of the hosted video element.
        /// </summary>
        public VideoPlayerState State => VideoElement.State;

        /// <summary>
        /// Gets or sets a value indicating whether Instance Force software rendering.
        /// </summary>
        /// <value>Instance Force software rendering.</value>
        public bool InstanceForceSoftwareRendering
        {
            get { return VideoElement.ForceSoftwareRendering; }
            set { VideoElement.ForceSoftwareRendering = value; }
        }

        /// <summary>
        /// The Volume between 0f and 1f
        /// </summary>
        public double Volume
        {
            get { return (double)GetValue(VolumeProperty); }
            set { SetValue(VolumeProperty, value); }
        }

        public Size NaturalSize
        {
            get { return (Size)GetValue(NaturalSizeProperty); }
            set { SetValue(NaturalSizeProperty, value); }
        }

        public TelvonexVideoElement VideoElement
        {
            get
            {
                // Checked once without the lock for the common case and again inside it, so
                // concurrent first callers create only one element.
                if (ave == null)
                {
                    // Only one thread can enter here
                    lock (syncAveObject)
                    {
                        if (ave == null)
                        {
                            // The new element takes the static rendering flag, the H.264 quality
                            // mode from client settings and the current Volume as a percentage,
                            // e.g. 0.5 becomes 50 and 0.456 truncates to 45.
                            ave = new TelvonexVideoElement
                            {
                                ForceSoftwareRendering = ForceSoftwareRendering,
                                TelvonexH264QualityMode = GetH264QualityMode(),
                                Volume = (int)(Volume * 100),
                            };

                            // Setting Child replaces whatever element the Border held before,
                            // including one dropped on an earlier unload.
                            Child = ave;
                            // These no-op handlers keep MediaEnded and StepCompleted non-null, so
                            // the forwarding methods can invoke them directly even when nobody has
                            // subscribed.
                            MediaEnded += (param0, param1) => { };
                            StepCompleted += (param0, param1) => { };
                            ave.MediaEnded += Ave_MediaEnded;
                            ave.SizeChanged += Ave_SizeChanged;
                            ave.StepCompleted += Ave_StepCompleted;
                            ave.Unloaded += AveOnUnloaded;

                            // With scaling up disabled the video may shrink to fit but is never
                            // stretched beyond its own size.
                            if (!Client.Properties.Settings.Default.IsScalingUpVideo)
                            {
                                ave.StretchDirection = StretchDirection.DownOnly;
                            }
                        }
                    }
                }

                return ave;
            }
        }

        public int DewarpOutputHeight
        {
            get { return VideoElement.DewarpOutputHeight; }
            set { VideoElement.DewarpOutputHeight = value; }
        }

        public bool IsMuted
        {
            get
            {
                return (bool)GetValue(IsMutedProperty);
            }

            set
            {
                SetValue(IsMutedProperty, value);
            }
        }

        /// <summary>
        /// Reads the media's own pixel width from the inner element, unlike NaturalSize, which
        /// follows its layout size.
        /// </summary>
        public int NaturalVideoWidth
        {
            get
            {
                Log.Debug("NatrualVideoWidth = {0}", VideoElement.NaturalWidth);
                return VideoElement.NaturalWidth;
            }
        }

        public int NaturalVideoHeight
        {
            get
            {
                Log.Debug("NatrualVideoHeight = {0}", VideoElement.NaturalHeight);
                return VideoElement.NaturalHeight;
            }
        }

        public IntPtr GetDewarpingTransform()
        {
            return VideoElement.GetDewarpingTransform();
        }

        /// <summary>
        /// Begin/End asynchronous pattern; EndOpen is given the IAsyncResult returned here.
        /// </summary>
        public IAsyncResult BeginOpen(string source, AsyncCallback callback, object userState)
        {
            return VideoElement.BeginOpen(source, callback, userState);
        }

        public void EndOpen(IAsyncResult ar)
        {
            VideoElement.EndOpen(ar);
        }

        public void Play()
        {
            VideoElement.Play();
        }

        public void Stop()
        {
            VideoElement.Stop();
        }

        public void Pause()
        {
            VideoElement.Pause();
        }

        public void PosterFramePause()
        {
            VideoElement.PosterFramePause();
        }
        
        public void Close()
        {
            VideoElement.Close();
        }

        public void Step(uint frames)
        {
            VideoElement.Step(frames);
        }

        /// <summary>
        /// Occurs when the playback has ended.
        /// </summary>
        public event EventHandler MediaEnded;

        public event EventHandler<GraphStepCompletedEventArgs> StepCompleted;
               
        private static H264QualityMode GetH264QualityMode()
        {
            // Deblocking is always off; frame dropping is added as a second flag only when the
            // client setting allows it.
            return ClientSettings.Default.AllowFrameDropping ?
                H264QualityMode.DeblockOff | H264QualityMode.DropFrames :
                H264QualityMode.DeblockOff;
        }

        private void Ave_StepCompleted(object sender, GraphStepCompletedEventArgs args)
        {
            StepCompleted(this, args);
        }

        /// <summary>
        /// Occurs when the playback has ended.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="EventArgs" /> that contains no event data.</param>
        private void Ave_MediaEnded(object sender, EventArgs e)
        {
            MediaEnded(this, e);
        }

        /// <summary>
        /// Event listener for the <see cref="UIElement.Unloaded"/> event on the contained <see cref="TelvonexVideoElement"/>.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="routedEventArgs">The
        /// <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.
        /// </param>
        private void AveOnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Only one thread can enter here
            lock (syncAveObject)
            {
                // Detaches every handler attached at creation and clears the field, so the
                // unloaded element stops forwarding events and the next VideoElement access
                // creates a replacement.
                ave.MediaEnded -= Ave_MediaEnded;
                ave.SizeChanged -= Ave_SizeChanged;
                ave.StepCompleted -= Ave_StepCompleted;
                ave.Unloaded -= AveOnUnloaded;
                ave = null;
            }
        }

        private void Ave_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Carries the inner element's new layout size as reported by SizeChanged.
            NaturalSize = e.NewSize;
        }

        private static void VolumePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecordedVideoElement recordedVideoElement = (RecordedVideoElement)d;
            double newValue = (double)e.NewValue;
            // Going through VideoElement means a volume change before first use creates the inner
            // element; the value is scaled to a whole percentage, e.g. 0.8 gives 80.
            recordedVideoElement.VideoElement.Volume = (int)(newValue * 100);
        }

        private static void IsMutedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecordedVideoElement recordedVideoElement = (RecordedVideoElement)d;
            // Like the volume handler, this creates the inner element if it does not exist yet.
            recordedVideoElement.VideoElement.IsMuted = (bool)e.NewValue;
        }
    }
}
