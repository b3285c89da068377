/*
 * Declares the members sidebar tabs share: double-click, an optional server filter, a name, an
 * automation id and a beta flag.
 */
using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Navigation.Tree
{
    public interface ISidebarNavigationTab
    {
        event EventHandler<DoubleClickEventArgs> DoubleClick;

        ServerId? FilterOnServerId { get; set; }

        string Name { get; set; }

        string AutomationId { get; }

        bool IsBeta { get; }

    }
}
