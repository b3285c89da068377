/*
 * Holds the MPEG4 GOV length and profile of an encoder setting; GetDetailedText passes both values
 * to Format.NamedValues, keyed by property name, to produce a readable dump.
 */
using CA.Core.Text;
using System.Collections.Generic;

namespace Telvonex.Onvif.Media
{
    public class Mpeg4Configuration
    {
        public Mpeg4Configuration(int govLength, Mpeg4Profile profile)
        {
            GovLength = govLength;
            Profile = profile;
        }

        public int GovLength { get; }

        public Mpeg4Profile Profile { get; }

        public string GetDetailedText()
        {
            return Format.NamedValues(new Dictionary<string, object>{
                {nameof(GovLength), GovLength},
                {nameof(Profile), Profile}});
        }
    }
}
