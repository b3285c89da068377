/*
 * Summary plugin of the camera-configuration step, listing the cameras being configured and
 * tracking whether disks are still loading. Initiate takes the cameras from the wizard state and
 * subscribes to disk changes; Uninitiate removes that subscription. NavigatedTo and NavigatedFrom,
 * called by the hosting page when this plugin is selected or left, switch three filter flags on
 * every camera on and off and resynchronise the loading flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Telvonex.Cairo.Foundation;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Dialog;
using Telvonex.UI.Mvvm.Utility;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.View;
using Client.Common.UI;
using Client.Common.UI.CardView;
using Client.Common.UI.Controls;
using Client.Common.UI.Converters;
using Client.Common.UI.Extensions;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Cameras.SetupWizard.Private.Configure.Storage;
using Client.Properties;
using Client.Themes;
using Client.Themes.Views;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Summary
{
    internal class SummaryViewModel : CameraConfigurePluginBase
    {
        private readonly IStorageService storageService;

        public override string Title { get; } = Resources.ConfigureCameras_SummaryViewModel_Title;

        public SummaryViewModel(IStorageService storageService)
        {
            this.storageService = storageService;

            this.SelectedItems = new ObservableCollection<object>();
            // Starts empty so NavigatedTo and NavigatedFrom iterate nothing if they run before
            // Initiate; an empty sequence of the concrete type fits the interface-typed property
            // through covariance.
            this.Cameras = Enumerable.Empty<ConfigureDiscoveredCamera>();
        }

        public override ImageSource TitleImageSource => ThemeImageConstants.Summary;

        public override CameraConfigurePluginOrder Order { get; }

        public IEnumerable<IConfigureDiscoveredCamera> Cameras
        {
            get => this.Get<IEnumerable<IConfigureDiscoveredCamera>>();
            set => this.Set(value);
        }

        public ObservableCollection<object> SelectedItems
        {
            get => this.Get<ObservableCollection<object>>();
            set => this.Set(value);
        }
        
        public bool IsLoadingDisks
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public override void Initiate(SetupWizardState state)
        {
            this.Cameras = state.CamerasToConfigure;
            this.storageService.DisksChanged += this.StorageServiceOnDisksChanged;
        }

        public override void Uninitiate(SetupWizardState state)
        {
            this.storageService.DisksChanged -= this.StorageServiceOnDisksChanged;
        }

        public override void NavigatedTo(SetupWizardState state)
        {
            // Every camera gets all three filter flags set while this page is shown; NavigatedFrom
            // clears the same three, so a change to one list needs the matching change in the
            // other.
            foreach (var camera in this.Cameras)
            {
                camera.FilterRetentionTime = true;
                camera.FilterRecordingMethod = true;
                camera.FilterStorage = true;
            }

            // Read here as well as in the handler, so the flag is current on arrival even if no
            // DisksChanged event has fired since Initiate.
            this.IsLoadingDisks = this.storageService.IsLoadingStorages;
        }

        public override void NavigatedFrom(SetupWizardState state)
        {
            foreach (var camera in this.Cameras)
            {
                camera.FilterRetentionTime = false;
                camera.FilterRecordingMethod = false;
                camera.FilterStorage = false;
            }
        }

        private void StorageServiceOnDisksChanged(object sender, EventArgs args)
        {
            this.IsLoadingDisks = this.storageService.IsLoadingStorages;
        }
    }
}
