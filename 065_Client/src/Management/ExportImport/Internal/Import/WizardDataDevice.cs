/*
 * One device row in the import wizard's selection list: its check and enable state, its data
 * columns, and flags for each server saying whether the address or MAC already exists. Whether the
 * row can be picked depends on the server currently selected, read through a callback. The derived
 * properties are computed on each read and announced only when NotifySelectServerChanged raises
 * their change events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Client.Management.ExportImport.Internal.Import
{
    public class WizardDataDevice : INotifyPropertyChanged
    {
        private bool isChecked;
        private bool deviceSelectIsEnabled;

        public WizardDataDevice()
            : base()
        {
            // New rows start checked and enabled; no handler can be attached yet, so these sets
            // notify nobody.
            IsChecked = true;
            DeviceSelectIsEnabled = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Func<int> GetSelectedServerIndex { get; set; }

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                // Equal values return early, so bindings see no redundant change events.
                if (isChecked == value)
                {
                    return;
                }

                isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
        }

        public bool DeviceSelectIsEnabled
        {
            get => deviceSelectIsEnabled;
            set
            {
                if (deviceSelectIsEnabled == value)
                {
                    return;
                }

                deviceSelectIsEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DeviceSelectIsEnabled)));
            }
        }

        /// <summary>
        /// Plain property: changing it raises no change event.
        /// </summary>
        public bool WasCheckedBeforeSelectAllOrSelectNone { get; set; }

        public Visibility CheckBoxVisible => RowIsSelectable ? Visibility.Visible : Visibility.Hidden;

        public bool AddressIsEnabled => RowIsSelectable;

        public bool MacAddressIsEnabled => RowIsSelectable;

        public bool ModelIsEnabled => RowIsSelectable;

        public bool ProductTypeIsEnabled => RowIsSelectable;

        public bool TagsIsEnabled => RowIsSelectable;

        public string Comment => RowIsSelectable ? "" : "already present";

        public List<WizardDataDeviceAtServer> OccurenceAtServer { get; set; }

        public string MacAddress { get; set; }

        public string Address { get; set; }

        public string Model { get; set; }

        public string ProductType { get; set; }

        public string Tags { get; set; }

        public bool RowIsSelectable
        {
            get
            {
                // With no callback the first server is used. OccurenceAtServer needs an entry at
                // the selected index. Example: at index 1 with AddressExist true, the row is not
                // selectable, its checkbox is hidden and Comment reads "already present".
                var serverSelectedIndex = GetSelectedServerIndex?.Invoke() ?? 0;
                return !OccurenceAtServer[serverSelectedIndex].MacAddressExist
                    && !OccurenceAtServer[serverSelectedIndex].AddressExist;
            }
        }

        /// <summary>
        /// Raises change events for the seven view properties derived from RowIsSelectable, so the
        /// grid refreshes after a server change.
        /// </summary>
        public void NotifySelectServerChanged()
        {
            var propertyNames = new string[]
            {
                nameof(CheckBoxVisible),
                nameof(AddressIsEnabled),
                nameof(MacAddressIsEnabled),
                nameof(ModelIsEnabled),
                nameof(ProductTypeIsEnabled),
                nameof(TagsIsEnabled),
                nameof(Comment)
            };

            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
