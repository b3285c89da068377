/*
 * Groups the shared string constants for page names, endpoints, fixed page ids and settings keys.
 */
namespace Lannetor.Component.Shared.WebPages;

public static class WebPageConstants
{
    public const string Release = "Release";
    
    /// <summary>
    /// These are const values, so C# copies them into each referencing assembly at build time;
    /// after any change, those assemblies must be rebuilt.
    /// </summary>
    public const string AcsSettingsPageId = "23da9770-0668-4410-a292-e17da85b8a91";
    public const string EmbeddedAamPageId = "049bf907-e863-4f73-a6ce-45a9aead5061";
    
    public const string SettingsWebPage = "Settings";
    public const string EmbeddedAamWebPage = "TELVONEX Audio Manager Pro";
    public const string SettingsEndpoint = "settings";
    public const string EmbeddedAamEndpoint = "embeddedAAM";
    public const string ConfigurationItem = "ConfigurationItem";
    public const string Tab = "Tab";
    
    public const string AamSettingsKey = "AamSettings";
    public const string EmbeddedAamKey = "Aam Link";
}
