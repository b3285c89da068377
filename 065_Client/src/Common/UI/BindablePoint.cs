namespace Client.Common.UI
{
    using System.Windows;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// A point that bindings can follow, convertible to and from <see cref="Point"/>.
    /// </summary>
    public class BindablePoint : ViewModelBase
    {
        public BindablePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X
        {
            get => Get<double>();
            set => Set(value);
        }

        public double Y
        {
            get => Get<double>();
            set => Set(value);
        }

        public static implicit operator Point(BindablePoint point)
        {
            return new Point(point.X, point.Y);
        }

        public static implicit operator BindablePoint(Point point)
        {
            return new BindablePoint(point.X, point.Y);
        }
    }
}
