/*
 * Timeline icon for a body-worn camera metadata entry, built from a DTO, that supplies bindable
 * text for a tooltip view and a popup. Most properties are stored through the view-model base's
 * Get/Set. The GPS and category getters prefix the stored text with a localized label, and
 * LongDescription decides whether the description exceeds limits that are larger when no GPS text
 * is shown. The snapshot image is fetched lazily: a read that finds no image starts a background
 * load through the snapshot service, and the bitmap is stored once it arrives.
 * GetFilterableObjects supplies the values a filter searches.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;
using Client.Themes;
using Client.Views.Tab.Playback;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WindowsClientApi.Video.Bodyworn;

namespace Client.Common.Cache.BodywornMetadata
{
    public class BodywornMetadataInfo : TimelineIcon, IFilterable
    {
        /// <summary>
        /// With GPS text shown, a description counts as long above 3 lines or 128 characters;
        /// without GPS text the limits are 6 lines and 256 characters.
        /// </summary>
        private const int MaxDescriptionLength = 128;
        private const int MaxDescriptionLengthNoGps = 256;
        private const int MaxDescriptionLines = 3;
        private const int MaxDescriptionLinesNoGps = 6;

        private readonly IRecordingInformationSnapshotService bodywornMetadataSnapshotService;

        /// <summary>
        /// The DTO's server ID is used both as the icon's server and to build the camera ID. The
        /// activation time becomes the timeline position, and FilterKey ties the icon to the
        /// body-worn metadata filter.
        /// </summary>
        public BodywornMetadataInfo(IRecordingInformationSnapshotService bodywornMetadataSnapshotService,
            BodywornMetadataInfoDto dto)
            : base(dto.Id, dto.Version, (ServerId)dto.ServerId, new CameraId(dto.CameraId, (ServerId)dto.ServerId), FilterKey, dto.ActivationTime, ThemeImageConstants.AcsBookmarkMark, new Size(7, 9), Telvonex.UI.Components.Fonts.TimelineIcons.TagIconUnicodeString)
        {
            this.bodywornMetadataSnapshotService = bodywornMetadataSnapshotService;
            ActivationType = dto.ActivationType;
            UserName = dto.UserName;
            Description = dto.Description;
            GpsCoordinatesOn = dto.CoordinatesOn;
            GpsCoordinatesOff = dto.CoordinatesOff;
            Category = dto.Category;
            AuditTrail = dto.AuditTrail;
            ToolTipViewType = typeof(BodywornMetadataToolTipView);
            // The command flips IsPopupOpen, so one command both opens and closes the popup.
            TogglePopupCommand = new RelayCommand(() => IsPopupOpen = !IsPopupOpen);
        }

        public ICommand TogglePopupCommand { get; set; }

        public string ActivationType
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool IsRecordingLocked
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Position holds the activation time passed to the base; LocalTime converts it for display
        /// and for the filter text.
        /// </summary>
        public DateTime LocalTime { get { return Position.ToLocalTime(); } }

        public DateTime Time { get { return Position; } }

        public string UserName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Description
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool LongDescription
        {
            get
            {
                // A null description is never long.
                if (Description == null) { return false; }

                // This checks the decorated getters, which return an empty string when the stored
                // value is null or whitespace, so this branch means neither GPS value has text.
                if (GpsCoordinatesOn.IsEmpty() && GpsCoordinatesOff.IsEmpty())
                {
                    // Lines are counted by splitting on newlines. Example: a 4-line, 200-character
                    // description is not long here (4 ≤ 6, 200 ≤ 256), but it is long when GPS
                    // text is shown (4 > 3).
                    return Description.Split('\n').Length > MaxDescriptionLinesNoGps || Description.Length > MaxDescriptionLengthNoGps;
                }

                return Description.Split('\n').Length > MaxDescriptionLines || Description.Length > MaxDescriptionLength;
            }
        }

        public string GpsCoordinatesOn
        {
            get
            {
                // The stored value is the raw coordinates; the label is added on each read and is
                // not stored.
                var coordinatesOn = Get<string>();

                if (!string.IsNullOrWhiteSpace(coordinatesOn))
                {
                    return Resources.BodyWorn_LocationAtActivation + ": " + coordinatesOn;
                }

                return string.Empty;
            }

            set { Set(value); }
        }

        public bool IsPopupOpen
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string GpsCoordinatesOff
        {
            get
            {
                var coordinatesOff = Get<string>();

                if (!string.IsNullOrWhiteSpace(coordinatesOff))
                {
                    return Resources.BodyWorn_LocationAtDeactivation + ": " + coordinatesOff;
                }

                return string.Empty;
            }

            set { Set(value); }
        }

        public string Category
        {
            get
            {
                var category = Get<string>();

                return string.IsNullOrWhiteSpace(category) ? string.Empty : Resources.BodyWorn_Category + ": " + category;
            }

            set { Set(value); }
        }

        public string AuditTrail
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string MetadataInfo
        {
            // The decorated parts are joined with spaces, so empty parts leave only the
            // separators.
            get { return Category + "  " + ActivationType + "  " + GpsCoordinatesOn + " " + GpsCoordinatesOff; }
        }

        public ImageSource Snapshot
        {
            get
            {
                var snapshot = Get<ImageSource>();

                if (snapshot is null)
                {
                    // This read still returns null; the loaded bitmap is stored later under the
                    // Snapshot name by the background task.
                    UpdateSnapshot();
                }

                return snapshot;
            }
        }

        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public static string FilterKey { get { return "BodywornMetadata"; } }
        [SuppressMessage("Microsoft.Usage", "CA2301:EmbeddableTypesInContainersRule")]

        public object[] GetFilterableObjects()
        {
            // Filter text uses the local time formatted in the current culture and the decorated
            // GPS and category strings, so their labels are searchable too.
            return new object[] { ActivationType, LocalTime.ToString(CultureInfo.CurrentCulture), GpsCoordinatesOn, GpsCoordinatesOff, Category, AuditTrail, Description };
        }
        private void UpdateSnapshot()
        {
            // Reads made while a fetch is in progress do not start another one.
            if (IsLoading)
            {
                return;
            }

            IsLoading = true;
            Task.Run(async () =>
            {
                try
                {
                    // The snapshot is requested for the camera's database ID, the server and the
                    // entry's time, with no cancellation.
                    var bitmap = await bodywornMetadataSnapshotService.GetSnapshotAsync(CameraId.DatabaseId, ServerId, Time, CancellationToken.None);

                    Set<BitmapSource>(bitmap, nameof(Snapshot));
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Info("Unable to fetch bodyworn recording snapshot");
                }
                finally
                {
                    IsLoading = false;
                }
            }).FailOnFaulted();
        }
    }
}
