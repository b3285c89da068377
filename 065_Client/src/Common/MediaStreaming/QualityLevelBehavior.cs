/*
 * Chooses a stream QualityLevel for an element and pushes it out through a two-way binding.
 * UpdateQualityLevel decides from the optimization preference, this surface's zoom state and the
 * element's pixel area compared with the camera's stored resolutions. It reruns on load, resize,
 * camera change, preference change and zoom change. Loading or changing the camera also refreshes
 * the stored resolutions in the background and re-evaluates when that refresh succeeds.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Telvonex.DependencyInjection;
using Telvonex.MediaEngine.Services.Rendering;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.LiveView;
using Client.Common.UI.Controls.Streaming;
using Client.LiveView.Settings;
using WindowsClientApi.Streaming.MediaStreaming;
using Client.Views.Settings;

namespace Client.Common.MediaStreaming
{
    public class QualityLevelBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Identifies this behavior's render surface, so zoom notifications for other surfaces are
        /// ignored.
        /// </summary>
        private static readonly DependencyProperty RenderSurfaceIdProperty =
            DependencyProperty.Register("RenderSurfaceId",
                typeof(RenderSurfaceId),
                typeof(QualityLevelBehavior));

        /// <summary>
        /// A new camera re-evaluates the level at once and starts a refresh of the stored
        /// resolutions for that camera.
        /// </summary>
        private static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register("Camera",
                typeof(CameraModel),
                typeof(QualityLevelBehavior),
                new FrameworkPropertyMetadata(OnCameraChanged));

        /// <summary>
        /// Two-way by default with PropertyChanged updates, so each assignment reaches the bound
        /// source immediately.
        /// </summary>
        private static readonly DependencyProperty QualityLevelProperty =
            DependencyProperty.Register("QualityLevel",
                typeof(QualityLevel),
                typeof(QualityLevelBehavior),
                new FrameworkPropertyMetadata(default(QualityLevel),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    null,
                    null,
                    false,
                    UpdateSourceTrigger.PropertyChanged));

        private readonly Views.Settings.IRenderingClientSettings liveViewUserSettings;
        private readonly IStoredZoomService storedZoomService;
        private readonly IStoredResolutionService storedResolutionService;
        private bool isZoomedIn;
        /// <summary>
        /// Holds the current refresh's token source. CancelRefresh cancels and disposes it before a
        /// new one is created.
        /// </summary>
        private CancellationTokenSource cts;

        public QualityLevelBehavior()
        {
            this.liveViewUserSettings = ServiceResolver.Resolve<Views.Settings.IRenderingClientSettings>();
            this.storedZoomService = ServiceResolver.Resolve<IStoredZoomService>();
            this.storedResolutionService = ServiceResolver.Resolve<IStoredResolutionService>();
        }

        public QualityLevel QualityLevel
        {
            get => (QualityLevel)GetValue(QualityLevelProperty);
            set => SetValue(QualityLevelProperty, value);
        }

        public RenderSurfaceId RenderSurfaceId
        {
            get => (RenderSurfaceId)GetValue(RenderSurfaceIdProperty);
            set => SetValue(RenderSurfaceIdProperty, value);
        }

        public CameraModel Camera
        {
            get => (CameraModel)GetValue(CameraProperty);
            set => SetValue(CameraProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();

            this.liveViewUserSettings.PropertyChanged += this.LiveViewUserSettingsOnPropertyChanged;
            this.AssociatedObject.Loaded += this.OnLoaded;
            this.AssociatedObject.SizeChanged += this.OnSizeChanged;
            this.storedZoomService.ZoomedInChanged += this.OnZoomedInChanged;

            // An element that loaded before attaching will not raise Loaded again, so the load
            // work runs directly here.
            if (this.AssociatedObject.IsLoaded)
            {
                this.OnLoaded(this, new RoutedEventArgs());
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            this.CancelRefresh();
            
            this.liveViewUserSettings.PropertyChanged -= this.LiveViewUserSettingsOnPropertyChanged;
            this.AssociatedObject.Loaded -= this.OnLoaded;
            this.AssociatedObject.SizeChanged -= this.OnSizeChanged;
            this.storedZoomService.ZoomedInChanged -= this.OnZoomedInChanged;
        }

        private Task RefreshStoredResolutionsAsync(CameraModel camera)
        {
            // Runs on a thread-pool thread, so the UI-bound update is marshalled back with
            // Dispatcher.Invoke.
            return Task.Run(async () =>
            {
                if (camera?.Id == null)
                {
                    return;
                }

                this.CancelRefresh();
                this.cts = new CancellationTokenSource();

                var result = await this.storedResolutionService.RefreshAsync(camera);
                if (result)
                {
                    this.Dispatcher.Invoke(this.UpdateQualityLevel);
                }
            });
        }

        private void UpdateQualityLevel()
        {
            // Leaves QualityLevel unchanged while collapsed or not loaded. The Loaded handler
            // calls this again once loading completes.
            if (this.AssociatedObject.Visibility == Visibility.Collapsed || !this.AssociatedObject.IsLoaded)
            {
                return;
            }

            if (this.liveViewUserSettings.OptimizationPreference == OptimizationPreference.Bandwidth)
            {
                this.QualityLevel = QualityLevel.Low;
                return;
            }

            if (this.isZoomedIn)
            {
                this.QualityLevel = QualityLevel.Original;
                return;
            }

            Size controlSize = this.AssociatedObject.GetPixelSize();
            // The viewport is the pixel area; for example, 640 by 360 gives 230400, which is
            // compared with the stored Medium and Low values.
            double viewport = controlSize.Width * controlSize.Height;

            StoredResolutions stored = this.storedResolutionService.Get(this.Camera);
            // Comparisons with a null stored value are false. With Medium 500000 and Low 100000, a
            // viewport of 230400 gets Medium and one of 90000 gets Low. With neither value stored,
            // the result is Original.
            if (!stored.Medium.HasValue && !stored.Low.HasValue || viewport > stored.Medium)
            {
                this.QualityLevel = QualityLevel.Original;
                return;
            }

            // Reached when Medium is unset or the viewport is at most Medium. A missing Low
            // selects Medium.
            if (!stored.Low.HasValue || viewport > stored.Low)
            {
                this.QualityLevel = QualityLevel.Medium;
                return;
            }

            this.QualityLevel = QualityLevel.Low;
        }

        private void CancelRefresh()
        {
            // Does nothing when no refresh has started. Nulling the field stops a later call from
            // disposing the same source twice.
            this.cts?.Cancel();
            this.cts?.Dispose();
            this.cts = null;
        }

        private void OnLoaded(object sender, RoutedEventArgs args)
        {
            this.UpdateQualityLevel();
            // The refresh is not awaited. The level set just above uses the resolutions already
            // stored and is recomputed if the refresh succeeds.
            this.RefreshStoredResolutionsAsync(this.Camera).FailOnFaulted();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs args)
        {
            this.UpdateQualityLevel();
        }

        private void LiveViewUserSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only OptimizationPreference affects the result.
            if (e.PropertyName != nameof(this.liveViewUserSettings.OptimizationPreference))
            {
                return;
            }

            this.UpdateQualityLevel();
        }

        private void OnZoomedInChanged(object sender, ZoomEventArgs args)
        {
            // When called off the UI thread, the handler re-enters itself synchronously on the
            // dispatcher before it touches dependency properties.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.OnZoomedInChanged(sender, args);
                });
                return;
            }

            if (this.RenderSurfaceId != args.Id)
            {
                return;
            }

            this.isZoomedIn = args.IsZoomedIn;
            this.UpdateQualityLevel();
        }

        private static void OnCameraChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Ignores other objects and any call made before the behavior is attached.
            if (!(o is QualityLevelBehavior behavior) || behavior.AssociatedObject == null)
            {
                return;
            }

            behavior.UpdateQualityLevel();

            behavior.RefreshStoredResolutionsAsync(e.NewValue as CameraModel).FailOnFaulted();
        }
    }
}
