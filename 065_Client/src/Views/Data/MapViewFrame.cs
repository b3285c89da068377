/*
 * A container view frame that shows a map and carries the map image alongside the contained items.
 * Both cloning and UpdateObject set the image to the result of the source image's Clone() instead
 * of assigning the source's instance.
 */
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Themes.Svg;
using Client.Views.Cameras;
using Client.Views.Map;

namespace Client.Views.Data;

public class MapViewFrame : ContainerViewFrame
{
    #region Constructor

    public MapViewFrame()
    { }

    public MapViewFrame(int? id, int? version, ServerId serverId)
        : base(id, version, serverId)
    {
    }

    #endregion

    #region Public Properties

    public override string IconTemplateKey => IconKeys.MapIconTemplate;

    public MapImage MapImage
    {
        get => Get<MapImage>();
        set => Set(value);
    }

    public static readonly DependencyProperty MapImageProperty = DependencyProperty.Register("MapImage", typeof(MapImage), typeof(MapViewFrame));

    public override string TelemetryName => "Map";

    #endregion

    #region Private/Protected/Internal methods

    /// <summary>
    /// Always false, unlike the base rule, which matches the frame itself.
    /// </summary>
    public override bool CheckForCircularReferences(ViewFrame toFind)
    {
        return false;
    }

    public override ViewFrame CreateInstanceForClone() => new MapViewFrame(Id, Version, ServerId);

    public override void DeepCopy(ViewFrame clone)
    {
        var clonedViewFrame = (MapViewFrame)clone;
        base.DeepCopy(clonedViewFrame);
        // If the source has no image, the clone keeps whatever its new instance holds.
        if (MapImage != null)
            clonedViewFrame.MapImage = MapImage.Clone() as MapImage;
    }

    protected override bool UpdateObject(DatabaseModel model, object parameter = null)
    {
        var mapViewFrame = model as MapViewFrame;
        var result = base.UpdateObject(mapViewFrame, parameter);
        // A model with no image, or one that isn't a MapViewFrame and so arrives as null, leaves
        // the current image in place.
        if (mapViewFrame?.MapImage != null)
            MapImage = mapViewFrame.MapImage.Clone() as MapImage;
        return result;
    }

    #endregion
}
