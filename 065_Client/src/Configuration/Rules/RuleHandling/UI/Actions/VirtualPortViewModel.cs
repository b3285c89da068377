namespace Client.Configuration.Rules.RuleHandling.UI.Actions;

public class VirtualPortViewModel
{
	public VirtualPortViewModel(int port)
	{
		Port = port;
		// New ports start available; callers must update availability themselves.
		IsAvailable = true;
	}

	// Note that this is not automatically updated.
	public bool IsAvailable { get; set; }
	public int Port { get; set; }
}
