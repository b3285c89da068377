/*
 * A container view frame for a sequence that adds only its icon key and telemetry name. Its clone
 * is created with the same id, version and server, and the inherited DeepCopy fills in the rest.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Themes.Svg;

namespace Client.Views.Data;

public class SequenceViewFrame : ContainerViewFrame
{
    #region Constructor

    public SequenceViewFrame()
    { }

    public SequenceViewFrame(int? id, int? version, ServerId serverId)
        : base(id, version, serverId)
    {
    }

    #endregion

    #region Public Properties

    public override string IconTemplateKey =>IconKeys.SequenceIconTemplate;
        
    public override string TelemetryName => "Sequence";

    #endregion

    #region Private/Protected/Internal methods

    public override ViewFrame CreateInstanceForClone() => new SequenceViewFrame(Id, Version, ServerId);

    #endregion
}
