namespace Telvonex.UI.Components.Controls;

/// <summary>
/// The kind of message a Card shows, which its style turns into the icon and accent colour.
/// </summary>
public enum MessageType
{
	Information,
	Warning,
	Error,
	Success,
}
