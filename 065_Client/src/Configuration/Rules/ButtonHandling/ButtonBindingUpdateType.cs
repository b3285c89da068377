/*
 * Update scope: Camera, Map or Everything (3), with Unknown as the zero default.
 */
namespace Client.Configuration.Rules.ButtonHandling
{
    public enum ButtonBindingUpdateType
    {
        Unknown = 0,
        Camera = 1,
        Map = 2,
        Everything = 3
    }
}
