/*
 * Per-server user settings, loaded or created from a file, then saved and removed.
 */
using Telvonex.ClientCommunication.Servers;
namespace Client.Application.LogOn;

public interface IApplicationUserSettings
{
	void LoadOrCreate(ServerId serverId, string filePath);

	void SaveAndRemove(ServerId serverId);
}
