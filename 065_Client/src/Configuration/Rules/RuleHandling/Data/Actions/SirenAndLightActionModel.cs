using System.Globalization;
using System.Text.RegularExpressions;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.Devices;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    /// Rule action that turns a siren and light profile on or off on a device.
    /// </summary>
    public class SirenAndLightActionModel : ActionModel
    {
        private readonly IDeviceCacheService deviceCacheService;

        /// <summary>
        /// All state comes through this constructor, which Clone and Copy reuse. The device cache
        /// is resolved here and must be registered.
        /// </summary>
        public SirenAndLightActionModel(int? id, int? version, ServerId serverId, int? deviceId = null, string profileName = null, bool activateProfile = false, bool useTriggerDuration = false)
            : base(id, version, serverId, ActionType.SirenAndLight)
        {
            this.deviceCacheService = ServiceLocator.Get<IDeviceCacheService>();
            DeviceId = deviceId;
            ProfileName = profileName;
            ActivateProfile = activateProfile;
            UseTriggerDuration = useTriggerDuration;
        }

        /// <summary>
        /// Gets or sets the device id.
        /// </summary>
        /// <value>The device id.</value>
        public int? DeviceId
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the name of the profile.
        /// </summary>
        /// <value>The name of the profile.</value>
        public string ProfileName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the activate profile.
        /// </summary>
        /// <value>The activate profile.</value>
        public bool ActivateProfile
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use trigger duration].
        /// </summary>
        /// <value><c>true</c> if [use trigger duration]; otherwise, <c>false</c>.</value>
        public bool UseTriggerDuration
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public override string Description
        {
            get
            {
                // The device is looked up on every read. When it is not in the cache, a warning is
                // logged and the error text is returned.
                var device = this.deviceCacheService.FindById(new DeviceId(DeviceId, ServerId));

                // ActivateProfile picks the On or Off word. UseTriggerDuration does not appear in
                // the text.
                if (device != null)
                    return string.Format(CultureInfo.CurrentCulture,
                        Regex.Unescape(Client.Properties.Resources.SirenAndLightAction_Description),
                        ActivateProfile ? global::Client.Properties.Resources.On : global::Client.Properties.Resources.Off, ProfileName, device.Name);
                Log.Warn("Failed to get device by ID.");
                return Resources.SirenAndLight_Error_Message;
            }
        }

        /// <summary>
        /// Gets the valid.
        /// </summary>
        /// <value>The valid.</value>
        public override bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SirenAndLightActionModel(Id, Version, ServerId, DeviceId, ProfileName, ActivateProfile,
                UseTriggerDuration);
        }

        /// <summary>
        /// Copy this instance as a new.
        /// </summary>
        /// <returns></returns>
        public override object Copy()
        {
            // Only Id and Version are dropped. Device, profile name and both flags carry over.
            return new SirenAndLightActionModel(null, null, ServerId, DeviceId, ProfileName, ActivateProfile,
                UseTriggerDuration);
        }
    }
}
