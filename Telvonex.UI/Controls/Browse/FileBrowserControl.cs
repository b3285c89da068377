using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telvonex.UI.Controls.Browse
{
    /// <summary>
    /// A file path box with a browse button; its data context is a <see cref="FileBrowserControlViewModel"/>.
    /// </summary>
    public class FileBrowserControl : UserControl
    {
        public FileBrowserControl()
        {
            var path = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            path.SetBinding(TextBox.TextProperty, new System.Windows.Data.Binding(nameof(FileBrowserControlViewModel.FilePath)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var browse = new Button { Content = "...", MinWidth = 30, Margin = new Thickness(4, 0, 0, 0) };
            browse.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, new System.Windows.Data.Binding(nameof(FileBrowserControlViewModel.BrowseCommand)));

            var panel = new DockPanel();
            DockPanel.SetDock(browse, Dock.Right);
            panel.Children.Add(browse);
            panel.Children.Add(path);
            this.Content = panel;
        }
    }
}
