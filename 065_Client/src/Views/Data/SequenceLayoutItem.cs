/*
 * An entry of a sequence view that pairs a view frame with a dwell time and, optionally, a preset.
 * The preset's name and token are exposed and are null when there is no preset. Cloning and
 * UpdateObject carry over the dwell time and the preset.
 */
using System.Runtime.CompilerServices;
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Configuration.Cameras.ViewSettings;
using Client.Views.Map;

namespace Client.Views.Data;

public class SequenceLayoutItem : LayoutItem
{
    public SequenceLayoutItem(int? id, int? version, ServerId serverId)
        : base(id, version, serverId)
    {
    }

    public SequenceLayoutItem(ViewFrame viewFrame, int dwellTime)
        : base(viewFrame)
    {
        DwellTime = dwellTime;
    }
    
    public SequenceLayoutItem(ViewFrame viewFrame, int dwellTime, Preset preset)
        : base(viewFrame)
    {
        DwellTime = dwellTime;
        Preset = preset;
    }

    public int DwellTime
    {
        get => Get<int>();
        set => Set(value);
    }

    public string PresetName => Preset?.Name;
    public string PresetToken => Preset?.Token;

    public override LayoutItem CreateInstanceForClone() => new SequenceLayoutItem(Id, Version, ServerId);

    public override void DeepCopy(LayoutItem clone)
    {
        var clonedSequenceViewFrame = (SequenceLayoutItem)clone;
        clonedSequenceViewFrame.DwellTime = DwellTime;
        // The preset is assigned, not cloned, so the original and the clone refer to the same
        // Preset object.
        clonedSequenceViewFrame.Preset = Preset;
    }

    /// <summary>
    /// The cast makes any other model type throw. The preset is taken over even when it is null,
    /// which clears the current one.
    /// </summary>
    protected override bool UpdateObject(DatabaseModel model, object parameter = null)
    {
        var sequenceLayoutItem = (SequenceLayoutItem) model;
        var result = base.UpdateObject(sequenceLayoutItem, parameter);

        DwellTime = sequenceLayoutItem.DwellTime;
        Preset = sequenceLayoutItem.Preset;

        return result;
    }
}
