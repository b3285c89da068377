/*
 * Places a view frame on a map as a layout item, keeping its position, icon and label settings and
 * the drag and duplicate flags in the base class's property store through Get and Set.
 * IsSameConfiguration decides, field by field, whether two placements look and sit the same.
 * Cloning runs in two steps: CreateInstanceForClone keeps the identity, then DeepCopy fills in
 * position and parameters. UpdateObject takes values from a stored model into this one.
 */
using System.Runtime.CompilerServices;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Configuration.Cameras.ViewSettings;
using Client.Views.Map;

namespace Client.Views.Data;
    
public class MapLayoutItem : LayoutItem
{
    public MapLayoutItem(int? id, int? version, ServerId serverId)
        : base(id, version, serverId)
    {
    }

    /// <summary>
    /// Builds a new placement at map coordinates x and y, with both flags false unless given.
    /// </summary>
    public MapLayoutItem(ViewFrame viewFrame, double x, double y, bool isDragging = false, bool isDuplicate = false) : base(viewFrame)
    {
        PosX = x;
        PosY = y;
        ViewFrame = viewFrame;
        IsDragging = isDragging;
        IsDuplicate = isDuplicate;
    }

    public IconParameters IconParameters
    {
        get => Get<IconParameters>();
        set => Set(value);
    }

    public LabelParameters LabelParameters
    {
        get => Get<LabelParameters>();
        set => Set(value);
    }

    public double PosX
    {
        get => Get<double>();
        set => Set(value);
    }

    public double PosY
    {
        get => Get<double>();
        set => Set(value);
    }

    public bool IsDragging
    {
        get => Get<bool>();
        set => Set(value);
    }
        
    public bool IsDuplicate
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Compares the frame, the position, each listed icon and label setting and the forced quality.
    /// A null other gives false, and the same instance gives true without further checks. Missing
    /// parameter objects compare as null on both sides, so two items without IconParameters still
    /// match.
    /// </summary>
    public bool IsSameConfiguration(MapLayoutItem other)
    {
        if (other == null)
            return false;
        if (this == other)
            return true;

        // With double.Epsilon as the tolerance, positions match only when their difference is
        // below the smallest positive double, so in practice they must be equal.
        const double precision = double.Epsilon;
        // Icon size and coverage range accept differences under 0.01: sizes 1.000 and 1.005 match,
        // but 1.00 and 1.02 don't. A null parameter object counts as 0 for these two values.
        const double iconSizePrecision = 0.01;
        const double coverageAreaPrecision = 0.01;
        // Frames match when both are null or when IsSameViewFrame accepts the other one.
        if ((ViewFrame == null ? other.ViewFrame == null : ViewFrame.IsSameViewFrame(other.ViewFrame)) &&
            Math.Abs(other.PosX - PosX) < precision &&
            Math.Abs(other.PosY - PosY) < precision &&
            other.IconParameters?.ShowCoverageArea == IconParameters?.ShowCoverageArea &&
            other.IconParameters?.ShowDirectionArrow == IconParameters?.ShowDirectionArrow &&
            other.IconParameters?.MaxNameLines == IconParameters?.MaxNameLines &&
            other.IconParameters?.ShowIconName == IconParameters?.ShowIconName &&
            other.IconParameters?.IconColor == IconParameters?.IconColor &&
            other.IconParameters?.CoverageAreaColor == IconParameters?.CoverageAreaColor &&
            Math.Abs((other.IconParameters?.CoverageAreaRange ?? 0) - (IconParameters?.CoverageAreaRange ?? 0)) <
            coverageAreaPrecision &&
            other.IconParameters?.CoverageAreaRotation == IconParameters?.CoverageAreaRotation &&
            other.IconParameters?.CoverageAreaWidth == IconParameters?.CoverageAreaWidth &&
            other.IconParameters?.IconTemplateKey == IconParameters?.IconTemplateKey &&
            Math.Abs((other.IconParameters?.MapIconSize ?? 0) - (IconParameters?.MapIconSize ?? 0)) <
            iconSizePrecision &&
            other.IconParameters?.SelectedNamePosition == IconParameters?.SelectedNamePosition &&
            other.IconParameters?.ShowRecordingIndicators == IconParameters?.ShowRecordingIndicators &&
            other.IconParameters?.ShowVideoRecordingIndicator == IconParameters?.ShowVideoRecordingIndicator &&
            other.IconParameters?.ShowMotionRecordingIndicator == IconParameters?.ShowMotionRecordingIndicator &&
            other.IconParameters?.ShowObjectDetectionRecordingIndicator ==
            IconParameters?.ShowObjectDetectionRecordingIndicator &&
            other.IconParameters?.ShowActionRuleRecordingIndicator ==
            IconParameters?.ShowActionRuleRecordingIndicator &&
            other.IconParameters?.SmallRecordingIndicators == IconParameters?.SmallRecordingIndicators &&
            other.LabelParameters?.LabelSize == LabelParameters?.LabelSize &&
            other.LabelParameters?.LabelColor == LabelParameters?.LabelColor &&
            other.LabelParameters?.ItalicFont == LabelParameters?.ItalicFont &&
            other.LabelParameters?.Rotation == LabelParameters?.Rotation &&
            other.LabelParameters?.UnderlineFont == LabelParameters?.UnderlineFont &&
            other.ForcedQuality == ForcedQuality)
            return true;

        return false;
    }

    /// <summary>
    /// The hash uses only Id, so items with equal ids share a hash whatever their configuration.
    /// </summary>
    public override int GetHashCode() => Id.GetHashCode();

    #region Private/Protected/Internal methods

    public override LayoutItem CreateInstanceForClone() => new MapLayoutItem(Id, Version, ServerId);

    /// <summary>
    /// The clone gets this item's position and the results of Clone() on the label and icon
    /// parameters; a null parameter object stays null.
    /// </summary>
    public override void DeepCopy(LayoutItem clone)
    {
        var clonedViewFrame = (MapLayoutItem)clone;
        clonedViewFrame.PosX = PosX;
        clonedViewFrame.PosY = PosY;
        clonedViewFrame.LabelParameters = LabelParameters?.Clone() as LabelParameters;
        clonedViewFrame.IconParameters = IconParameters?.Clone() as IconParameters;
    }

    /// <summary>
    /// Casting the model to MapLayoutItem makes any other model type throw. The returned flag is
    /// the base class's result, so position changes don't alter it.
    /// </summary>
    protected override bool UpdateObject(DatabaseModel model, object parameter = null)
    {
        var mapLayoutItem = (MapLayoutItem)model;
        var result = base.UpdateObject(mapLayoutItem, parameter);

        PosX = mapLayoutItem.PosX;
        PosY = mapLayoutItem.PosY;
        // Parameters missing in the model keep the current ones instead of clearing them.
        if (mapLayoutItem.IconParameters != null)
            IconParameters = mapLayoutItem.IconParameters;
        if (mapLayoutItem.LabelParameters != null)
            LabelParameters = mapLayoutItem.LabelParameters;

        return result;
    }

    #endregion
}
