using System;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Controls.HelpViewer
{
    /// <summary>
    /// The view model of the <see cref="HelpDialog"/>; one stays open and Load shows another page in it.
    /// </summary>
    public interface IHelpDialogViewModel : IWindowViewModelBase
    {
        /// <summary>
        /// The page zoom in percent (100 is normal size).
        /// </summary>
        int ZoomLevel { get; set; }

        /// <summary>
        /// The width of the contents pane, changed by the user with the splitter.
        /// </summary>
        GridLength NavigationWidth { get; set; }

        Uri Page { get; }

        /// <summary>
        /// Shows the page, title and contents of the parameters; zoom and contents width stay as they are.
        /// </summary>
        void Load(HelpDialogParameters parameters);
    }
}
