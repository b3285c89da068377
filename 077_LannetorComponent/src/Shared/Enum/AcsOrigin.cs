/*
 * Two origins whose numeric values are fixed explicitly, MapView 0 and RuleEngine 1.
 */
namespace Lannetor.Component.Shared.Enum;

public enum AcsOrigin
{
    MapView = 0, 
    RuleEngine = 1
}
