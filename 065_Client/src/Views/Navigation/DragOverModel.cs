/*
 * Bindable placement of the drag-over highlight, holding its position, size and visibility. It
 * starts collapsed, so nothing shows until a drag makes it visible, and its coordinates start at
 * zero.
 */
namespace Client.Views.Navigation;

using System.Windows;

using Telvonex.UI.Mvvm;

public class DragOverModel : Notifier
{
    public DragOverModel()
    {
        Visibility = Visibility.Collapsed;
    }

    public Visibility Visibility
    {
        get => Get<Visibility>();
        set => Set(value);
    }

    public double Top
    {
        get => Get<double>();
        set => Set(value);
    }

    public double Left
    {
        get => Get<double>();
        set => Set(value);
    }

    public double Width
    {
        get => Get<double>();
        set => Set(value);
    }

    public double Height
    {
        get => Get<double>();
        set => Set(value);
    }
}
