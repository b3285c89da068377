using System.Windows;

namespace Telvonex.UI.Mvvm
{
    public class ElementView : IView
    {
        public ElementView(FrameworkElement element)
        {
            this.Element = element;
        }

        public FrameworkElement Element { get; }

        public Window FindOwner()
        {
            return this.Element as Window ?? Window.GetWindow(this.Element);
        }
    }
}
