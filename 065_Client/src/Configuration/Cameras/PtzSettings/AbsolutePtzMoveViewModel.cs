/*
 * Backs a dialog where the user types absolute pan, tilt and zoom positions and their speeds for
 * one camera's PTZ node, then sends them as a single absolute move. The constructor reads the
 * node's position and speed spaces to decide which fields exist, and fills in default values and
 * allowed-range texts. Every edit to a value re-runs validation, which updates Valid. Ranges are
 * kept only as display strings, so validation parses the numbers back out of those strings. Send
 * parses each field, falls back to a default for any field that does not parse, and starts the
 * service call without awaiting it.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Properties;
using static Client.Configuration.Cameras.PtzSettings.OnvifStringToRangeConverter;
using NodeDto = WindowsClientApi.VideoSourceHandling.Onvif.NodeDto;

namespace Client.Configuration.Cameras.PtzSettings;

public class AbsolutePtzMoveViewModel : WindowViewModelBase
{
    /// <summary>
    /// Used as the initial value of each available speed field, and by Send when a speed field does
    /// not parse.
    /// </summary>
    private const float DefaultSpeed = 0.7f;
    private const float DefaultPosition = 0f;

    private readonly IOnvifPtzService onvifPtzService;
    private readonly NodeDto ptzNode;
    private readonly CameraModel camera;

    private RelayCommand sendCommand;

    public AbsolutePtzMoveViewModel(IOnvifPtzService onvifPtzService, NodeDto ptzNode, CameraModel camera)
    {
        this.ptzNode = ptzNode;
        this.camera = camera;
        this.onvifPtzService = onvifPtzService;

        Device = camera.Name;

        // Index 1 of the pan-tilt position spaces is treated as the spherical space, so Spherical
        // is offered only when at least two spaces exist. A null array makes the lifted comparison
        // false.
        if (ptzNode.AbsolutePanTiltPositionSpace?.Length > 1)
        {
            CoordinateSystems = new ObservableCollection<string>(new[] {Resources.Generic, Resources.Spherical});
        }
        else
        {
            CoordinateSystems = new ObservableCollection<string>(new[] {Resources.Generic});
        }

        // This setter runs before InitializeRanges, so the X and Y range texts already exist when
        // InitializeRanges assigns PositionX and PositionY and they are validated.
        SelectedCoordinateSystem = Resources.Generic;

        InitializeRanges();
        // Overrides whatever result the validation run inside the setters produced during
        // construction.
        Valid = true;
        CloseCommand = new RelayCommand(CloseDialog);
    }

    public string Device { get; set; }

    public ObservableCollection<string> CoordinateSystems { get; set; }

    public string SelectedCoordinateSystem
    {
        get => Get<string>();
        set
        {
            Set(value);

            // Spherical reads space 1. Any other choice reads space 0. With no spaces at all, the
            // range texts are left unchanged.
            if (value.Equals(Resources.Spherical, StringComparison.InvariantCulture) && ptzNode.AbsolutePanTiltPositionSpace?.Length > 1)
            {
                PositionXRange = ToDisplayString(ptzNode.AbsolutePanTiltPositionSpace[1].XRange.Min, ptzNode.AbsolutePanTiltPositionSpace[1].XRange.Max);
                PositionYRange = ToDisplayString(ptzNode.AbsolutePanTiltPositionSpace[1].YRange.Min, ptzNode.AbsolutePanTiltPositionSpace[1].YRange.Max);
            }
            else if (ptzNode.AbsolutePanTiltPositionSpace?.Length > 0)
            {
                PositionXRange = ToDisplayString(ptzNode.AbsolutePanTiltPositionSpace[0].XRange.Min, ptzNode.AbsolutePanTiltPositionSpace[0].XRange.Max);
                PositionYRange = ToDisplayString(ptzNode.AbsolutePanTiltPositionSpace[0].YRange.Min, ptzNode.AbsolutePanTiltPositionSpace[0].YRange.Max);
            }

            // The range has changed, so the values already entered are checked again against it.
            CheckIfAllValid();
        }
    }

    public bool IsSpeedBoxEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string PositionX
    {
        get => Get<string>();
        set
        {
            Set(value);
            CheckIfAllValid();
        }
    }

    public string PositionXRange
    {
        get => Get<string>();
        set => Set(value);
    }

    public string PositionY
    {
        get => Get<string>();
        set
        {
            Set(value);
            CheckIfAllValid();
        }
    }

    public string PositionYRange
    {
        get => Get<string>();
        set => Set(value);
    }

    public string PositionZoom
    {
        get => Get<string>();
        set
        {
            Set(value);
            CheckIfAllValid();
        }
    }

    public string PositionZoomRange
    {
        get => Get<string>();
        set => Set(value);
    }

    public string SpeedPanTilt
    {
        get => Get<string>();
        set
        {
            Set(value);
            CheckIfAllValid();
        }
    }

    public string SpeedPanTiltRange
    {
        get => Get<string>();
        set => Set(value);
    }

    public string SpeedZoom
    {
        get => Get<string>();
        set
        {
            Set(value);
            CheckIfAllValid();
        }
    }

    public string SpeedZoomRange
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool Valid
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool HasPanTiltPosition
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool HasZoomPosition
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool HasPanTiltSpeed
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool HasZoomSpeed
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// The command is created on first access and reused after that.
    /// </summary>
    public ICommand SendCommand => sendCommand ?? (sendCommand = new RelayCommand(Send));

    /// <summary>
    /// Example: a min of -1 and a max of 0.5 become "-1" and "0.5" (in the current culture) inside
    /// the resource format.
    /// </summary>
    private static string ToDisplayString(float min, float max)
    {
        return string.Format(CultureInfo.CurrentCulture, Resources.CoordinateRange_Format, ToString(min), ToString(max));
    }

    private void CheckIfAllValid()
    {
        // All five fields must pass. Empty fields pass, so fields left unset because the camera
        // lacks that capability do not block sending.
        Valid = CheckIfValid(PositionX, PositionXRange) && CheckIfValid(PositionY, PositionYRange) && CheckIfValid(PositionZoom, PositionZoomRange) && CheckIfValid(SpeedPanTilt, SpeedPanTiltRange) && CheckIfValid(SpeedZoom, SpeedZoomRange);
    }

    /// <summary>
    /// Returns true for empty text. Otherwise the range must contain exactly two numbers, and the
    /// text is parsed in the current culture. Example: range "-1 … 1" with text "0.5" gives true;
    /// text "abc" parses to the 1000 marker and gives false.
    /// </summary>
    private static bool CheckIfValid(string text, string range)
    {
        if (string.IsNullOrEmpty(text))
        {
            return true;
        }

        try
        {
            // A FormatException thrown here, when the range holds other than two numbers, is
            // caught below and treated as invalid.
            string[] splitArray = SplitStrings(range);

            float minValue = TryParseFloat(splitArray[0]);

            const float checkValue = 1000;

            if (splitArray.Length > 1)
            {
                float maxValue = TryParseFloat(splitArray[1]);

                float textValue = TryParseFloat(text);

                // 1000 is the value TryParseFloat returns on failure, so unparsable text is
                // rejected here, and so is a typed value of exactly 1000.
                if (textValue.Equals(checkValue))
                {
                    return false;
                }

                return textValue <= maxValue && textValue >= minValue;
            }
        }
        catch (FormatException exception)
        {
            Log.Info(exception);
            return false;
        }

        return false;
    }

    private static string[] SplitStrings(string range)
    {
        // Matches signed integers or decimals with a dot or comma separator. Example: "[-1,5 ;
        // 1,5]" yields "-1,5" and "1,5".
        var matches = Regex.Matches(range, @"[-+]?\d+(?:[.,]\d+)?");

        // If it doesn't have 2 numbers, it has to be the wrong format
        if (matches.Count != 2)
        {
            throw new FormatException("Invalid format: " + range);
        }

        return new[] {matches[0].Value, matches[1].Value};
    }

    private void InitializeRanges()
    {
        // A null array gives false through the lifted comparison. Zoom speed counts only when a
        // zoom position space also exists.
        HasPanTiltPosition = ptzNode.AbsolutePanTiltPositionSpace?.Length > 0;
        HasZoomPosition = ptzNode.AbsoluteZoomPositionSpace?.Length > 0;
        HasPanTiltSpeed = ptzNode.PanTiltSpeedSpace?.Length > 0;
        HasZoomSpeed = HasZoomPosition && ptzNode.ZoomSpeedSpace?.Length > 0;

        // Each range is assigned before its value, because the value's setter validates against
        // the range that is current at that moment.
        if (HasPanTiltPosition)
        {
            PositionX = ToString(DefaultPosition);
            PositionY = ToString(DefaultPosition);

            if (HasPanTiltSpeed)
            {
                // Only the X range of the first speed space is used for the pan-tilt speed.
                SpeedPanTiltRange = ToDisplayString(ptzNode.PanTiltSpeedSpace[0].XRange.Min, ptzNode.PanTiltSpeedSpace[0].XRange.Max);
                SpeedPanTilt = ToString(DefaultSpeed);
            }
        }

        if (HasZoomPosition)
        {
            PositionZoomRange = ToDisplayString(ptzNode.AbsoluteZoomPositionSpace[0].XRange.Min, ptzNode.AbsoluteZoomPositionSpace[0].XRange.Max);
            PositionZoom = ToString(DefaultPosition);

            if (HasZoomSpeed)
            {
                SpeedZoomRange = ToDisplayString(ptzNode.ZoomSpeedSpace[0].XRange.Min, ptzNode.ZoomSpeedSpace[0].XRange.Max);
                SpeedZoom = ToString(DefaultSpeed);
            }
        }

        // A single speed box serves both speeds, so it is enabled when either speed is available.
        IsSpeedBoxEnabled = HasPanTiltSpeed || HasZoomSpeed;
    }

    private static float TryParseFloat(string input)
    {
        // Returns 1000 as a failure marker, which cannot be told apart from a genuinely typed
        // 1000.
        return !float.TryParse(input, NumberStyles.Float, CultureInfo.CurrentCulture, out float output) ? 1000f : output;
    }

    private void Send()
    {
        // Example: PositionX "abc" parses to 1000 and becomes 0. An unset SpeedZoom becomes 0.7.
        float posX = ParseOrDefault(PositionX, DefaultPosition);
        float posY = ParseOrDefault(PositionY, DefaultPosition);
        float posZoom = ParseOrDefault(PositionZoom, DefaultPosition);
        float speedPanTilt = ParseOrDefault(SpeedPanTilt, DefaultSpeed);
        float speedZoom = ParseOrDefault(SpeedZoom, DefaultSpeed);

        Log.Info("Trying to send Absolute PTZ Move coordinates: Pan to {0}, Tilt to {1}, Zoom to {2}, Pan-Tilt Speed to {3}, Zoom Speed to {4}", posX, posY, posZoom, speedPanTilt, speedZoom);

        // The task is handed to CrashOnFaulted instead of being awaited, so Send returns at once
        // and the move cannot be cancelled. The coordinate system is passed as its localized
        // display string.
        CrashOnFaultedTaskExtensions.CrashOnFaulted(onvifPtzService.TryAbsoluteMoveAsync(posX, posY, posZoom, speedPanTilt, speedZoom, SelectedCoordinateSystem, camera, CancellationToken.None));
    }

    private static float ParseOrDefault(string input, float defaultValue)
    {
        var parsedValue = TryParseFloat(input);

        // Maps the 1000 failure marker to the caller's default.
        return parsedValue.Equals(1000) ? defaultValue : parsedValue;
    }

    private static string ToString(float input)
    {
        // Gives at most two decimals and at least one integer digit: 0f gives "0" and 1.256f gives
        // "1.26" (separator per culture).
        return input.ToString("#0.##", CultureInfo.CurrentCulture);
    }

    private void CloseDialog()
    {
        Log.Info("ControlEvent - Close window pressed");

        // The dialog is closed by closing the owner window found from the view. If none is found,
        // only a warning is logged.
        var owner = base.View.FindOwner();

        if (owner == null)
        {
            Log.Warn("Failed to close dialog. Owner couldn't be found");
            return;
        }

        owner.Close();
    }
}
