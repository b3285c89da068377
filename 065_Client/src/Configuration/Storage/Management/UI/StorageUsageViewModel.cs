using System;
using System.ComponentModel;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Configuration.Storage.Management.Data;

namespace Client.Configuration.Storage.Management.UI
{
    /// <summary>
    /// Shows one storage's usage as byte sizes, a bar chart of fractions and a warning about max
    /// use. It mirrors the assigned StorageModel and follows its PropertyChanged events while one
    /// is set.
    /// </summary>
    public class StorageUsageViewModel : ViewModelBase
    {
        /// <summary>
        /// Share of capacity, in percent, that the max use setting should leave free. Below it the
        /// warning is shown.
        /// </summary>
        private const uint RecommendedMinimumPercentSpaceFree = 5;

        /// <summary>
        /// Everything is visible except the warning. UpdateVisibilityForStorageType narrows this
        /// once a model is assigned.
        /// </summary>
        public StorageUsageViewModel()
        {
            ShowUsedSize = true;
            ShowFreeSize = true;
            ShowOtherDataSize = true;
            ShowTotalCapacitySize = true;
            ShowBarChart = true;
            ShowRecommendedMaxUsePercentInfo = false;
            ShowAllocatedSize = true;
            ShowSlider = true;
        }

        /// <summary>
        /// Gets or sets the storage model to display.
        /// </summary>
        public StorageModel StorageModel
        {
            get => Get<StorageModel>();
            set
            {
                if (StorageModel != value)
                {
                    // Must run before Set, while StorageModel still refers to the model the
                    // handler was added to.
                    TryRemoveStorageModelChangedListener();
                    Set(value);
                    // Runs before the visibility step because it sets ShowBarChart from the model
                    // being non-null. The visibility step must then be able to hide it for
                    // recorders. It can also clear the warning flag that this update may have just
                    // set.
                    UpdateFromModel(value);
                    UpdateVisibilityForStorageType(value);
                    // Added only after Set, so the handler goes to the new model.
                    TryAddStorageModelChangedListener();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum percent the storage should use.
        /// </summary>
        public uint MaxUsePercent
        {
            get => Get<uint>();
            set
            {
                // Writing StorageModel.MaxUsePercent may come back through the model's
                // PropertyChanged and UpdateFromModel with the same value. This check ends that
                // round trip.
                if (value != MaxUsePercent)
                {
                    Set(value);
                    if (StorageModel != null)
                    {
                        StorageModel.MaxUsePercent = value;
                    }
                    SetShowMaxUsePercentInfo(value);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether to show the size of used data.
        /// </summary>
        public bool ShowUsedSize
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether to show free data.
        /// </summary>
        public bool ShowFreeSize
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether to show other data, such VMS database.
        /// </summary>
        public bool ShowOtherDataSize
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether to show total capacity.
        /// </summary>
        public bool ShowTotalCapacitySize
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether to show bar chart.
        /// </summary>
        public bool ShowBarChart
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether to show the info of the recommended max use percent.
        /// </summary>
        public bool ShowRecommendedMaxUsePercentInfo
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether to show the size of all allocated data.
        /// </summary>
        public bool ShowAllocatedSize
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether to show the slider.
        /// </summary>
        public bool ShowSlider
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets the recommended minimum percent space free.
        /// </summary>
        public uint GetRecommendedMinimumPercentSpaceFree => RecommendedMinimumPercentSpaceFree;

        /// <summary>
        /// Gets the size of space where all recordings reside in bytes.
        /// </summary>
        public ulong? RecordingsLimit
        {
            get => Get<ulong?>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets the size of used data.
        /// </summary>
        public ulong? UsedSizeInBytes
        {
            get => Get<ulong?>();
            private set
            {
                Set(value);
                // Each size setter redraws the bar, so partial updates draw intermediate states
                // until the last size is set.
                UpdateBarChartPositions();
            }
        }

        /// <summary>
        /// Gets the free size.
        /// </summary>
        public ulong? FreeSizeInBytes
        {
            get => Get<ulong?>();
            private set
            {
                Set(value);
                UpdateBarChartPositions();
            }
        }

        /// <summary>
        /// Gets the size of other data, such as VMS database.
        /// </summary>
        public ulong? OtherDataSizeInBytes
        {
            get => Get<ulong?>();
            private set
            {
                Set(value);
                UpdateBarChartPositions();
            }
        }

        /// <summary>
        /// Gets the total capacity.
        /// </summary>
        public ulong? TotalCapacityInBytes
        {
            get => Get<ulong?>();
            private set
            {
                Set(value);
                UpdateBarChartPositions();
            }
        }

        /// <summary>
        /// Gets the start position where the bar chart for used should start. <seealso cref="Point.X"/> is always 0.
        /// </summary>
        public Point UsedSizeBarChartStartPosition
        {
            get => Get<Point>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets the stop position where the bar chart for used should stop.
        /// </summary>
        public Point UsedSizeBarChartStopPosition
        {
            get => Get<Point>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets the start position where the bar chart for free should start. <seealso cref="Point"/>
        /// </summary>
        public Point FreeSizeBarChartStartPosition
        {
            get => Get<Point>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets the stop position where the bar chart for free should stop.
        /// </summary>
        public Point FreeSizeBarChartStopPosition
        {
            get => Get<Point>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets the start position where the bar chart for other data should start.
        /// </summary>
        public Point OtherDataSizeBarChartStartPosition
        {
            get => Get<Point>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets the stop position where the bar chart for other data should stop.
        /// </summary>
        public Point OtherDataSizeBarChartStopPosition
        {
            get => Get<Point>();
            private set => Set(value);
        }

        /// <inheritdoc/>
        public override void OnLoaded()
        {
            base.OnLoaded();
            // The handler is removed on unload, so model changes made meanwhile are picked up
            // here.
            UpdateFromModel(StorageModel);
            TryRemoveStorageModelChangedListener();
            TryAddStorageModelChangedListener();
        }

        /// <inheritdoc/>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // The model's event holds a reference to this view model. Removing the handler stops
            // updates after unload.
            TryRemoveStorageModelChangedListener();
        }

        private void UpdateFromModel(StorageModel storageModel)
        {
            // Null when there is no model or either size is null. Then the comparison below is
            // false and other data becomes 0.
            var used = (storageModel?.Capacity - storageModel?.Free);
            RecordingsLimit = storageModel?.RecordingsLimit;
            UsedSizeInBytes = storageModel?.RecordingsSize;
            FreeSizeInBytes = storageModel?.Free;
            // Bytes in use beyond recordings, never negative. Capacity 1000, free 300, recordings
            // 500 gives used 700 and other 200.
            OtherDataSizeInBytes = used > storageModel?.RecordingsSize ? used - storageModel.RecordingsSize : 0;
            // Set after the other sizes, so the last bar redraw sees all new values.
            TotalCapacityInBytes = storageModel?.Capacity;
            // Without a model the max use reads as 0.
            MaxUsePercent = storageModel?.MaxUsePercent ?? 0;
            // Recorder storages keep the warning and the bar chart hidden, as the model setter's
            // visibility step leaves them.
            bool isTelvonexRecorder = storageModel?.IsTelvonexRecorder ?? false;
            SetShowMaxUsePercentInfo(MaxUsePercent);
            ShowRecommendedMaxUsePercentInfo = !isTelvonexRecorder && ShowRecommendedMaxUsePercentInfo;
            ShowBarChart = storageModel != null && !isTelvonexRecorder;
        }

        /// <summary>
        /// Recorder storages hide other data, allocation, slider and bar chart. The warning can
        /// only be turned off here, never on.
        /// </summary>
        private void UpdateVisibilityForStorageType(StorageModel storageModel)
        {
            bool isTelvonexRecorder = storageModel?.IsTelvonexRecorder ?? false;

            ShowOtherDataSize = !isTelvonexRecorder;
            ShowAllocatedSize = !isTelvonexRecorder;
            ShowSlider = !isTelvonexRecorder;
            ShowBarChart = !isTelvonexRecorder;
            ShowRecommendedMaxUsePercentInfo = !isTelvonexRecorder && ShowRecommendedMaxUsePercentInfo;
        }

        /// <summary>
        /// Any property change re-reads every value. A sender that is not a StorageModel clears the
        /// display as if no model were set.
        /// </summary>
        private void StorageModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateFromModel(sender as StorageModel);
        }

        private void TryAddStorageModelChangedListener()
        {
            if (StorageModel != null)
            {
                StorageModel.PropertyChanged += StorageModelOnPropertyChanged;
            }
        }

        private void TryRemoveStorageModelChangedListener()
        {
            if (StorageModel != null)
            {
                StorageModel.PropertyChanged -= StorageModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// Positions are fractions of total capacity on X, from 0 to 1, laid out as used, then
        /// free, then other. Without a capacity all six reset to (0,0).
        /// </summary>
        private void UpdateBarChartPositions()
        {
            if (!TotalCapacityInBytes.HasValue)
            {
                OtherDataSizeBarChartStopPosition = OtherDataSizeBarChartStartPosition = FreeSizeBarChartStopPosition = FreeSizeBarChartStartPosition = UsedSizeBarChartStopPosition = UsedSizeBarChartStartPosition = default;
                return;
            }

            double used = UsedSizeInBytes ?? 0;
            double free = FreeSizeInBytes ?? 0;
            double other = OtherDataSizeInBytes ?? 0;
            double total = TotalCapacityInBytes.Value;

            // Ensure capacity doesn't get wrong
            if (used + free + other > total)
            {
                // Parts larger than the total are cut from free first, then other, and last used.
                // With total 100, used 90, free 30 and other 20, free becomes 0 and other 10.
                free = Math.Max(total - used - other, 0);
                if (used + free + other > total)
                {
                    // Prioritize free capacity first, since that could create problem
                    other = Math.Max(total - used - free, 0);
                    if (used + free + other > total)
                    {
                        // Reached only when used alone exceeds the total. Free and other are
                        // already 0 here.
                        used = total;
                    }
                }
            }

            // Free absorbs any gap, so the three segments always cover the full width. With total
            // 100, used 40, free 30 and other 10, free becomes 50.
            if (used + free + other < total)
            {
                // Free must be recalculated in case it was under-estimated
                free = total - used - other;
            }

            // Calculate size positions

            UsedSizeBarChartStartPosition = default;
            // With total 200, used 50 and free 100, used spans 0 to 0.25, free 0.25 to 0.75 and
            // other 0.75 to 1.
            UsedSizeBarChartStopPosition = UsedSizeBarChartStartPosition + new Vector(used / total, 0);

            FreeSizeBarChartStartPosition = UsedSizeBarChartStopPosition;
            FreeSizeBarChartStopPosition = FreeSizeBarChartStartPosition + new Vector(free / total, 0);

            OtherDataSizeBarChartStartPosition = FreeSizeBarChartStopPosition;
            // Other always ends at the right edge and takes whatever remains after used and free.
            OtherDataSizeBarChartStopPosition = new Point(1, 0);
        }

        /// <summary>
        /// Sets the warning from the current sizes and the given max use.
        /// </summary>
        private void SetShowMaxUsePercentInfo(uint maxUsePercent)
        {
            var used = UsedSizeInBytes ?? 0;
            var free = FreeSizeInBytes ?? 0;
            var total = TotalCapacityInBytes ?? 0;

            // No capacity means no warning, and no division by zero below.
            if (total == 0)
            {
                ShowRecommendedMaxUsePercentInfo = false;
                return;
            }

            // Free plus recordings as a share of capacity, so other data is left out. Capacity
            // 1000, free 300, recordings 500 gives 80.
            double actualNumberOfPercentFree = (free + used) / (double)total * 100;
            // Warning is shown whatever the max use when less than 5 percent remains.
            if (actualNumberOfPercentFree < RecommendedMinimumPercentSpaceFree)
            {
                ShowRecommendedMaxUsePercentInfo = true;
                return;
            }

            // With 80 percent, any max use above 75 shows the warning.
            ShowRecommendedMaxUsePercentInfo = maxUsePercent > actualNumberOfPercentFree - RecommendedMinimumPercentSpaceFree;
        }
    }
}
