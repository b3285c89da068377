/*
 * Asks a camera list item's model to refresh its snapshot and server name, but only while the
 * item's element is loaded and visible. Loading triggers a snapshot update. Becoming visible or
 * hidden triggers both updates. Servers being added or removed trigger a server-name refresh, so
 * hidden items catch up once they are shown again.
 */
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace Client.Views.Navigation.Private.Behaviors
{
    public class CameraItemBehavior : BehaviorBase<FrameworkElement>
    {
        private readonly IServerInformationService serverInformationService;

        public CameraItemBehavior()
        {
            this.serverInformationService = ServiceResolver.Resolve<IServerInformationService>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.Loaded += OnLoaded;
            this.AssociatedObject.IsVisibleChanged += OnIsVisibleChanged;
            this.serverInformationService.ServerAdded += this.ServerChanged;
            this.serverInformationService.ServerRemoved += this.ServerChanged;
            // If the element is already loaded when the behavior attaches, Loaded will not fire
            // for it, so the snapshot update is run by hand here.
            if (this.AssociatedObject.IsLoaded)
                this.OnLoaded(this, new RoutedEventArgs());
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.Loaded -= OnLoaded;
            this.AssociatedObject.IsVisibleChanged -= OnIsVisibleChanged;
            this.serverInformationService.ServerAdded -= this.ServerChanged;
            this.serverInformationService.ServerRemoved -= this.ServerChanged;
        }

        private void UpdateSnapshot()
        {
            // IsVisibleChanged also fires when the element is hidden, so this guard makes the hide
            // transition a no-op.
            if (!this.AssociatedObject.IsLoaded || !this.AssociatedObject.IsVisible)
                return;

            // A data context of any other type is ignored.
            if (this.AssociatedObject.DataContext is CameraItemModel cameraItem)
                cameraItem.UpdateSnapshot();
        }

        private void RefreshServername()
        {
            if (!this.AssociatedObject.IsLoaded || !this.AssociatedObject.IsVisible)
                return;

            (this.AssociatedObject.DataContext as CameraItemModel)?.RefreshServerName();
        }

        private void ServerChanged(object sender, ServersChangedEventArgs e)
        {
            this.RefreshServername();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.UpdateSnapshot();
            this.RefreshServername();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.UpdateSnapshot();
        }
    }
}
