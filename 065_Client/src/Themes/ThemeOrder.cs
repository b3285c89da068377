/*
 * Implicit values 0, 1 and 2. IThemeBase exposes one of them as Order.
 */
namespace Client.Themes;

public enum ThemeOrder
{
    System,
    Light,
    Dark
}
