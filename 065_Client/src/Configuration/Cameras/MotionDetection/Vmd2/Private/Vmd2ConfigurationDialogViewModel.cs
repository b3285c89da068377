/*
 * Backs a motion detection setup dialog in which the user edits an include polygon and an optional
 * exclude polygon over live video, then saves them through vmd2Service. OnLoadedAsync subscribes
 * to motion events, which light the overlay while there are no unsaved edits. The first time
 * ConnectionPointIds goes from null to a value, InitiatePolygonsAsync fetches the video
 * transformation matrix, maps the stored DTO polygons into overlay space with its inverse, and
 * only then hooks the overlay and service events. Edits set IsDirty; apply maps overlay points
 * back through the matrix into DTOs and saves, and the saved event clears IsDirty.
 * Vmd2Configuration must be set before ConnectionPointIds, and SelectedCamera and SelectedServerId
 * before loading, since those paths read them without null checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using CA.Core.Remoting;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Telvonex.ClientCommunication;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.PolygonOverlay;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Events;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.MotionDetection;
using WindowsClientApi.Video.MotionDetection.Vmd2;

namespace Client.Configuration.Cameras.MotionDetection.Vmd2.Private
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "CancellationTokenSource don't have to be disposed")]
    public class Vmd2ConfigurationDialogViewModel : DialogViewModelBase, IVmd2ConfigurationDialogViewModel
    {
        /// <summary>
        /// Compared as a string against MetadataEventDto.State; any other state, including null,
        /// counts as no motion.
        /// </summary>
        private const string IsMotionTriggered = "1";
        /// <summary>
        /// Fixed value exposed by the read-only QualityLevel property.
        /// </summary>
        private const QualityLevel VideoQualityLevel = QualityLevel.Low;

        private readonly IVmd2Service vmd2Service;
        private readonly IViewService viewService;

        /// <summary>
        /// Square with corners at plus or minus 0.5 in configuration coordinates, written into the
        /// configuration when it has no exclude points, so turning the exclude area on always shows
        /// a polygon.
        /// </summary>
        private static readonly IEnumerable<PointDto> DefaultExcludeArea = new List<PointDto>
                                                                               {
                                                                                   new PointDto(-0.5, 0.5),
                                                                                   new PointDto(0.5, 0.5),
                                                                                   new PointDto(0.5, -0.5),
                                                                                   new PointDto(-0.5, -0.5),
                                                                               };

        /// <summary>
        /// Cancels the motion event subscription; replaced on each subscribe and cancelled on
        /// unload.
        /// </summary>
        private CancellationTokenSource runningSubscriptionCts;

        /// <summary>
        /// Maps overlay points to configuration points; stays null until InitiatePolygonsAsync
        /// finishes fetching it, and ApplyConfigurationAsync saves nothing while it is null.
        /// </summary>
        private Matrix videoTransformationMatrix;

        /// <summary>
        /// Token source for the matrix request, created in InitiatePolygonsAsync and cancelled on
        /// unload; null if initialisation never started.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Stops a ConnectionPointIds assignment that arrives after unload from starting
        /// initialisation and hooking events on a closed dialog.
        /// </summary>
        private bool hasUnloaded;

        public Vmd2ConfigurationDialogViewModel(
            IVmd2Service vmd2Service,
            IPolygonOverlayControlViewModel polygonOverlayControlViewModel,
            IViewService viewService,
            IMessageTextControlViewModel messageTextControlViewModel)
        {
            Parameter.RequiresNotNull(vmd2Service, "vmd2Service");
            Parameter.RequiresNotNull(polygonOverlayControlViewModel, "polygonOverlayControlViewModel");
            Parameter.RequiresNotNull(viewService, "viewService");

            this.vmd2Service = vmd2Service;
            this.viewService = viewService;
            this.PolygonOverlayControlViewModel = polygonOverlayControlViewModel;
            this.MessageTextControlViewModel = messageTextControlViewModel;

            // Apply is enabled only while IsChangesCommittable holds; the IsDirty and
            // IsVideoShowable setters call InvalidateRequerySuggested so WPF asks again.
            ApplyConfigurationCommand = new RelayCommandAsync(ApplyConfigurationAsync, () => this.IsChangesCommittable);
            ToggleExcludeAreaCommand = new RelayCommand(this.ToggleExcludeArea, () => this.IsVideoShowable);
            // Reuses the overlay's own command instead of wrapping it.
            RemovePointCommand = PolygonOverlayControlViewModel.RemoveSelectedPointCommand;
            this.hasUnloaded = false;
        }

        public ICommand ApplyConfigurationCommand { get; private set; }

        public ICommand ToggleExcludeAreaCommand { get; private set; }

        public ICommand RemovePointCommand { get; private set; }

        public CameraDO SelectedCamera
        {
            get { return Get<CameraDO>(); }
            set { Set(value); }
        }

        public QualityLevel QualityLevel
        {
            get { return VideoQualityLevel; }
        }

        public IList<Guid> ConnectionPointIds
        {
            get
            {
                return Get<IList<Guid>>();
            }

            set
            {
                // Read before Set so that only the first change from null to a list starts
                // initialisation; replacing one list with another does not run it again.
                var oldValue = this.ConnectionPointIds;
                Set(value);
                if (value != null && oldValue == null)
                {
                    // Started without awaiting, because a property setter cannot await.
                    InitiatePolygonsAsync().FailOnFaulted();
                }
            }
        }

        public bool IsFetchingPolygon
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
                // Raises change notifications for every property, so derived ones such as
                // ReadyToEdit are read again.
                NotifyAllPropertiesChanged();
            }
        }

        public Telvonex.ClientCommunication.Servers.ServerId SelectedServerId
        {
            get { return Get<Telvonex.ClientCommunication.Servers.ServerId>(); }
            set { Set(value); }
        }

        public VmdVersionConfigurationDto VmdVersionConfiguration
        {
            get
            {
                return Get<VmdVersionConfigurationDto>();
            }

            set
            {
                Set(value);
            }
        }

        public Vmd2ConfigurationDto Vmd2Configuration
        {
            get
            {
                return Get<Vmd2ConfigurationDto>();
            }

            set
            {
                Set(value);
            }
        }

        public string AddRemoveExcludeAreaButtonText
        {
            get
            {
                return PolygonOverlayControlViewModel.IsExcludePolygonVisible
                    ? Resources.Vmd2ConfigDialog_RemoveExcludeArea
                    : Resources.Vmd2ConfigDialog_AddExcludeArea;
            }
        }

        public IMessageTextControlViewModel MessageTextControlViewModel { get; private set; }

        public bool IsChangesCommittable
        {
            get
            {
                return this.IsDirty && this.IsVideoShowable;
            }
        }

        public bool IsDirty
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
                // IsChangesCommittable is computed from IsDirty, so its change has to be raised
                // explicitly.
                OnPropertiesChanged(() => this.IsChangesCommittable);
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public bool IsVideoShowable
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set(value);
                // Video that becomes showable before the matrix arrives is marked as fetching, so
                // ReadyToEdit stays false until InitiatePolygonsAsync clears IsFetchingPolygon;
                // for example, true with a null matrix gives IsFetchingPolygon true and
                // ReadyToEdit false.
                if (value && this.videoTransformationMatrix == null)
                {
                    IsFetchingPolygon = true;
                }

                NotifyAllPropertiesChanged();
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public bool ReadyToEdit
        {
            get
            {
                return !IsFetchingPolygon && this.IsVideoShowable;
            }
        }

        public Visibility PolygonOverlayControlVisibility
        {
            get
            {
                // Hidden rather than Collapsed keeps the overlay's layout space while the video is
                // unavailable.
                return this.IsVideoShowable ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public IPolygonOverlayControlViewModel PolygonOverlayControlViewModel { get; private set; }

        public override async Task OnLoadedAsync()
        {
            // The subscription is awaited before the base load logic runs.
            await SubscribeToMotionDetectionEventsAsync();

            await base.OnLoadedAsync();
        }

        public override void OnUnloaded()
        {
            this.hasUnloaded = true;
            // Cancels a matrix request that may still be pending.
            if (this.cts != null)
            {
                this.cts.Cancel();
            }

            this.UnsubscribeToMotionDetectionEvents();
            this.PolygonOverlayControlViewModel.PolygonChanged -= OnPolygonChanged;
            vmd2Service.Vmd2ConfigurationSaved -= OnVmd2ConfigurationSaved;
            PolygonOverlayControlViewModel.ReachedMinPointLimit -= ShowReachedMinPointLimitMessage;
            PolygonOverlayControlViewModel.ReachedMaxPointLimit -= ShowReachedMaxPointLimitMessage;

            base.OnUnloaded();
        }

        protected async override Task<bool> OnOkAsync()
        {
            Log.Info("ControlEvent - OnOk.");
            // Forces a save attempt on OK even without edits; ApplyConfigurationAsync still needs
            // showable video and a loaded matrix, and the dialog reports success either way.
            this.IsDirty = true;

            await ApplyConfigurationAsync();

            return true;
        }

        private void ChangeOccurred()
        {
            this.IsDirty = true;
            this.MessageTextControlViewModel.ShowMessage(Resources.Vmd2ConfigDialog_MotionDisabled, false);
        }

        private async Task InitiatePolygonsAsync()
        {
            if (this.hasUnloaded)
            {
                return;
            }

            // A fresh token source for each initialisation, read by GetTransformationMatrixAsync.
            cts = new CancellationTokenSource();
            this.videoTransformationMatrix = await GetTransformationMatrixAsync();
            // The inverse maps stored configuration coordinates into the overlay's coordinate
            // space.
            var inverse = this.videoTransformationMatrix.Invert();

            // Must run before ExcludePolygon is read so that an empty exclude list is replaced by
            // the default square first.
            InitiateExcludePolygon();

            var includePolygon = ConvertFromDto(Vmd2Configuration.IncludePolygon);
            var excludePolygon = ConvertFromDto(Vmd2Configuration.ExcludePolygon);

            // The overlay takes one include polygon and an array of exclude polygons; a single
            // exclude polygon is passed.
            this.PolygonOverlayControlViewModel.InitializePolygons(inverse.TransformPoints(includePolygon), new[] { inverse.TransformPoints(excludePolygon) });
            OnPropertiesChanged(() => this.AddRemoveExcludeAreaButtonText);

            // Handlers are attached only after InitializePolygons, so any PolygonChanged raised
            // while loading the polygons reaches no handler here and does not mark the dialog
            // dirty.
            PolygonOverlayControlViewModel.PolygonChanged += OnPolygonChanged;
            vmd2Service.Vmd2ConfigurationSaved += OnVmd2ConfigurationSaved;
            PolygonOverlayControlViewModel.ReachedMinPointLimit += ShowReachedMinPointLimitMessage;
            PolygonOverlayControlViewModel.ReachedMaxPointLimit += ShowReachedMaxPointLimitMessage;

            // Clearing this makes ReadyToEdit true if the video is showable.
            this.IsFetchingPolygon = false;
        }

        private async Task<Matrix> GetTransformationMatrixAsync()
        {
            // Identity fallback: on a CommunicationException, overlay points are saved unchanged
            // as configuration points; other exceptions, such as cancellation, propagate to the
            // caller.
            var matrix = Matrix.CreateIdentityMatrix();

            try
            {
                var result = await vmd2Service.GetVideoTransformationMatrixAsync(this.ConnectionPointIds, this.SelectedServerId, cts.Token);
                matrix = Matrix.CreateVideoTransformationMatrix(result.Matrix);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Failed to get transformation matrix, default to identity matrix. {0}", e);
            }
            return matrix;
        }

        private void InitiateExcludePolygon()
        {
            // Any stored exclude point means the exclude area was saved, so it starts visible.
            if (Vmd2Configuration.ExcludePolygon.Any())
            {
                PolygonOverlayControlViewModel.IsExcludePolygonVisible = true;
                return;
            }

            // ToList stores a new list, so later edits to the configuration do not alter the
            // shared static default.
            Vmd2Configuration.ExcludePolygon = DefaultExcludeArea.ToList();
            PolygonOverlayControlViewModel.IsExcludePolygonVisible = false;
        }

        private async Task SubscribeToMotionDetectionEventsAsync()
        {
            runningSubscriptionCts = new CancellationTokenSource();

            // ActivityEventReceived is passed as the callback for incoming motion events.
            var eventResult = new RemotePartialResult<MetadataEventDto>(ActivityEventReceived);
            try
            {
                // The subscription uses the device id, while saving uses SelectedCamera.Id.
                await vmd2Service.SubscribeToMotionDetectionAsync(SelectedCamera.Device.Id, SelectedServerId, eventResult, runningSubscriptionCts.Token);
            }
            catch (CommunicationException e)
            {
                Log.Error("Event subscription failed {0}", e);
                // The failure is only reported; the dialog stays usable for editing without motion
                // feedback.
                MessageTextControlViewModel.ShowMessage(Resources.Vmd2ConfigDialog_MetadataSubscriptionFailed, true);
            }
        }

        private void ActivityEventReceived(MetadataEventDto eventDto)
        {
            // Motion is shown only for the triggered state and only while nothing is unsaved,
            // since the server's motion reflects the saved polygons rather than the edited ones.
            if (eventDto != null && eventDto.State == IsMotionTriggered && !IsDirty)
            {
                PolygonOverlayControlViewModel.SetMotionState(true);
            }
            else
            {
                PolygonOverlayControlViewModel.SetMotionState(false);
            }
        }

        private void UnsubscribeToMotionDetectionEvents()
        {
            if (runningSubscriptionCts != null)
            {
                runningSubscriptionCts.Cancel();
            }
        }

        private async Task ApplyConfigurationAsync()
        {
            Log.Info("ControlEvent - Apply clicked.");
            // Guards the OK path, which can call this without the command's CanExecute check.
            if (this.IsChangesCommittable && this.videoTransformationMatrix != null)
            {
                var includePolygon = this.videoTransformationMatrix.TransformPoints(PolygonOverlayControlViewModel.IncludePolygon);
                // A hidden exclude area is saved as an empty list; on the next load
                // InitiateExcludePolygon replaces it with the default square and keeps it hidden.
                var excludePolygon = PolygonOverlayControlViewModel.IsExcludePolygonVisible
                         ? this.videoTransformationMatrix.TransformPoints(PolygonOverlayControlViewModel.ExcludePolygon)
                         : new List<Point>();

                Vmd2Configuration.IncludePolygon = ConvertToDto(includePolygon);
                Vmd2Configuration.ExcludePolygon = ConvertToDto(excludePolygon);

                // IsDirty is not cleared here but only when the service raises
                // Vmd2ConfigurationSaved.
                await vmd2Service.SetConfigurationAsync(this, SelectedCamera.Id, SelectedServerId, VmdVersionConfiguration, Vmd2Configuration);
            }
        }

        private void ShowReachedMinPointLimitMessage(object sender, EventArgs e)
        {
            Log.Info("ConrolEvent - ShowReachedMinPointLimitMessage");
            viewService.ShowMessageBox(this, Resources.Vmd2ConfigDialog_ReachedMinPointLimit, Resources.MotionDetectionConfigurationDialog_Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void ShowReachedMaxPointLimitMessage(object sender, EventArgs e)
        {
            Log.Info("ConrolEvent - ShowReachedMaxPointLimitMessage");
            viewService.ShowMessageBox(this, Resources.Vmd2ConfigDialog_ReachedMaxPointLimit, Resources.MotionDetectionConfigurationDialog_Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void ToggleExcludeArea()
        {
            // Toggling counts as an edit, so saving is enabled and the button text is refreshed
            // below.
            this.PolygonOverlayControlViewModel.IsExcludePolygonVisible = !this.PolygonOverlayControlViewModel.IsExcludePolygonVisible;
            Log.Info("ControlEvent - AddRemove exclude area clicked. Visible {0}", PolygonOverlayControlViewModel.IsExcludePolygonVisible);

            ChangeOccurred();
            OnPropertiesChanged(() => this.AddRemoveExcludeAreaButtonText);
        }

        private void OnPolygonChanged(object sender, EventArgs e)
        {
            ChangeOccurred();
            // Clears the motion highlight because it belonged to the polygon before the edit;
            // ActivityEventReceived keeps it off until the change is saved.
            this.PolygonOverlayControlViewModel.SetMotionState(false);
        }

        private void OnVmd2ConfigurationSaved(object sender, EventArgs e)
        {
            Log.Info("ControlEvent - OnVmd2ConfigurationSaved");
            // Re-enables motion highlighting in ActivityEventReceived and disables Apply.
            this.IsDirty = false;
            this.MessageTextControlViewModel.HideMessage(false);
        }

        private static IEnumerable<Point> ConvertFromDto(IEnumerable<PointDto> pointDtoList)
        {
            // ToList materialises the points once instead of converting again on each enumeration.
            return pointDtoList.Select(pointDto => new Point(pointDto.X, pointDto.Y)).ToList();
        }

        private static IList<PointDto> ConvertToDto(IEnumerable<Point> pointList)
        {
            // Produces the DTO list that ApplyConfigurationAsync writes back into
            // Vmd2Configuration.
            return pointList.Select(point => new PointDto(point.X, point.Y)).ToList();
        }
    }
}
