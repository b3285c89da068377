/*
 * Pairs a view's integer id with its ServerId through the DbId base.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Common;

public class ViewId : DbId
{
    public ViewId(int viewId, ServerId serverId) : base(viewId, serverId) { }
}
