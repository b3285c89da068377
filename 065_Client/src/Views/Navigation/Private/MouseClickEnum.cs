/*
 * Enumerates click kinds; None is first, so it is the default value 0.
 */
namespace Client.Views.Navigation.Private
{
    internal enum MouseClickEnum
    {
        None,
        Left,
        Right,
        Double
    }
}
