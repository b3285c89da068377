/*
 * Holds the name of one siren-and-light profile; the name can be changed after construction.
 */
namespace Client.Configuration.Rules.RuleHandling.Private
{
    public class SirenAndLightProfileModel
    {
        public SirenAndLightProfileModel(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
