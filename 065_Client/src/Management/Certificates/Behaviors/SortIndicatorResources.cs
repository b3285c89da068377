/*
 * Loads a resource dictionary from a pack URI once, when the class is first used. It exposes two
 * header data templates from that dictionary by key for the sort indicator behavior.
 */
using System;
using System.Windows;

namespace Client.Management.Certificates.Behaviors
{
    internal static class SortIndicatorResources
    {
        private static readonly ResourceDictionary GridViewSorterResources = new ResourceDictionary()
                                                                {
                                                                    Source = new Uri(
                                                                    "pack://application:,,,/Client;component/Common/UI/UIHelpers/GridViewSorterResources.xaml")
                                                                };

        internal static DataTemplate ArrowDownTemplate
        {
            // The as cast gives null when the key is absent or the value is not a DataTemplate.
            get { return GridViewSorterResources["HeaderTemplateArrowDown"] as DataTemplate; }
        }

        internal static DataTemplate ArrowUpTemplate
        {
            get { return GridViewSorterResources["HeaderTemplateArrowUp"] as DataTemplate; }
        }
    }
}
