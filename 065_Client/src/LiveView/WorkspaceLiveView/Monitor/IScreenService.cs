/*
 * Screen lookup service. It lists screens, gives the primary screen, and finds the screen for a
 * window or for the application window. It tests whether a view model, window or dependency object
 * is on a given screen.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Client.Common.UI;

namespace Client.LiveView.WorkspaceLiveView.Monitor
{
    public interface IScreenService
    {
        System.Collections.Generic.IList<Screen> Screens { get; }
        Screen PrimaryScreen { get; }
        Screen FromWindow(Window window);
        Screen FromApplicationWindow();
        /// <summary>
        /// The suppression attributes only silence a naming analysis rule; they do not change
        /// behavior.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", Justification = "IsOnScreen should be read as three distinct words, not IsOnscreen")]
        bool IsOnScreen(Telvonex.UI.Mvvm.IViewModelBase viewModel, Screen screen);
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", Justification = "IsOnScreen should be read as three distinct words, not IsOnscreen")]
        bool IsOnScreen(Window window, Screen screen);
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", Justification = "IsOnScreen should be read as three distinct words, not IsOnscreen")]
        bool IsOnScreen(DependencyObject dependencyObject, Screen screen);
    }
}
