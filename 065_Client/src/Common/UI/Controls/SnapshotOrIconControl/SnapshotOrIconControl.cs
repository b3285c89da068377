/*
 * A templated control that exposes a device's snapshot, model icon, status and indicator settings
 * as dependency properties for its default style to render. Setting Model looks up the icon bitmap
 * through an IPiaIconService resolved on first use and shared by all instances, and
 * OnApplyTemplate repeats that lookup when a model is set but no icon is. Changing Status or
 * either hide setting recomputes StatusKey, the key of a status icon template or empty for Ok. The
 * remaining properties are only stored for the template to bind to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Client.Common.PiaIcon;
using Client.Management.Common;
using Client.Themes.Svg;

namespace Client.Common.UI.Controls.SnapshotOrIconControl;

public class SnapshotOrIconControl : Control
{
    /// <summary>
    /// Written by UpdateStatusKey; it stays null until Status or a hide setting changes, since
    /// Status starting at its default Ok raises no callback.
    /// </summary>
    public static readonly DependencyProperty StatusKeyProperty =
        DependencyProperty.Register(nameof(StatusKey), typeof(string), typeof(SnapshotOrIconControl));

    public static readonly DependencyProperty PiaIconProperty =
        DependencyProperty.Register(nameof(PiaIcon), typeof(ImageSource), typeof(SnapshotOrIconControl));

    public static readonly DependencyProperty SnapshotProperty =
        DependencyProperty.Register(nameof(Snapshot), typeof(ImageSource), typeof(SnapshotOrIconControl));

    /// <summary>
    /// Each change of Model reruns the icon lookup.
    /// </summary>
    public static readonly DependencyProperty ModelProperty =
        DependencyProperty.Register(nameof(Model), typeof(string), typeof(SnapshotOrIconControl),
            new PropertyMetadata(OnModelChanged));

    /// <summary>
    /// Defaults to Ok, which maps to an empty StatusKey.
    /// </summary>
    public static readonly DependencyProperty StatusProperty =
        DependencyProperty.Register(nameof(Status), typeof(CompositeStatus), typeof(SnapshotOrIconControl),
            new PropertyMetadata(CompositeStatus.Ok, OnDeviceStatusChanged));

    public static readonly DependencyProperty CameraIsRemovedProperty =
        DependencyProperty.Register(nameof(CameraIsRemoved), typeof(bool), typeof(SnapshotOrIconControl), new PropertyMetadata(false));

    public static readonly DependencyProperty CameraIsVirtualProperty =
        DependencyProperty.Register(nameof(CameraIsVirtual), typeof(bool), typeof(SnapshotOrIconControl), new PropertyMetadata(false));

    /// <summary>
    /// Without a value the generic devices key is used.
    /// </summary>
    public static readonly DependencyProperty IconKeyProperty =
        DependencyProperty.Register(nameof(IconKey), typeof(string), typeof(SnapshotOrIconControl), new PropertyMetadata(DeviceIconKeys.Devices));

    public static readonly DependencyProperty IconKeyTemplateProperty =
        DependencyProperty.Register(nameof(IconKeyTemplate), typeof(ControlTemplate), typeof(SnapshotOrIconControl));

    public static readonly DependencyProperty ShowToolTipProperty =
        DependencyProperty.Register(nameof(ShowToolTip), typeof(bool), typeof(SnapshotOrIconControl), new PropertyMetadata(false));

    /// <summary>
    /// UpdateStatusKey doesn't read this flag; a change only recomputes the key from Status.
    /// </summary>
    public static readonly DependencyProperty HideRecordingIndicatorsProperty =
        DependencyProperty.Register(nameof(HideRecordingIndicators), typeof(bool), typeof(SnapshotOrIconControl), new PropertyMetadata(false, OnClientSettingsChanged));

    public static readonly DependencyProperty HideEventIndicatorsProperty =
        DependencyProperty.Register(nameof(HideEventIndicators), typeof(bool), typeof(SnapshotOrIconControl), new PropertyMetadata(false, OnClientSettingsChanged));

    /// <summary>
    /// Static, so one service instance is resolved on first lookup and used by every control.
    /// </summary>
    private static IPiaIconService? piaIconService;

    static SnapshotOrIconControl()
    {
        // Points the control at its default style, which supplies the template.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(SnapshotOrIconControl), new FrameworkPropertyMetadata(typeof(SnapshotOrIconControl)));
    }

    public string StatusKey
    {
        get => (string)GetValue(StatusKeyProperty);
        set => SetValue(StatusKeyProperty, value);
    }

    public ImageSource? PiaIcon
    {
        get => (ImageSource?)GetValue(PiaIconProperty);
        set => SetValue(PiaIconProperty, value);
    }

    public ImageSource? Snapshot
    {
        get => (ImageSource?)GetValue(SnapshotProperty);
        set => SetValue(SnapshotProperty, value);
    }

    public CompositeStatus Status
    {
        get => (CompositeStatus)GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    public string Model
    {
        get => (string)GetValue(ModelProperty);
        set => SetValue(ModelProperty, value);
    }

    public bool CameraIsRemoved
    {
        get => (bool)GetValue(CameraIsRemovedProperty);
        set => SetValue(CameraIsRemovedProperty, value);
    }

    public bool CameraIsVirtual
    {
        get => (bool)GetValue(CameraIsVirtualProperty);
        set => SetValue(CameraIsVirtualProperty, value);
    }

    public string IconKey
    {
        get => (string)GetValue(IconKeyProperty);
        set => SetValue(IconKeyProperty, value);
    }

    public ControlTemplate? IconKeyTemplate
    {
        get => (ControlTemplate?)GetValue(IconKeyTemplateProperty);
        set => SetValue(IconKeyTemplateProperty, value);
    }

    public bool ShowToolTip
    {
        get => (bool)GetValue(ShowToolTipProperty);
        set => SetValue(ShowToolTipProperty, value);
    }

    public bool HideRecordingIndicators
    {
        get => (bool)GetValue(HideRecordingIndicatorsProperty);
        set => SetValue(HideRecordingIndicatorsProperty, value);
    }

    public bool HideEventIndicators
    {
        get => (bool)GetValue(HideEventIndicatorsProperty);
        set => SetValue(HideEventIndicatorsProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Skips the lookup when there is no model or an icon was already set, for example by the
        // Model callback or a binding.
        if (string.IsNullOrEmpty(Model) || PiaIcon != null)
        {
            return;
        }

        SetPiaIconByModel();
    }

    public void SetPiaIconByModel()
    {
        if (string.IsNullOrEmpty(Model))
        {
            // Clearing Model clears the icon too, so a stale device icon isn't kept.
            PiaIcon = null;
            return;
        }

        if (piaIconService == null)
        {
            piaIconService = Telvonex.DependencyInjection.ServiceResolver.Resolve<IPiaIconService>();
        }

        // A model without a known icon leaves PiaIcon null.
        PiaIcon = piaIconService.TryGetIconBitmap(Model, out var bitmapImage) ? bitmapImage : null;
    }

    private static void OnDeviceStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((SnapshotOrIconControl)d).UpdateStatusKey();
    }

    private static void OnClientSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((SnapshotOrIconControl)d).UpdateStatusKey();
    }

    private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((SnapshotOrIconControl)d).SetPiaIconByModel();
    }

    private void UpdateStatusKey()
    {
        // Maps each status to an icon template key, for example Disconnected to the red failure
        // template; Ok and any unlisted value give an empty key.
        StatusKey = Status switch
        {
            CompositeStatus.Ok => string.Empty,
            CompositeStatus.Disconnected => ConstantIconKeys.RedFailureIconTemplate,
            CompositeStatus.Maintenance => ConstantIconKeys.MaintenanceIconTemplate,
            CompositeStatus.UnavailableServer => ConstantIconKeys.YellowFailureIconTemplate,
            CompositeStatus.Syncing => ConstantIconKeys.SyncIconTemplate,
            CompositeStatus.Failure => ConstantIconKeys.RedTriangleIconTemplate,
            _ => string.Empty
        };
    }
}
