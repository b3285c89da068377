namespace Client.Tabs.Private.NewTab
{
    using System.Collections.ObjectModel;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// One labelled group of new-tab menu entries; the collection passed in is kept as is, not
    /// copied.
    /// </summary>
    public class GroupMenuItemViewModel : ViewModelBase
    {
        public GroupMenuItemViewModel(string name, ObservableCollection<MenuItemViewModel> items)
        {
            this.Items = items;
            this.GroupName = name;
        }

        public string GroupName
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Never set in this file, so it stays false unless a caller or binding sets it.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public ObservableCollection<MenuItemViewModel> Items
        {
            get
            {
                return this.Get<ObservableCollection<MenuItemViewModel>>();
            }

            set
            {
                this.Set(value);
            }
        }
    }
}
