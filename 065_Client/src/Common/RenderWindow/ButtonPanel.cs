namespace Client.Common.RenderWindow
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Panel for Ptz buttons
    /// </summary>
    public class ButtonPanel : ItemsControl
    {
        /// <summary>
        /// Initializes static members of the <see cref="ButtonPanel"/> class.
        /// </summary>
        static ButtonPanel()
        {
            // Makes the default style lookup use ButtonPanel's type, so a theme style for
            // ButtonPanel applies instead of ItemsControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonPanel), new FrameworkPropertyMetadata(typeof(ButtonPanel)));
        }
    }
}
