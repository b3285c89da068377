/*
 * Local server state; NotInstalled is zero, so it is the default value.
 */
namespace Client.Application.LogOn.Private
{
	internal enum LocalServerState
	{
		NotInstalled = 0,
		Stopped,
		Running
	}
}
