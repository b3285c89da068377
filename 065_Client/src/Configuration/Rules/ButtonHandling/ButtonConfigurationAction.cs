/*
 * Configuration change kind: Added, Removed or Updated, with Unknown as the zero default.
 */
namespace Client.Configuration.Rules.ButtonHandling
{
    public enum ButtonConfigurationAction
    {
        Unknown = 0,
        Added = 1,
        Removed = 2,
        Updated = 3
    }
}
