/*
 * Carries no data; it only signals that an update check pass finished.
 */
using System;

namespace Client.Configuration.Server.Update.SystemUpdateStatus;

public class NewPribeVoVersionEventArgs : EventArgs
{
}
