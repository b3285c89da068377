/*
 * Describes one group of tabs: its TabGroupId, its tabs and the selected tab, plus flags for main
 * navigation and full screen. IsEmpty is an event, not a flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Client.Common.UI;

namespace Client.Tabs
{
    public interface ITabNavigationViewModel : IViewModelBase, INotifyPropertyChanged
    {
        event EventHandler IsEmpty;

        Guid TabGroupId { get; }
        INewTabData NewTabData { get; }

        ITabViewModel SelectedTab { get; set; }
        IEnumerable<ITabViewModel> Tabs { get; }

        bool IsMainTabNavigation { get; set; }

        bool IsInFullScreen { get; set; }
    }
}
