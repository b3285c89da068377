/*
 * Holds the settings of a rule action that shows live video for one camera or one view, with an
 * optional PTZ preset and a flag to bring the window to the front. The values live in WPF
 * dependency properties so editors can bind to them. Description turns the current settings into
 * display text by looking up the camera or view in the server's caches, which it reaches through
 * the cache service fetched in the constructor. Clone builds a separate instance with the same
 * settings.
 */
using Client.Common;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    /// <summary>
    /// A camera takes precedence over a view: when CameraId is set, ViewId is not consulted for the
    /// description.
    /// </summary>
    public class LiveViewActionDO : ActionDO
    {
        private readonly ICacheService cacheService;


        #region Properties

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof (string), typeof (LiveViewActionDO));

        public static readonly DependencyProperty CameraIdProperty =
            DependencyProperty.Register("CameraID", typeof (int?), typeof (LiveViewActionDO));

        public static readonly DependencyProperty ViewIdProperty =
            DependencyProperty.Register("ViewId", typeof (int?), typeof (LiveViewActionDO));

        /// <summary>
        /// BringToFront defaults to true, so a new action brings the window forward unless it is
        /// switched off.
        /// </summary>
        public static readonly DependencyProperty BringToFrontProperty =
            DependencyProperty.Register("BringToFront", typeof (bool), typeof (LiveViewActionDO),
                                        new PropertyMetadata(true));

        public static readonly DependencyProperty SelectedPtzPresetProperty =
            DependencyProperty.Register("SelectedPtzPreset", typeof (string), typeof (ActionDO));

        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public int? CameraId
        {
            get { return (int?) GetValue(CameraIdProperty); }
            set { SetValue(CameraIdProperty, value); }
        }

        public int? ViewId
        {
            get { return (int?) GetValue(ViewIdProperty); }
            set { SetValue(ViewIdProperty, value); }
        }

        public bool BringToFront
        {
            get { return (bool) GetValue(BringToFrontProperty); }
            set { SetValue(BringToFrontProperty, value); }
        }

        public string SelectedPtzPreset
        {
            get { return (string) GetValue(SelectedPtzPresetProperty); }
            set { SetValue(SelectedPtzPresetProperty, value); }
        }

        /// <summary>
        /// Example: CameraId 5 names camera "Gate" with a preset "Home" selected and BringToFront
        /// true; the preset text is formatted with "Gate" and "Home", then a newline and the
        /// bring-to-front text follow. With neither camera nor view set, only the bring-to-front
        /// text remains, or an empty string if that flag is false.
        /// </summary>
        public override string Description
        {
            get
            {
                StringBuilder description = new StringBuilder();


                // Both lookups use ServerId, so the IDs must belong to that server's caches.
                if (CameraId != null)
                {
                    ICameraCache cache = cacheService.GetCache<ICameraCache>(ServerId);
                    CameraModel cameraDO = cache.FindById(new Client.Common.CameraId(CameraId, ServerId));
                    if (cameraDO != null)
                    {
                        // The preset wording is used only while the selected name still matches a
                        // preset on the cached camera; otherwise the plain camera wording is used.
                        if (SelectedPtzPreset != null && cameraDO.PtzPresets.Any(preset => preset.Name == SelectedPtzPreset))
                        {
                            // Regex.Unescape turns escape sequences in the resource text, such as
                            // \n, into real characters before formatting.
                            string str = Regex.Unescape(Resources.LiveViewActionDO_Description_WithGoToCameraPtzPreset);
                            description.Append(string.Format(CultureInfo.CurrentCulture, str, cameraDO.Name,
                                                             SelectedPtzPreset));
                        }
                        else
                        {
                            description.Append(string.Format(CultureInfo.CurrentCulture,
                                                             Regex.Unescape(
                                                                 Resources.LiveViewActionDO_Description_WithGoToCamera),
                                                             cameraDO.Name));
                        }
                    }
                    else
                    {
                        // A camera missing from the cache adds no camera text; the method logs and
                        // carries on to the bring-to-front part.
                        Log.Error("Failed to get camera by id.");
                    }
                }
                else if (ViewId != null)
                {
                    IViewCache cache = cacheService.GetCache<IViewCache>(ServerId);
                    ViewFrame viewFrame = cache.GetViewFrameById(ViewId.Value);

                    if (viewFrame != null)
                    {
                        // The view ID serves as a view frame ID to find the layout item, and the
                        // shown name comes from that item's frame.
                        LayoutItem item = cache.GetLayoutItemByViewFrameId((int) ViewId);
                        description.Append(string.Format(CultureInfo.CurrentCulture,
                                                         Regex.Unescape(
                                                             Resources.LiveViewActionDO_Description_WithGoToView),
                                                         item.ViewFrame.Name));
                    }
                    else
                    {
                        Log.Error("Failed to get view by id");
                    }
                }

                if (BringToFront)
                {
                    // The newline is added only when camera or view text came first, so the result
                    // never begins with an empty line.
                    if (description.Length > 0)
                    {
                        description.Append(Environment.NewLine);
                    }

                    description.Append(Regex.Unescape(Resources.LiveViewActionDO_Description_BringToFront));
                }
                return description.ToString();
            }
        }

        #endregion

        public LiveViewActionDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.LiveViewAction)
        {
            // The cache service is resolved once here, and Description relies on it for every
            // lookup.
            cacheService = ServiceLocator.Get<ICacheService>();
        }

        #region Overrides of ActionDO

        public override object Clone()
        {
            // Id, Version and ServerId pass through the constructor; CameraId, ViewId,
            // BringToFront and SelectedPtzPreset are copied as values.
            LiveViewActionDO clone = new LiveViewActionDO(Id, Version, ServerId)
            {
                CameraId = CameraId,
                ViewId = ViewId,
                BringToFront = BringToFront,
                SelectedPtzPreset = SelectedPtzPreset,
            };
            return clone;
        }

        #endregion
    }
}
