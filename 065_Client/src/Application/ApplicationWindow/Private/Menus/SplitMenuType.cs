/*
 * Three-value enum; Unknown is first, so default(SplitMenuType) is Unknown.
 */
namespace Client.Application.ApplicationWindow.Private.Menus
{
    public enum SplitMenuType
    {
        Unknown,
        Source,
        Target
    }
}
