/*
 * Names three server states; the members have no explicit values, so they take 0, 1 and 2.
 */
namespace Lannetor.Component.BFF.Aam.Settings.Models;

public enum AamServerStatus
{
    Discovered,
    Closed,
    Changed
}
