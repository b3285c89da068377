/*
 * Chooses the tree template by node type.
 */
namespace Client.Management.DeviceManagement.List.Tags;

using System.Windows;
using System.Windows.Controls;

internal class NodeTemplateSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // The casts throw if the item is not a NodeViewModel or the container is not a
        // FrameworkElement. The type checks go from specific to fallback, and a missing resource
        // returns null.
        NodeViewModel node = (NodeViewModel)item;
        FrameworkElement element = (FrameworkElement)container;
        if (node.Node is DeviceTag)
        {
            return element.TryFindResource("TagsTemplate") as DataTemplate;
        }

        if (node.Node is WarningGroup)
        {
            return element.TryFindResource("WarningGroupTemplate") as DataTemplate;
        }

        return element.TryFindResource("GenericGroupTemplate") as DataTemplate;
    }
}
