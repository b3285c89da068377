/*
 * Holds an id, a display name and a ComparableName used for sorting, each as a dependency property
 * so that bindings can observe changes; the class only stores these values.
 */
using System.Windows;
using Client.Common.UI.Controls.NaturalSorting;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions;

public class ViewRepresentation : DependencyObject
{
    public int Id
    {
        // Returns 0 until it is set, the default for an int dependency property registered without
        // metadata.
        get => (int)GetValue(IdProperty);
        set => SetValue(IdProperty, value);
    }

    public ComparableName SortableName
    {
        get => (ComparableName)GetValue(SortableNameProperty);
        set => SetValue(SortableNameProperty, value);
    }

    public string Name
    {
        get => (string)GetValue(NameProperty);
        set => SetValue(NameProperty, value);
    }

    public static readonly DependencyProperty IdProperty =
        DependencyProperty.Register(nameof(Id), typeof(int), typeof(ViewRepresentation));

    public static readonly DependencyProperty NameProperty =
        DependencyProperty.Register(nameof(Name), typeof(string), typeof(ViewRepresentation));

    public static readonly DependencyProperty SortableNameProperty =
        DependencyProperty.Register(nameof(SortableName), typeof(ComparableName), typeof(ViewRepresentation));
}
