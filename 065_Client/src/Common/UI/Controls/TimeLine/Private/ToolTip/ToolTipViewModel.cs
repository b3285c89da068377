/*
 * Drives the timeline tooltip popup. Update receives the tooltip items, the camera and a time,
 * shows at most five items, and starts loading a recording snapshot for that camera and time. Only
 * one snapshot load runs at a time; requests made meanwhile just move the stored position. When a
 * load finishes, it starts another for the latest camera and position unless Close was called. A
 * cancellation source, replaced per load, lets a camera change or Close discard a pending result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using JetBrains.Annotations;
using WindowsClientApi.Video.RecordingSnapshot;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;

namespace Client.Common.UI.Controls.TimeLine.Private.ToolTip
{
    public class ToolTipViewModel : ViewModelBase
    {
        /// <summary>
        /// With 7 items, ToolTipContent holds the first 5 and HasHiddenToolTipItems is true.
        /// </summary>
        private static readonly int VisibleTooltipItems = 5;

        private readonly IRecordingSnapshotService recordingSnapshotService;

        private CancellationTokenSource cts;
        private bool isHidden;
        private DateTime position;

        public ToolTipViewModel(IRecordingSnapshotService recordingSnapshotService)
        {
            this.recordingSnapshotService = recordingSnapshotService;
            cts = new CancellationTokenSource();
        }

        [CanBeNull]
        public ImageSource Snapshot => Get<ImageSource>();

        public DateTime LocalTime
        {
            get => Get<DateTime>();
            set => Set(value);
        }


        /// <summary>
        /// Determines if popup is open (anything loaded and opened)
        /// </summary>
        public bool IsOpen
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Determines if new image is loaded
        /// </summary>
        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Determines if items have to be shown in tooltip
        /// </summary>
        public bool HasToolTipItems
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasHiddenToolTipItems
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IList<object> ToolTipContent
        {
            get => Get<IList<object>>();
            set => Set(value);
        }

        public CameraModel CameraModel
        {
            get => Get<CameraModel>();
            set => Set(value);
        }

        /// <summary>
        /// Content counts as present when there is at least one item or a snapshot has been loaded.
        /// </summary>
        private bool HasToolTipContent => (ToolTipContent?.Any() ?? false) || Snapshot != null;


        public override void OnUnloaded()
        {
            base.OnUnloaded();
            cts?.Dispose();
            cts = new CancellationTokenSource();
        }

        public void Update(IList<object> tooltipItems, CameraModel cameraModel, DateTime dateTime)
        {
            // Changing camera clears the old snapshot and cancels its load, so a result from the
            // previous camera is discarded.
            if (cameraModel != CameraModel)
            {
                Set<BitmapSource>(value: null, "Snapshot");
                cts.Cancel();
                CameraModel = cameraModel;
            }
            position = dateTime;

            isHidden = false;
            HasToolTipItems = tooltipItems?.Any() ?? false;
            ToolTipContent = tooltipItems?.Take(VisibleTooltipItems).ToList();
            HasHiddenToolTipItems = (tooltipItems?.Count ?? 0) > VisibleTooltipItems;
            // Once open, the popup stays open through later updates even if they bring no content;
            // Close or a finished load can reset it.
            IsOpen = HasToolTipContent || IsOpen;

            // While a load is running, only the position is recorded here; the finally block of
            // that load picks it up.
            if (!IsLoading)
            {
                UpdateSnapshot(CameraModel, position);
            }
        }

        public void Close()
        {
            isHidden = true;
            IsOpen = !isHidden;
            Set<BitmapSource>(value: null, "Snapshot");
            
            cts.Cancel();
        }

        private void UpdateSnapshot(CameraModel model, DateTime dateTime)
        {
            if (IsLoading || model == null)
            {
                return;
            }

            IsLoading = true;
            
            cts?.Dispose();
            cts = new CancellationTokenSource();

            Task.Run(async () =>
            {
                try
                {
                    var snapshot = await recordingSnapshotService.GetSnapshotAsync(model.ServerId, model.Id.Value,
                        SnapshotQualityRequestDto.ExtremelyHigh, dateTime, ct: cts.Token);

                    // A result is applied only if the camera is still the one it was requested for
                    // and nothing cancelled it in the meantime.
                    if (model == CameraModel && !cts.Token.IsCancellationRequested)
                    {
                        Set<BitmapSource>(snapshot?.Bitmap, "Snapshot");
                        Set(dateTime.ToLocalTime(), "LocalTime");
                        IsOpen = HasToolTipContent && !isHidden;
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Info("Unable to fetch snapshot");
                }
                finally
                {
                    IsLoading = false;

                    // When the tooltip is still shown and the camera or position changed during
                    // this load, a new load starts for the current values, so rapid updates
                    // collapse into one follow-up request.
                    if (!isHidden && !(model == CameraModel && dateTime == position))
                    {
                        UpdateSnapshot(CameraModel, position);
                    }
                }
            }).CrashOnFaulted();
        }
    }
}
