namespace Client.Common.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The status line shown over a video view (no contact, no recording, remote desktop...).
    /// </summary>
    public class ViewFrameStatusControl : UserControl
    {
        private readonly TextBlock textBlock = new TextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            TextAlignment = TextAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };

        public ViewFrameStatusControl()
        {
            Content = textBlock;
        }

        public string Text
        {
            get => textBlock.Text;
            set => textBlock.Text = value;
        }
    }
}
