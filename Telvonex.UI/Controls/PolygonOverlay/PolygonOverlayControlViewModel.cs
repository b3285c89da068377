namespace Telvonex.UI.Controls.PolygonOverlay
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// One include polygon and the exclude polygons over a video. The view selects a point (SelectedPolygon,
    /// SelectedPointIndex), moves it, inserts points and removes the selected one; a polygon keeps between
    /// <see cref="MinNumberOfPoints"/> and <see cref="MaxNumberOfPoints"/> points. Of the exclude polygons the first
    /// NumberOfExcludedAreas are shown.
    /// </summary>
    public class PolygonOverlayControlViewModel : ViewModelBase, IPolygonOverlayControlViewModel
    {
        /// <summary>The fewest points a polygon has: a triangle.</summary>
        public const int MinNumberOfPoints = 3;

        /// <summary>The most points the overlay lets a polygon have.</summary>
        public const int MaxNumberOfPoints = 20;

        private List<Point> includePolygon = new List<Point>();
        private List<List<Point>> excludePolygons = new List<List<Point>>();

        public PolygonOverlayControlViewModel()
        {
            RemoveSelectedPointCommand = new RelayCommand(RemoveSelectedPoint);
            SelectedPointIndex = -1;
        }

        public event EventHandler PolygonChanged;

        public event EventHandler ReachedMinPointLimit;

        public event EventHandler ReachedMaxPointLimit;

        public IEnumerable<Point> IncludePolygon => includePolygon;

        /// <summary>
        /// The first exclude polygon (the one exclude area of the older motion detection); empty when there is none.
        /// </summary>
        public IEnumerable<Point> ExcludePolygon => excludePolygons.FirstOrDefault() ?? Enumerable.Empty<Point>();

        public IEnumerable<IEnumerable<Point>> ExcludePolygons => excludePolygons;

        public bool IsExcludePolygonVisible
        {
            get => Get<bool>();
            set => Set(value);
        }

        public int NumberOfExcludedAreas
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool IsMotionDetected
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// The polygon whose point the user selected (IncludePolygon or one of ExcludePolygons); null when none.
        /// </summary>
        public IList<Point> SelectedPolygon
        {
            get => Get<IList<Point>>();
            set => Set(value);
        }

        /// <summary>
        /// The selected point's index in SelectedPolygon; -1 when none.
        /// </summary>
        public int SelectedPointIndex
        {
            get => Get<int>();
            set => Set(value);
        }

        public ICommand RemoveSelectedPointCommand { get; }

        public void InitializePolygons(IEnumerable<Point> includePolygon, IEnumerable<IEnumerable<Point>> excludePolygons)
        {
            this.includePolygon = new List<Point>(includePolygon ?? Enumerable.Empty<Point>());
            this.excludePolygons = (excludePolygons ?? Enumerable.Empty<IEnumerable<Point>>()).Select(p => new List<Point>(p)).ToList();
            SelectedPolygon = null;
            SelectedPointIndex = -1;
            OnPropertyChanged(nameof(IncludePolygon));
            OnPropertyChanged(nameof(ExcludePolygon));
            OnPropertyChanged(nameof(ExcludePolygons));
        }

        public void SetMotionState(bool isMotionDetected)
        {
            IsMotionDetected = isMotionDetected;
        }

        public void MovePoint(IList<Point> polygon, int index, Point point)
        {
            polygon[index] = point;
            OnPolygonChanged();
        }

        public void InsertPoint(IList<Point> polygon, int index, Point point)
        {
            if (polygon.Count >= MaxNumberOfPoints)
            {
                ReachedMaxPointLimit?.Invoke(this, EventArgs.Empty);
                return;
            }

            polygon.Insert(index, point);
            OnPolygonChanged();
        }

        private void RemoveSelectedPoint()
        {
            var polygon = SelectedPolygon;
            if (polygon == null || SelectedPointIndex < 0 || SelectedPointIndex >= polygon.Count)
            {
                return;
            }

            if (polygon.Count <= MinNumberOfPoints)
            {
                ReachedMinPointLimit?.Invoke(this, EventArgs.Empty);
                return;
            }

            polygon.RemoveAt(SelectedPointIndex);
            SelectedPointIndex = -1;
            OnPolygonChanged();
        }

        private void OnPolygonChanged()
        {
            OnPropertyChanged(nameof(IncludePolygon));
            OnPropertyChanged(nameof(ExcludePolygon));
            OnPropertyChanged(nameof(ExcludePolygons));
            PolygonChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
