/*
 * Button state: Toggled, Untoggled or Disabled, with Unknown as the zero default.
 */
namespace Client.Configuration.Rules.ButtonHandling
{
    public enum ButtonState
    {
        Unknown = 0,
        Toggled = 1,
        Untoggled = 2,
        Disabled = 3
    }
}
