namespace Client.Common.RenderWindow
{
    using System;
    using System.Windows;

    using Client.Common.RenderWindow.Themes;

    /// <summary>
    /// Window drawn with the product's chrome style. Borders can be hidden (full screen), and listeners
    /// learn when borders or size limits change so attached render windows can follow.
    /// </summary>
    public class ChromeWindow : Window
    {
        public static readonly DependencyProperty ShowBordersProperty = DependencyProperty.Register(
            nameof(ShowBorders), typeof(bool), typeof(ChromeWindow), new PropertyMetadata(true, OnShowBordersChanged));

        public ChromeWindow()
        {
            SetResourceReference(StyleProperty, ChromeWindowStyleKeys.ChromeWindowStyle);
            StateChanged += (sender, args) => MinMaxInfoChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ShowBordersChanged;

        public event EventHandler MinMaxInfoChanged;

        public bool ShowBorders
        {
            get => (bool)GetValue(ShowBordersProperty);
            set => SetValue(ShowBordersProperty, value);
        }

        private static void OnShowBordersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (ChromeWindow)d;
            window.WindowStyle = (bool)e.NewValue ? WindowStyle.SingleBorderWindow : WindowStyle.None;
            window.ShowBordersChanged?.Invoke(window, EventArgs.Empty);
        }
    }
}
