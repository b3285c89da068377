/*
 * Describes the help configuration: a title, the help and shared resource locations, default and
 * contents page names, and page lookups keyed by link string and by type.
 */
using System.Collections.Generic;

namespace Client.Application.Help.Private
{
    public interface IHelpSettings
    {
        string HelpTitle { get; }
        
        IDictionary<string, string> Links { get; }

        IDictionary<System.Type, string> Files { get; }

        string HelpPath { get; }

        string CommonResourcesPath { get; }

        string DefaultPage { get; }

        string ContentsFileName { get; }
    }
}
