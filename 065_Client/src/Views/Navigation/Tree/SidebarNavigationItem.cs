/*
 * Wraps one sidebar tab's content in a change-notifying item and exposes the content's automation
 * id, or an empty string when there is no content.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Views.Data;

namespace Client.Views.Navigation.Tree
{
    public class SidebarNavigationItem : Notifier
    {
        public SidebarNavigationItem(ISidebarNavigationTab content)
        {
            Content = content;
        }

        public ISidebarNavigationTab Content
        {
            get => Get<ISidebarNavigationTab>();
            set => Set(value);
        }

        public string AutomationId => Content?.AutomationId ?? string.Empty;
    }
}
