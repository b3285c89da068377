namespace Client.Configuration.Cameras.MotionDetection.AcapVmd
{
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// The VMD4 filters edited in the motion detection dialog (short lived, small and swaying
    /// objects) and whether each filter's comparison overlay is shown. Every change raises
    /// PropertyChanged, which the dialog takes as an edit.
    /// </summary>
    public class FiltersModel : Notifier
    {
        public bool ShortLivedObjectsFilterEnabled { get => Get<bool>(); set => Set(value); }

        public int ShortLivedObjectsTime { get => Get<int>(); set => Set(value); }

        public bool SmallObjectsFilterEnabled { get => Get<bool>(); set => Set(value); }

        public int SmallObjectsWidth { get => Get<int>(); set => Set(value); }

        public int SmallObjectsHeight { get => Get<int>(); set => Set(value); }

        public bool SwayingObjectsFilterEnabled { get => Get<bool>(); set => Set(value); }

        public int SwayingObjectsDistance { get => Get<int>(); set => Set(value); }

        public bool IsSmallObjectsFilterComparisonVisible { get => Get<bool>(); set => Set(value); }

        public bool IsSwayingFilterComparisonVisible { get => Get<bool>(); set => Set(value); }
    }
}
