/*
 * A dependency object for a view group with an id and a name. It sorts by name, and ToString gives
 * the name.
 */
using System.Windows;

namespace Client.Views.Data;

public class ViewGroupItem : DependencyObject, IComparable
{
    public static readonly DependencyProperty IdProperty = DependencyProperty.Register("Id", typeof(int), typeof(ViewGroupItem));
    public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(ViewGroupItem));
    public int Id
    {
        get => (int)GetValue(IdProperty);
        set => SetValue(IdProperty, value);
    }

    public string Name
    {
        get => (string)GetValue(NameProperty);
        set => SetValue(NameProperty, value);
    }

    public override string ToString() => Name;

    /// <summary>
    /// Compares Name with obj.ToString() under the current culture, so another item compares by its
    /// name and a plain string by its text. A null obj throws.
    /// </summary>
    public int CompareTo(object obj)
    {
        return string.Compare(Name, obj.ToString(), StringComparison.CurrentCulture);
    }
}
