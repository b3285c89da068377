/*
 * Lists mouse click kinds, with None as the default value.
 */
namespace Client.Views.Tab.Private;

internal enum MouseClickEnum
{
    None,
    Left,
    Right,
    Double
}
