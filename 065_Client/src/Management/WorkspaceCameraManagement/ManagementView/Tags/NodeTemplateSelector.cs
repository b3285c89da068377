/*
 * Chooses the WPF template for a tree item from the runtime type of the Node inside the
 * NodeViewModel. DeviceTag and WarningGroup get their own templates and all other nodes get the
 * generic one. The resources are looked up from the container, and the result is null when a key
 * is missing.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    internal class NodeTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            NodeViewModel nodeModel = (NodeViewModel)item;
            var element = (FrameworkElement)container;

            if (nodeModel.Node is DeviceTag)
            {
                return element.TryFindResource("TagsTemplate") as DataTemplate;
            }
            if (nodeModel.Node is WarningGroup)
            {
                return element.TryFindResource("WarningGroupTemplate") as DataTemplate;
            }

            return element.TryFindResource("GenericGroupTemplate") as DataTemplate;
        }
    }
}
