/*
 * View model behind the PTZ autotracking toggle of one camera view frame. Setting CameraViewFrame
 * derives CameraId and ViewFrameId and refreshes the state. OnLoaded subscribes to the camera's
 * property changes and OnUnloaded unsubscribes and cancels any pending query.
 * UpdateAutotrackingStates shows the control only when the camera supports autotracking and the
 * user has PTZ access, then reads the current state from the service on a background task. Each
 * new query cancels the previous one through the shared cts, guarded by syncLock.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Views.Cameras.Modules.PtzAutotracking;
using Client.Views.Data;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common;

namespace Client.Common.UI.Controls.PtzAutotracking.Private
{
    public class PtzAutotrackingControlViewModel : ViewModelBase, IPtzAutotrackingControlViewModel
    {
        private readonly IPtzAutotrackingService autotrackingService;
        private readonly IDevelopmentFeatures developmentFeatures;
        /// <summary>
        /// Token source of the latest state query. It is replaced or cleared only under syncLock
        /// and is null after unload.
        /// </summary>
        private CancellationTokenSource cts;
        private readonly object syncLock = new object();

        public PtzAutotrackingControlViewModel(
            IPtzAutotrackingService autotrackingService,
            IDevelopmentFeatures developmentFeatures)
        {
            this.autotrackingService = autotrackingService;
            this.developmentFeatures = developmentFeatures;

            // The command sends IsAutotrackingEnabled as it stands when it runs. It can run only
            // while the camera is streaming.
            ToggleAutotrackingCommand = new RelayCommandAsync(() => 
                this.autotrackingService.TrySetPtzAutotrackingStateAsync(this, CameraId, IsAutotrackingEnabled), 
                () => IsCameraStreaming);
        }

        public bool IsAutotrackingEnabled
        {
            get { return Get<bool>(); }
            set 
            {
                Set(value);
                // The tooltip is derived from this flag, so its change is raised as well.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AutotrackingToolTip)));
            }
        }

        public bool IsAutotrackingControlVisible
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public CameraViewFrame CameraViewFrame
        {
            get { return Get<CameraViewFrame>(); }
            set
            {
                Set(value);
                // A camera without an Id clears CameraId but leaves ViewFrameId at its previous
                // value and skips the refresh.
                if (value != null && value.Camera.Id.HasValue)
                {
                    CameraId = new IdDto((Guid) value.Camera.ServerId, value.Camera.Id.Value);
                    ViewFrameId = value.Id;
                    UpdateAutotrackingStates();
                }
                else
                {
                    CameraId = null;
                }
            }
        }

        public ICommand ToggleAutotrackingCommand { get; }

        public bool IsSelectedAndActive
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsLiveSource
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsCameraStreaming
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                // Makes WPF re-ask CanExecute, so the toggle's enabled state follows the streaming
                // flag.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public IdDto CameraId { get; set; }
        public int? ViewFrameId { get; set; }

        public string AutotrackingToolTip
        {
            get
            {
                // The text describes what a click would do: the disabling tooltip while
                // autotracking is on, the enabling one while it is off.
                return IsAutotrackingEnabled ?
                         Properties.Resources.Autotracking_ToggleAutotracking_Disabling_Tooltip :
                         Properties.Resources.Autotracking_ToggleAutotracking_Enabling_Tooltip;
            }
        }

        public override void OnLoaded()
        {
            if (CameraViewFrame?.Camera != null)
            {
                // Subscribed only while loaded. This pairs with the unsubscribe in OnUnloaded so
                // an unloaded view model stops reacting to camera changes.
                CameraViewFrame.Camera.PropertyChanged += CameraOnPropertyChanged;
                UpdateAutotrackingStates();
            }
            
            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            if (CameraViewFrame?.Camera != null)
            {
                CameraViewFrame.Camera.PropertyChanged -= CameraOnPropertyChanged;
            }

            // Cancels the token of any state query still running and drops the source.
            CancelOperation();

            base.OnUnloaded();
        }

        public void UpdateAutotrackingStates()
        {
            // With the feature off, visibility and state keep whatever values they had.
            if (!developmentFeatures.PtzAutotracking)
                return;

            // Both checks must be true, and a null anywhere in either chain hides the control.
            IsAutotrackingControlVisible =
                CameraViewFrame?.Camera?.Capabilities?.HasPtzAutotracking == true
                && CameraViewFrame?.Camera?.UserPrivileges?.HasPtzAccess == true;

            if (IsAutotrackingControlVisible)
            {
                // The query runs off the calling thread.
                Task.Run(InitializeAutotrackingStateAsync).FailOnFaulted();
            }
        }

        private async Task InitializeAutotrackingStateAsync()
        {

            // Cancels the previous query before starting a new one, so only the newest query holds
            // a live token.
            var cancellationToken = CancelAndCreateNewCancellationToken();
            var (hasSucceededExecution, isAutotrackingEnabled) =
                await autotrackingService.TryGetPtzAutotrackingStateAsync(this, CameraId, cancellationToken);

            // The flag changes only when the service reports success. Otherwise the previous value
            // stays.
            if (hasSucceededExecution)
            {
                IsAutotrackingEnabled = isAutotrackingEnabled;
            }
        }

        private void CameraOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to the camera's own autotracking flag triggers a fresh query to the
            // service.
            if (e.PropertyName == nameof(Camera.IsAutotrackingEnabled))
            {
                UpdateAutotrackingStates();
            }
        }

        private CancellationToken CancelAndCreateNewCancellationToken()
        {
            lock (syncLock)
            {
                // Cancel comes before Dispose so the older query observes the cancellation.
                cts?.Cancel();
                cts?.Dispose();

                cts = new CancellationTokenSource();

                return cts.Token;
            }
        }

        private void CancelOperation()
        {
            lock (syncLock)
            {
                cts?.Cancel();
                cts?.Dispose();

                cts = null;
            }
        }
    }
}
