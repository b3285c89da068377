/*
 * Exposes the server lists stored in settings, in serializable form.
 */
using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists.Private;

internal interface IServerListsSetting
{
    SerializableServerLists ServerLists { get; }
}
