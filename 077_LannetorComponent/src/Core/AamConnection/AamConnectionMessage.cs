/*
 * Pairs a required current AamConnectionStatus with an optional previous one, which may be null.
 */
using Lannetor.Component.Shared;

namespace Lannetor.Component.Core.AamConnection;

public class AamConnectionMessage
{
    public required AamConnectionStatus ConnectionStatus { get; set; }
    public AamConnectionStatus? ConnectionStatusBefore { get; set; }
}
