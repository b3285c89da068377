/*
 * Holds a rule action that sets the recording state for one camera stream, with the time to keep
 * before and after the trigger. Description names the stream's camera. Clone copies the stream
 * configuration through its own Clone, and EqualsConfiguration, GetIdentical and IsUnique compare
 * actions by quality level and buffer times to find matching profiles in a collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Cameras.Record.Data;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    public class RecordActionDO : ActionDO
    {
        #region Properties

        /// <summary>
        /// The registered name is "MediaStreamConfiguration", so bindings that use the registered
        /// name must use that one.
        /// </summary>
        public static readonly DependencyProperty CameraStreamConfigurationProperty =
            DependencyProperty.Register("MediaStreamConfiguration", typeof (StreamConfigurationDO), typeof (RecordActionDO));

        /// <summary>
        /// PreBuffer defaults to 3 seconds and PostBuffer to 5 seconds.
        /// </summary>
        public static readonly DependencyProperty PreBufferProperty =
            DependencyProperty.Register("PreBuffer", typeof (TimeSpan), typeof (RecordActionDO),
                new PropertyMetadata(TimeSpan.FromSeconds(3.0)));

        public static readonly DependencyProperty PostBufferProperty =
            DependencyProperty.Register("PostBuffer", typeof (TimeSpan), typeof (RecordActionDO),
                                        new PropertyMetadata(TimeSpan.FromSeconds(5.0)));

        public StreamConfigurationDO CameraStreamConfiguration
        {
            get { return (StreamConfigurationDO) GetValue(CameraStreamConfigurationProperty); }
            set { SetValue(CameraStreamConfigurationProperty, value); }
        }

        public TimeSpan PreBuffer
        {
            get { return (TimeSpan) GetValue(PreBufferProperty); }
            set { SetValue(PreBufferProperty, value); }
        }

        public TimeSpan PostBuffer
        {
            get { return (TimeSpan) GetValue(PostBufferProperty); }
            set { SetValue(PostBufferProperty, value); }
        }

        public override string Description
        {
            get
            {
                // Reads CameraName through CameraStreamConfiguration, so a configuration must be
                // set before the description is requested.
                return
                    string.Format(CultureInfo.CurrentCulture, Resources.RuleHandling_RecordDescription,
                                  CameraStreamConfiguration.CameraName);
            }
        }

        #endregion

        public RecordActionDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.SetRecordingState)
        {
        }

        #region Overrides of ActionDO
        public override object Clone()
        {
            // The stream configuration is copied with its own Clone rather than sharing the
            // reference.
            RecordActionDO clone = new RecordActionDO(Id, Version, ServerId)
                                       {
                                           CameraStreamConfiguration =
                                               (StreamConfigurationDO) CameraStreamConfiguration.Clone(),
                                           PreBuffer = PreBuffer,
                                           PostBuffer = PostBuffer
                                       };
            return clone;
        }

        #endregion

        /// <summary>
        /// Only the quality level and both buffer times are compared, so two actions on different
        /// cameras with the same quality, 3 s pre-buffer and 5 s post-buffer count as equal.
        /// </summary>
        internal bool EqualsConfiguration(RecordActionDO other)
        {
            return CameraStreamConfiguration.QualityLevel == other.CameraStreamConfiguration.QualityLevel
                   && PostBuffer == other.PostBuffer
                   && PreBuffer == other.PreBuffer;
        }

        /// <summary>
        /// Returns the first profile for which EqualsConfiguration holds, or null when none does.
        /// </summary>
        internal RecordActionDO GetIdentical(ObservableCollection<RecordActionDO> profiles)
        {
            return profiles.FirstOrDefault(EqualsConfiguration);
        }

        /// <summary>
        /// An empty collection gives true, because GetIdentical then returns null.
        /// </summary>
        internal bool IsUnique(ObservableCollection<RecordActionDO> profiles)
        {
            return GetIdentical(profiles) == null;
        }
    }
}
