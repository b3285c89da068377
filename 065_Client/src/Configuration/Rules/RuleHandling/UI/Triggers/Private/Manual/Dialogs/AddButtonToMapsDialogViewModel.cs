/*
 * Dialog state for binding one Button to maps, where a map's IsBound flag is the only thing
 * changed. BoundMaps reads the bound maps, and assigning it resets every map before marking the
 * given ids. The bind command copies the clicked map's state to the selection, or toggles the
 * selection when no map is given. OK is always accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Dialogs
{
    internal class AddButtonToMapsDialogViewModel : DialogViewModelBase, IAddButtonToMapsDialogViewModel
    {
        public IConcurrentObservableCollection<BindableMapViewModel> Maps { get; } = new ConcurrentObservableCollection<BindableMapViewModel>();

        public IConcurrentObservableCollection<object> SelectedMaps { get; } = new ConcurrentObservableCollection<object>();

        public AddButtonToMapsDialogViewModel()
        {
            this.BindCommand = new RelayCommand(BindMaps);
        }

        public System.Windows.Input.ICommand BindCommand { get; }

        public Button Button
        {
            get { return Get<Button>(); }
            set { Set(value); }
        }

        public static double ButtonBoundToMapColumnWidth =>
            Configuration.Application.Settings.DialogConfiguration.DefaultColumnWidths.ButtonBoundToView;

        public static double MapNameColumnWidth =>
            Configuration.Application.Settings.DialogConfiguration.DefaultColumnWidths.CameraName;

        public IEnumerable<BindableMapViewModel> BoundMaps
        {
            // A lazy query that re-reads the IsBound flags each time it is enumerated.
            get { return this.Maps.Where(map => map.IsBound); }
            set
            {
                // Assigning BoundMaps replaces the bound set rather than adding to it. Ids not
                // found in Maps are ignored, and the break marks only the first map with a
                // matching id.
                UnbindAll();
                foreach (BindableMapViewModel mapToBind in value)
                {
                    foreach (BindableMapViewModel map in this.Maps)
                    {
                        if (map.Id == mapToBind.Id)
                        {
                            map.IsBound = true;
                            break;
                        }
                    }
                }
            }
        }

        protected override bool OnOk()
        {
            Log.Info("ControlEvent - Clicked OK");
            return true;
        }

        private void BindMaps(object parameter)
        {
            // The as cast turns a parameter of any other type into null, which leads to the toggle
            // branch.
            var map = parameter as BindableMapViewModel;
            var selectedMaps = this.SelectedMaps.Cast<BindableMapViewModel>().ToList();
            // A clicked map outside the selection changes nothing here. The selected maps take the
            // clicked map's current IsBound.
            if (map != null && this.SelectedMaps.Contains(map))
            {
                selectedMaps.ForEach(m => m.IsBound = map.IsBound);
            }
            else if (map == null && this.SelectedMaps.Any())
            {
                // Every selected map gets the opposite of the first selected map's state. Example:
                // first map unbound, so all selected maps become bound.
                bool isBound = !selectedMaps.First().IsBound;
                selectedMaps.ForEach(m => m.IsBound = isBound);
            }
        }

        private void UnbindAll()
        {
            foreach (BindableMapViewModel map in this.Maps)
            {
                map.IsBound = false;
            }
        }
    }
}
