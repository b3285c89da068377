using System.Windows;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// The view a view model is shown in.
    /// </summary>
    public interface IView
    {
        FrameworkElement Element { get; }

        /// <summary>
        /// The window the view sits in; null when it is not in one.
        /// </summary>
        Window FindOwner();
    }
}
