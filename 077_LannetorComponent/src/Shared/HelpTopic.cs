/*
 * Help topic identifiers, each a lowercase hyphenated string. There is one each for settings, the
 * embedded page, triggers, actions and paging.
 */
namespace Lannetor.Component.Shared;

public static class HelpTopic
{
    public const string Settings = "audio-manager-pro-settings";
    public const string Embedded = "telvonex-audio-manager-pro";
    public const string Triggers = "create-audio-manager-triggers";
    public const string Actions = "create-audio-manager-actions";
    public const string Paging = "paging-interface";
}
