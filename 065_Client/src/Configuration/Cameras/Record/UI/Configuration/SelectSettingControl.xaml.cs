/*
 * Code-behind for a WPF control that lets the user pick a stream profile and set recording
 * buffers, exposing each setting as a dependency property for binding. Changes to the profile
 * combo box and the two buffer sliders are all reported through one Changed event. When Profiles
 * is set in code, a cloned snapshot of the list is kept. WarnIfChangeMpeg4Profile compares that
 * snapshot with the current selection to decide whether to ask the user to confirm an MPEG-4
 * change. Toggling IsOverrideEnabled switches the combo box between CurrentDefaultProfile and no
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.Record.Data;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.Record.UI.Configuration;

/// <summary>
/// Interaction logic for SelectSettingControl.xaml
/// </summary>
public partial class SelectSettingControl
{
    /// <summary>
    /// Handlers are attached straight to the combo box, which the constructor creates through
    /// InitializeComponent, so subscribers see the combo box's own selection events.
    /// </summary>
    public event SelectionChangedEventHandler SelectionChanged
    {
        add => ComboBoxProfiles.SelectionChanged += value;
        remove => ComboBoxProfiles.SelectionChanged -= value;
    }
    /// <summary>
    /// Raised by SendChangedEvent whenever the combo selection changes or a buffer slider is
    /// captured or released.
    /// </summary>
    public event EventHandler Changed;
    public static readonly DependencyProperty AllowVideoConfigProperty =
        DependencyProperty.Register("AllowVideoConfig", typeof(bool), typeof(SelectSettingControl), new PropertyMetadata(true));
    public static readonly DependencyProperty ShowProfileDetailsProperty =
        DependencyProperty.Register("ShowProfileDetails", typeof(bool), typeof(SelectSettingControl), new PropertyMetadata(true));
    public static readonly DependencyProperty ProfilesProperty =
        DependencyProperty.Register("Profiles", typeof(ObservableCollection<StreamConfigurationModel>), typeof(SelectSettingControl));
    public static readonly DependencyProperty CameraProperty =
        DependencyProperty.Register("Camera", typeof(CameraModel), typeof(SelectSettingControl));
    public static readonly DependencyProperty PreBufferProperty =
        DependencyProperty.Register("PreBuffer", typeof(TimeSpan), typeof(SelectSettingControl));
    public static readonly DependencyProperty PostBufferProperty =
        DependencyProperty.Register("PostBuffer", typeof(TimeSpan), typeof(SelectSettingControl));
    public static readonly DependencyProperty MaxDurationProperty =
        DependencyProperty.Register("MaxDuration", typeof(TimeSpan), typeof(SelectSettingControl));
    public static readonly DependencyProperty SelectedProfileProperty =
        DependencyProperty.Register("SelectedProfile", typeof(StreamConfigurationModel), typeof(SelectSettingControl));
    public static readonly DependencyProperty OwnerProperty =
        DependencyProperty.Register("Owner", typeof(Window), typeof(SelectSettingControl));
    public static readonly DependencyProperty IsShowingBufferProperty =
        DependencyProperty.Register("IsShowingBuffer", typeof(bool), typeof(SelectSettingControl));
    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.Register("Description", typeof(string), typeof(SelectSettingControl), new PropertyMetadata(string.Empty));
    public static readonly DependencyProperty CurrentDefaultProfileProperty =
        DependencyProperty.Register("CurrentDefaultProfile", typeof(StreamConfigurationModel), typeof(SelectSettingControl));
    /// <summary>
    /// Defaults to true. The callback runs only when the value actually changes, so a control left
    /// at the default never runs it.
    /// </summary>
    public static readonly DependencyProperty IsOverrideEnabledProperty =
        DependencyProperty.Register("IsOverrideEnabled", typeof(bool), typeof(SelectSettingControl), new PropertyMetadata(true, PropertyChangedCallback_IsOverrideEnabled));
    private readonly IViewService viewService;
    /// <summary>
    /// The list instance is never replaced. Setting InitialList clears it and refills it, so the
    /// snapshot only changes when the setter runs.
    /// </summary>
    private readonly IList<StreamConfigurationModel> initialList = new List<StreamConfigurationModel>();

    public SelectSettingControl()
    {
        InitializeComponent();
        viewService = ServiceResolver.Resolve<IViewService>();
    }

    public IList<StreamConfigurationModel> InitialList
    {
        get => initialList;
        set
        {
            // A null value leaves the existing snapshot untouched instead of clearing it.
            if (value == null)
            {
                return;
            }

            initialList.Clear();
            foreach (StreamConfigurationModel profile in value)
            {
                // The snapshot stores a clone of each profile rather than the profile instance
                // itself.
                initialList.Add((StreamConfigurationModel)profile.Clone());
            }
        }
    }

    public bool AllowVideoConfig
    {
        get => (bool)GetValue(AllowVideoConfigProperty);
        set => SetValue(AllowVideoConfigProperty, value);
    }

    public bool ShowProfileDetails
    {
        get => (bool)GetValue(ShowProfileDetailsProperty);
        set => SetValue(ShowProfileDetailsProperty, value);
    }

    public IConcurrentObservableCollection<StreamConfigurationModel> Profiles
    {
        get => (IConcurrentObservableCollection<StreamConfigurationModel>)GetValue(ProfilesProperty);
        set
        {
            // A WPF binding writes the dependency property through SetValue and skips this setter,
            // so the snapshot is refreshed only when Profiles is assigned in code.
            SetValue(ProfilesProperty, value);
            InitialList = value;
        }
    }

    public CameraModel Camera
    {
        get => (CameraModel)GetValue(CameraProperty);
        set => SetValue(CameraProperty, value);
    }

    public TimeSpan PreBuffer
    {
        get => (TimeSpan)GetValue(PreBufferProperty);
        set => SetValue(PreBufferProperty, value);
    }

    public TimeSpan PostBuffer
    {
        get => (TimeSpan)GetValue(PostBufferProperty);
        set => SetValue(PostBufferProperty, value);
    }

    public TimeSpan MaxDuration
    {
        get => (TimeSpan)GetValue(MaxDurationProperty);
        set => SetValue(MaxDurationProperty, value);
    }

    public StreamConfigurationModel SelectedProfile
    {
        get => (StreamConfigurationModel)GetValue(SelectedProfileProperty);
        set => SetValue(SelectedProfileProperty, value);
    }

    public bool IsShowingBuffer
    {
        get => (bool)GetValue(IsShowingBufferProperty);
        set => SetValue(IsShowingBufferProperty, value);
    }

    public string Description
    {
        get => (string)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public StreamConfigurationModel CurrentDefaultProfile
    {
        get => (StreamConfigurationModel)GetValue(CurrentDefaultProfileProperty);
        set => SetValue(CurrentDefaultProfileProperty, value);
    }

    public bool IsOverrideEnabled
    {
        get => (bool)GetValue(IsOverrideEnabledProperty);
        set => SetValue(IsOverrideEnabledProperty, value);
    }

    public Window Owner
    {
        get => (Window)GetValue(OwnerProperty);
        set => SetValue(OwnerProperty, value);
    }

    /// <summary>
    /// Returns true when the selection may proceed. A selection that is not MPEG-4, or no selection
    /// at all, returns true at once. Otherwise the MPEG-4 profiles in the snapshot decide whether a
    /// warning is needed. If it is, an OK/Cancel box is shown and only OK returns true. Owner must
    /// be set before the box can be shown, because its Title is read.
    /// </summary>
    public bool WarnIfChangeMpeg4Profile()
    {
        if (!IsMpeg4Format(SelectedProfile?.VideoEncoding))
        {
            return true;
        }

        IList<StreamConfigurationModel> mpeg4Profiles = Mpeg4Profiles(initialList);

        return !ShouldShowMpeg4ChangedWarning(mpeg4Profiles)
               || viewService.ShowMessageBoxWithTelemetry(
                   Owner,
                   Client.Properties.Resources.MediaStreamWarnMpeg4Profile,
                   Owner.Title,
                   MessageBoxButton.OKCancel,
                   MessageBoxImage.Information,
                   UserInteractionTelemetryResources.CanOnlyExistOneMpegProfilePerCamera) == MessageBoxResult.OK;
    }

    public void SelectQualityLevel(QualityLevel qualityLevel)
    {
        // Picks the first profile with the given quality level, or null when none matches, which
        // clears the selection. Profiles must be set before this is called.
        SelectedProfile = Profiles.FirstOrDefault(profile => profile.QualityLevel == qualityLevel);
    }

    private static bool IsMpeg4Format(VideoEncodingDto? videoEncoding) => videoEncoding == VideoEncodingDto.Mpeg4;

    private static bool HasNoPreviousMpeg4Profile(IEnumerable<StreamConfigurationModel> profiles) => !profiles.Any();

    private static bool HasMoreThenOneMpeg4Profile(IEnumerable<StreamConfigurationModel> profiles) => profiles.Count() > 1;

    private static IList<StreamConfigurationModel> Mpeg4Profiles(IEnumerable<StreamConfigurationModel> streams) => streams
        .Where(existingStream => existingStream.VideoEncoding.HasValue
                                 && existingStream.VideoEncoding.Value == VideoEncodingDto.Mpeg4)
        .ToList();

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Keeps the combo box at least 150 units wide while keeping any larger laid-out width.
        ComboBoxProfiles.Width = Math.Max(150, ComboBoxProfiles.ActualWidth);
    }

    /// <summary>
    /// A warning is needed when the snapshot has no MPEG-4 profile, more than one, or exactly one
    /// whose quality level differs from the selection's. For example, a single snapshot profile at
    /// the same quality level as the selection needs no warning.
    /// </summary>
    private bool ShouldShowMpeg4ChangedWarning(IList<StreamConfigurationModel> mpeg4Profiles)
    {
        if (HasMoreThenOneMpeg4Profile(mpeg4Profiles))
        {
            return true;
        }

        if (HasNoPreviousMpeg4Profile(mpeg4Profiles))
        {
            return true;
        }

        if (ProfileIsAltered(mpeg4Profiles))
        {
            return true;
        }

        return false;
    }

    private bool ProfileIsAltered(IList<StreamConfigurationModel> configurations)
    {
        // With an empty list, FirstOrDefault gives null and the comparison is null against the
        // selected quality level. The caller handles the empty case before this check.
        return configurations.FirstOrDefault()?.QualityLevel != SelectedProfile?.QualityLevel;
    }

    private void SendChangedEvent()
    {
        Changed?.Invoke(this, new EventArgs());
    }

    private static void PropertyChangedCallback_IsOverrideEnabled(DependencyObject d,
                                                                  DependencyPropertyChangedEventArgs e)
    {
        SelectSettingControl control = (SelectSettingControl)d;
        // Skips the update while the named combo box is still unassigned, which is the case before
        // InitializeComponent has run.
        if (control.ComboBoxProfiles == null)
        {
            return;
        }

        if (control.IsOverrideEnabled)
        {
            // Setting SelectedItem raises the combo box's selection event, so toggling the
            // override also raises Changed through ComboBoxProfiles_OnSelectionChanged.
            control.ComboBoxProfiles.SelectedItem = control.CurrentDefaultProfile;
        }
        else
        {
            control.ComboBoxProfiles.SelectedItem = null;
        }
    }

    private void ComboBoxProfiles_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        SendChangedEvent();
    }

    /// <summary>
    /// The slider raises Changed both when it captures the mouse and on mouse up, so one drag
    /// reports a change at its start and again at its end.
    /// </summary>
    private void PreBufferSlider_OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        SendChangedEvent();
    }

    private void PreBufferSlider_OnGotMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
    {
        SendChangedEvent();
    }

    /// <summary>
    /// The post-buffer slider raises Changed on capture and on release, the same way as the
    /// pre-buffer slider.
    /// </summary>
    private void PostBuffer_OnMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        SendChangedEvent();
    }

    private void PostBuffer_OnGotMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
    {
        SendChangedEvent();
    }
}
