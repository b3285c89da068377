/*
 * Holds a Visibility value plus Top, Left, Width and Height, each stored through the Notifier
 * base's Get and Set under its own property name, so all five are read and written the same way.
 */
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Views.Tab
{
    public class DragOverModel : Notifier
    {
        public DragOverModel()
        {
            // Starts collapsed, so the model stays hidden until a caller sets Visibility.
            Visibility = Visibility.Collapsed;
        }

        public Visibility Visibility
        {
            get => Get<Visibility>(nameof(Visibility));
            set => Set(value, nameof(Visibility));
        }

        public double Top
        {
            get => Get<double>(nameof(Top));
            set => Set(value, nameof(Top));
        }

        public double Left
        {
            get => Get<double>(nameof(Left));
            set => Set(value, nameof(Left));
        }

        public double Width
        {
            get => Get<double>(nameof(Width));
            set => Set(value, nameof(Width));
        }

        public double Height
        {
            get => Get<double>(nameof(Height));
            set => Set(value, nameof(Height));
        }
    }
}
