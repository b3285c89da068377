/*
 * Wraps one camera's trigger capabilities as a selectable list item. It takes the enabled state
 * and the sort name from the camera cache when the camera is cached there, and otherwise from the
 * capability's device data. Name prefers the camera's name and falls back to the device's; it is
 * also the only value offered for filtering and the text that ToString returns.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.NaturalSorting;
using WindowsClientApi.Services.RuleHandling;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    public class CameraViewModel : SelectableItemViewModelBase
    {
        private readonly CameraTriggerCapabilitiesDto capabilities;

        /// <summary>
        /// Resolves the camera cache through ServiceLocator for callers that do not pass one in.
        /// </summary>
        public CameraViewModel(CameraTriggerCapabilitiesDto capabilities) : this(capabilities, ServiceLocator.Get<ICameraCacheService>()) { }

        public CameraViewModel(CameraTriggerCapabilitiesDto capabilities, ICameraCacheService cameraCacheService)
        {
            Parameter.RequiresNotNull(capabilities);

            this.capabilities = capabilities;

            // CameraId here is the nullable property below, which reads the capabilities field, so
            // that field has to be assigned first.
            var camera = cameraCacheService.FindCamera(new CameraId(CameraId, (ServerId)capabilities.ServerId));
            if (camera != null)
            {
                IsEnabled = camera.IsEnabled;
                SortableName = camera.SortableName;
            }
            else
            {
                // For now, the camera capabilities doesn't contain IsEnabled property,
                // it only contains the Device data, so we determine if the camera is enabled based on that.
                IsEnabled = capabilities.Device != null;
                SortableName = new ComparableName(capabilities.Device?.Name);
            }
        }

        public string Name => capabilities.Camera != null ? capabilities.Camera.Name : capabilities.Device.Name;

        public ComparableName SortableName
        {
            get => Get<ComparableName>();
            set => Set(value);
        }

        /// <summary>
        /// A plain auto-property, so unlike SortableName it raises no change notification when it
        /// is set.
        /// </summary>
        public bool IsEnabled { get; set; }

        internal int? CameraId => capabilities.Camera?.Id;

        internal int? DeviceId => capabilities.Device?.Id;

        public object[] GetFilterableObjects()
        {
            object[] objects = {Name};
            return objects;
        }

        public override string ToString() => Name;
    }
}
