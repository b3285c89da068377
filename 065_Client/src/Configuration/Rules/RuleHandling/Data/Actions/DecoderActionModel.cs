/*
 * Represents a decoder rule action that ties a device and a view frame on one server together with
 * a resume timeout in seconds. Its description is built on each read by finding the view frame in
 * the server's cached layout tree and the device in the device cache. Clone and Copy duplicate the
 * three settings, with or without the stored id and version.
 */
#region Using Directives

using System.Globalization;
using System.Text.RegularExpressions;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;

using Client.Common;
using Client.Common.Cache.Devices;
using Client.Common.Cache.Views;
using Client.Properties;
using Client.Views.Data;
using WindowsClientApi.Services.RuleHandling.Actions;

#endregion Using Directives

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    ///     Model for the <see cref="ActionType.Decoder" /> action.
    /// </summary>
    public class DecoderActionModel : ActionModel
    {
        /// <summary>
        /// Both caches are resolved from the service locator at construction and are used only by
        /// Description.
        /// </summary>
        private readonly IViewCacheService viewCacheService;
        private readonly IDeviceCacheService deviceCacheService;

        public DecoderActionModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.Decoder)
        {
            this.viewCacheService = ServiceLocator.Get<IViewCacheService>();
            this.deviceCacheService = ServiceLocator.Get<IDeviceCacheService>();
        }

        public int DeviceId { get => Get<int>(); set => Set(value); }
        public int ViewFrameId { get => Get<int>(); set => Set(value); }
        public uint ResumeTimeoutInSeconds { get => Get<uint>(); set => Set(value); }

        public override string Description
        {
            get
            {
                // The search starts from the server's root frame and walks its whole layout tree.
                var rootViewFrame = this.viewCacheService.GetServerRoot(this.ServerId);

                var viewFrame = FindViewFrame(rootViewFrame.LayoutItems, this.ViewFrameId);
                // Devices are keyed by id together with the server, so the same numeric id on
                // another server does not match.
                var device = this.deviceCacheService.FindById(new DeviceId(this.DeviceId, this.ServerId));

                // The detailed text is used only when both names resolve; otherwise the generic
                // description is returned.
                if (viewFrame?.Name is not null && device?.Name is not null)
                {
                    // Regex.Unescape turns escape sequences written in the resource text into real
                    // characters before the frame name, device name and timeout fill the
                    // placeholders.
                    return string.Format(CultureInfo.CurrentCulture, Regex.Unescape(Resources.DecoderAction_DescriptionWithInfo), viewFrame.Name, device.Name, this.ResumeTimeoutInSeconds);
                }
                return Resources.DecoderAction_Description;
            }
        }

        public override bool IsValid => true;

        public override object Clone()
        {
            return new DecoderActionModel(this.Id, this.Version, this.ServerId)
            {
                DeviceId = this.DeviceId,
                ViewFrameId = this.ViewFrameId,
                ResumeTimeoutInSeconds = this.ResumeTimeoutInSeconds
            };
        }

        public override object Copy()
        {
            // Unlike Clone, leaves Id and Version null while keeping the device, frame and
            // timeout.
            return new DecoderActionModel(null, null, this.ServerId)
            {
                DeviceId = this.DeviceId,
                ViewFrameId = this.ViewFrameId,
                ResumeTimeoutInSeconds = this.ResumeTimeoutInSeconds
            };
        }

        /// <summary>
        /// Depth-first search that returns the first match in layout order, or null when no frame
        /// at any depth has the id.
        /// </summary>
        private ViewFrame FindViewFrame(LayoutItemsCollection layoutItems, int viewFrameId)
        {
            foreach (var item in layoutItems)
            {
                // An item's own id is checked before descending, so a folder whose id matches is
                // returned itself. Example: searching for 7 in a root holding folder 1, which
                // contains frame 7, skips folder 1, recurses into it and returns frame 7.
                if (item.ViewFrameId == viewFrameId)
                {
                    return item.ViewFrame;
                }

                // Only folder frames have children to search, and other frames that do not match
                // are passed over.
                if (item.ViewFrame is FolderViewFrame)
                {
                    var folderViewFrame = (FolderViewFrame)item.ViewFrame;
                    var viewFrame = FindViewFrame(folderViewFrame.LayoutItems, viewFrameId);
                    if (viewFrame != null)
                    {
                        return viewFrame;
                    }
                }
            }
            return null;
        }
    }
}
