namespace Client.Common.UI
{
    using System.Windows;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// A width and height that bindings can follow, convertible to and from <see cref="Size"/>.
    /// </summary>
    public class BindableSize : ViewModelBase
    {
        public BindableSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width
        {
            get => Get<double>();
            set => Set(value);
        }

        public double Height
        {
            get => Get<double>();
            set => Set(value);
        }

        public static implicit operator Size(BindableSize size)
        {
            return new Size(size.Width, size.Height);
        }

        public static explicit operator BindableSize(Size size)
        {
            return new BindableSize(size.Width, size.Height);
        }
    }
}
