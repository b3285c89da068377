/*
 * Root object whose only property is the list of Configuration entries.
 */
using System.Collections.Generic;

namespace Client.Management.SetConfiguration.Private
{
    public class ConfigurationContent
    {
        public List<Configuration> Configurations { get; set; }
    }
}
