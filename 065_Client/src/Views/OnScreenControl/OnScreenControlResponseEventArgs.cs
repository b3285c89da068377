/*
 * Event arguments that carry one OnScreenControlResponse to handlers.
 */
namespace Client.Views.OnScreenControl;

public class OnScreenControlResponseEventArgs(OnScreenControlResponse response) : EventArgs
{
    public OnScreenControlResponse Response { get; set; } = response;
}
