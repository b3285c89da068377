using Telvonex.UI.Mvvm;

namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    /// <summary>
    /// The layout of one list column: its width, whether it is shown and its place among the columns.
    /// </summary>
    public class ColumnSettings : Notifier
    {
        public ColumnSettings(string name, double width, bool? isVisible)
        {
            Name = name;
            Width = width;
            IsVisible = isVisible;
        }

        public string Name { get; }

        public double Width
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Null when the column can't be hidden.
        /// </summary>
        public bool? IsVisible
        {
            get => Get<bool?>();
            set => Set(value);
        }

        /// <summary>
        /// Null until the column has been moved.
        /// </summary>
        public int? Index
        {
            get => Get<int?>();
            set => Set(value);
        }

        /// <summary>
        /// A required column can't be hidden.
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Whether the user may change the column's width.
        /// </summary>
        public bool CanResize { get; set; } = true;
    }
}
