/*
 * Describes one server found through Bonjour, with a derived Id and a field-by-field equality
 * check.
 */
namespace Lannetor.Component.BFF.Aam.Settings.Dto;

public class AamBonjourServerDto
{
    public required string DisplayName { get; init; }
    public required string Hostname { get; init; }
    public required string IpAddress { get; init; }
    public required string SerialNumber { get; init; }
    
    public string Id => SerialNumber + ";" + IpAddress;
    
    public bool EqualsTo(AamBonjourServerDto other)
    {
        return IpAddress == other.IpAddress 
               && SerialNumber == other.SerialNumber 
               && Hostname == other.Hostname
               && DisplayName == other.DisplayName;
    }
}
