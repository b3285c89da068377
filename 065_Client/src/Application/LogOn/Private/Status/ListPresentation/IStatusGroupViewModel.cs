/*
 * Describes one group in a server status list: its header, status image, expanded flag and counts,
 * plus add, remove, lookup and index operations for its status items, all enumerable as objects.
 */
namespace Client.Application.LogOn.Private.Status.ListPresentation
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Telvonex.UI.Mvvm;

    internal interface IStatusGroupViewModel : IViewModelBase, INotifyPropertyChanged, IEnumerable<object>
    {
        string GroupHeader { get; }

        ServerStatusImage StatusImage { get; }

        bool IsGroupExpanded { get; set; }

        int ItemsCount { get; }

        int TotalCount { get; }

        void Add(IStatusItemViewModel item);

        /// <summary>
        /// Returns object, so a position can resolve to either the group or one of its items.
        /// </summary>
        object GetGroupOrItemAt(int index);

        bool Contains(IStatusItemViewModel item);

        void Remove(IStatusItemViewModel item);

        int IndexOf(IStatusItemViewModel item);
    }
}
