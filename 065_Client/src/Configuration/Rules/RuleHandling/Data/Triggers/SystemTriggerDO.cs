/*
 * Holds a trigger that fires on system events. Boolean flags choose recording errors, a full disk,
 * lost contact with a disk and lost camera connections. For lost connections, either all cameras
 * or a collection of camera ids applies. Description adds one line for each set flag. For the
 * lost-connection line it takes camera names from the server's camera cache, or the total camera
 * count when all cameras are selected. Clone copies the flags, but the copy shares the same camera
 * id collection with the original.
 */
using Client.Common;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Triggers;
using System.Text;
using System.Collections.ObjectModel;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public class SystemTriggerDO : TriggerDO
    {
        private readonly ICacheService cacheService;

        /// <summary>
        /// The five flags are registered without metadata, so each defaults to false.
        /// </summary>
        public static readonly DependencyProperty OnRecordingErrorProperty =
            DependencyProperty.Register("OnRecordingError", typeof(bool), typeof(SystemTriggerDO));

        public static readonly DependencyProperty OnLostConnectionProperty =
            DependencyProperty.Register("OnLostConnection", typeof(bool), typeof(SystemTriggerDO));

        public static readonly DependencyProperty OnDiskFullProperty =
            DependencyProperty.Register("OnDiskFull", typeof(bool), typeof(SystemTriggerDO));

        public static readonly DependencyProperty OnNoContactWithDiskProperty =
            DependencyProperty.Register("OnNoContactWithDisk", typeof(bool), typeof(SystemTriggerDO));

        public static readonly DependencyProperty OnSelectedAllCamerasProperty =
            DependencyProperty.Register("OnSelectedAllCameras", typeof(bool), typeof(SystemTriggerDO));

        public static readonly DependencyProperty CameraIdProperty =
            DependencyProperty.Register("CameraID", typeof(Collection<int?>), typeof(SystemTriggerDO));

        public SystemTriggerDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.System)
        {
            // The constructor sets an empty collection, so CameraIds is not null after
            // construction even though the property's own default is null.
            CameraIds = new Collection<int?>();
            this.cacheService = ServiceLocator.Get<ICacheService>();
        }

        public bool OnRecordingError
        {
            get
            {
                return (bool)GetValue(OnRecordingErrorProperty);
            }
            set
            {
                SetValue(OnRecordingErrorProperty, value);
            }
        }

        public bool OnLostConnection
        {
            get
            {
                return (bool)GetValue(OnLostConnectionProperty);
            }
            set
            {
                SetValue(OnLostConnectionProperty, value);
            }
        }

        public bool OnDiskFull
        {
            get
            {
                return (bool)GetValue(OnDiskFullProperty);
            }
            set
            {
                SetValue(OnDiskFullProperty, value);
            }
        }

        public bool OnNoContactWithDisk
        {
            get
            {
                return (bool)GetValue(OnNoContactWithDiskProperty);
            }
            set
            {
                SetValue(OnNoContactWithDiskProperty, value);
            }
        }

        public bool OnSelectedAllCameras
        {
            get
            {
                return (bool)GetValue(OnSelectedAllCamerasProperty);
            }
            set
            {
                SetValue(OnSelectedAllCamerasProperty, value);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Simplifies usage.")]
        public Collection<int?> CameraIds
        {
            get
            {
                return (Collection<int?>)GetValue(CameraIdProperty);
            }
            set
            {
                SetValue(CameraIdProperty, value);
            }
        }

        /// <summary>
        /// Lines always come in the same order: recording error, disk full, no disk contact, then
        /// lost connection. OnSelectedAllCameras adds no line of its own and only changes the
        /// lost-connection text. If no flag is set, the result is an empty string.
        /// </summary>
        public override string Description
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (OnRecordingError)
                {
                    sb.AppendLine(Resources.SystemTrigger_OnRecordingError_Description);
                }

                if (OnDiskFull)
                {
                    sb.AppendLine(Resources.SystemTrigger_OnFullDisk_Description);
                }

                if (OnNoContactWithDisk)
                {
                    sb.AppendLine(Resources.SystemTrigger_OnNoContactWithNetworkDisk_Description);
                }

                if (OnLostConnection)
                {
                    string onLostConnectionString = BuildOnLostConnectionString();
                    sb.AppendLine(onLostConnectionString);
                }

                // TrimEnd removes the newline after the last line. For example, with OnDiskFull
                // and OnLostConnection set, the result is exactly two lines with no trailing
                // break.
                return sb.ToString().TrimEnd();
            }
        }

        public override object Clone()
        {
            return new SystemTriggerDO(Id, Version, ServerId)
            {
                OnLostConnection = OnLostConnection,
                OnDiskFull = OnDiskFull,
                OnNoContactWithDisk = OnNoContactWithDisk,
                CameraIds = CameraIds,
                OnSelectedAllCameras = OnSelectedAllCameras,
                OnRecordingError = OnRecordingError
            };
        }

        /// <summary>
        /// Builds the lost-connection line. When the cache holds no cameras it logs a warning and
        /// formats an empty name list.
        /// </summary>
        private string BuildOnLostConnectionString()
        {
            StringBuilder camNames = new StringBuilder();
            ICameraCache cameraCache = cacheService.GetCache<ICameraCache>(ServerId);

            if (cameraCache.List.Count > 0)
            {
                if (OnSelectedAllCameras)
                {
                    // With all cameras selected, the number comes from the cache size, not from
                    // CameraIds. For example, 12 cached cameras give the count 12.
                    camNames.Append(string.Format(CultureInfo.InvariantCulture, Resources.SystemTriggerDialog_All_Num_Devices, cameraCache.List.Count));
                }
                else
                {
                    // countDown starts at the full id count and drops only for cameras found in
                    // the cache, and a separator follows a name while countDown is still above
                    // zero. For example, ids 4 and 7, both found: after the first name countDown
                    // is 1, so ", " is added; after the second it is 0, so nothing is added.
                    int countDown = CameraIds.Count;

                    foreach (int? camId in CameraIds)
                    {
                        if (camId != null)
                        {
                            var cam = cameraCache.FindById(new CameraId(camId, ServerId));

                            if (cam != null)
                            {
                                camNames.Append(cam.Name);

                                countDown--;
                                if (countDown > 0)
                                {
                                    camNames.Append(", ");
                                }
                            }
                            else
                            {
                                Log.Warn("Displaying incomplete data");
                            }
                        }
                    }
                }
            }
            else
            {
                Log.Warn("Displaying incomplete data");
            }

            // The StringBuilder is passed as a format argument, so its ToString text fills the
            // placeholder.
            return string.Format(CultureInfo.InvariantCulture, Resources.SystemTrigger_OnLostConnection_Description, camNames);
        }
    }
}
