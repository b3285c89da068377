/*
 * Holds a trigger that fires when one camera, given by a nullable number on the trigger's server,
 * reports tampering. Description shows the camera's name from the server's camera cache, or a
 * fallback text with a logged warning when the camera is not found.
 */
using Client.Common;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.Text.FormattingTools;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public class TamperingTriggerDO : TriggerDO, ICameraTrigger
    {
        private readonly ICacheService cacheService;

        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register("Camera", typeof(int?), typeof(TamperingTriggerDO));

        public TamperingTriggerDO(ServerId serverId)
            : this(null, null, serverId)
        {
        }

        public TamperingTriggerDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.Tampering)
        {
            // The cache service is resolved when the object is built, so ServiceLocator must
            // already provide ICacheService.
            cacheService = ServiceLocator.Get<ICacheService>();
        }

        public int? Camera
        {
            get
            {
                return (int?)GetValue(CameraProperty);
            }
            set
            {
                SetValue(CameraProperty, value);
            }
        }

        public int? Device { get; set; }

        public override string Description
        {
            get
            {
                // The camera is looked up on every read, so a camera removed from the cache
                // switches the text to the missing-camera message.
                var camera = cacheService.GetCache<ICameraCache>(ServerId).FindById(new CameraId(Camera, ServerId));

                if (camera == null)
                {
                    Log.Warn("Displaying incomplete data");
                    return Resources.TamperingTrigger_Description_Missing;
                }

                string cameraName = camera.Name;

                return StringFormat.CurrentCulture(Resources.TamperingTrigger_Description, cameraName);
            }
        }

        public override object Clone()
        {
            // The copy is built with the server-only constructor and then gets Id, but Version is
            // never passed, so the copy's Version is whatever the base sets for null.
            return new TamperingTriggerDO(ServerId)
            {
                Id = Id,
                Camera = Camera,
                Device = Device
            };
        }
    }
}
