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

        ICommand RemoveSelectedPointCommand { get; }

        void InitializePolygons(IEnumerable<Point> includePolygon, IEnumerable<IEnumerable<Point>> excludePolygons);

        /// <summary>
        /// Shows whether motion is detected in the include polygon.
        /// </summary>
        void SetMotionState(bool isMotionDetected);
    }
}
