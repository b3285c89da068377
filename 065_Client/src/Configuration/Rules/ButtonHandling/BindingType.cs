/*
 * Binding target kind: Unknown is the zero default, then Camera 1 and Map 2.
 */
namespace Client.Configuration.Rules.ButtonHandling
{
    public enum BindingType
    {
        Unknown = 0,
        Camera = 1,
        Map = 2
    }
}
