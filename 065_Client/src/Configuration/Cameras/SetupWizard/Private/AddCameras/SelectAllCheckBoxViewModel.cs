/*
 * Drives a tri-state select-all checkbox over a collection of checkable items, considering only
 * enabled items. Update derives the state from the items: true when every enabled item is checked,
 * false when none is, null when they are mixed. Setting IsChecked pushes the value onto the
 * enabled items that differ, then raises IsCheckedChanged and notifies all properties. The class
 * subscribes to no item events, so Update runs only when Items is assigned or when called
 * directly. Items must be set before IsChecked, IsEnabled or Update are used.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    using System;
    using System.Linq;

    using Telvonex.Core.System.Events;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

    internal class SelectAllCheckBoxViewModel<T> : ViewModelBase, ISelectAllCheckBoxViewModel<T> where T : ICheckable
    {
        public event EventHandler IsCheckedChanged;

        private bool? isChecked;
        private IConcurrentObservableCollection<T> items;

        public IConcurrentObservableCollection<T> Items
        {
            get => this.items;
            set
            {
                this.items = value;
                this.Update();
            }
        }

        public bool? IsChecked
        {
            get => this.isChecked;
            set
            {
                // Assigning the current value, including null when already indeterminate, does
                // nothing and raises nothing.
                if (value == this.isChecked)
                {
                    return;
                }

                // Null counts as false, so setting null while the state is true unchecks every
                // enabled item and leaves the state false.
                var newValue = value ?? false;
                // Disabled items are never changed. The filtered items are collected into a list
                // before any setter runs, so the query is not enumerated while items change.
                var items = this.Items.Where(item => item.IsEnabled && item.IsChecked != newValue).ToList();
                foreach (var item in items)
                {
                    item.IsChecked = newValue;
                }

                // After this setter the stored state is never null; only Update can make it
                // indeterminate.
                this.isChecked = newValue;
                this.IsCheckedChanged.SafeRaise(this, EventArgs.Empty);
                this.NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// False when Items is empty or every item is disabled.
        /// </summary>
        public bool IsEnabled => this.Items.Any(item => item.IsEnabled);

        public void Update()
        {
            // Example: enabled [checked, unchecked] gives null, and enabled [checked] with a
            // disabled unchecked item gives true. With no enabled items both flags are false, so
            // the state is false.
            var containsChecked = this.Items.Any(item => item.IsChecked && item.IsEnabled);
            var containsUnChecked = this.Items.Any(item => item.IsChecked == false && item.IsEnabled);
            if (containsChecked && containsUnChecked)
            {
                this.isChecked = null;
            }
            else
            {
                this.isChecked = containsChecked;
            }

            this.NotifyAllPropertiesChanged();
        }
    }
}
