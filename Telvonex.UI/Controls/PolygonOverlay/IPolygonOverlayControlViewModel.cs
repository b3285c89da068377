namespace Telvonex.UI.Controls.PolygonOverlay
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of the polygon overlay: one include polygon and the exclude polygons drawn over a video,
    /// edited point by point.
    /// </summary>
    public interface IPolygonOverlayControlViewModel : IViewModelBase
    {
        /// <summary>
        /// Raised when a polygon is changed by the user.
        /// </summary>
        event EventHandler PolygonChanged;

        /// <summary>
        /// Raised when a point can't be removed: the polygon has its fewest points.
        /// </summary>
        event EventHandler ReachedMinPointLimit;

        /// <summary>
        /// Raised when a point can't be added: the polygon has its most points.
        /// </summary>
        event EventHandler ReachedMaxPointLimit;

        IEnumerable<Point> IncludePolygon { get; }

        IEnumerable<Point> ExcludePolygon { get; }

        IEnumerable<IEnumerable<Point>> ExcludePolygons { get; }

        bool IsExcludePolygonVisible { get; set; }

        int NumberOfExcludedAreas { get; set; }

        /// <summary>
        /// The polygon whose point the user selected (IncludePolygon or one of ExcludePolygons) and that point's index.
        /// </summary>
        IList<Point> SelectedPolygon { get; set; }

        int SelectedPointIndex { get; set; }

        ICommand RemoveSelectedPointCommand { get; }

        /// <summary>
        /// A point the user dragged to its new place (raises PolygonChanged).
        /// </summary>
        void MovePoint(IList<Point> polygon, int index, Point point);

        /// <summary>
        /// A point the user added on an edge; raises ReachedMaxPointLimit instead when the polygon has its most points.
        /// </summary>
        void InsertPoint(IList<Point> polygon, int index, Point point);

        void InitializePolygons(IEnumerable<Point> includePolygon, IEnumerable<IEnumerable<Point>> excludePolygons);

        /// <summary>
        /// Shows whether motion is detected in the include polygon.
        /// </summary>
        void SetMotionState(bool isMotionDetected);
    }
}
