/*
 * Holds one endpoint reference parameter as a name, a value and a namespace, all set once by the
 * constructor and read-only from outside the class.
 */
namespace Telvonex.Onvif.Events
{
    public class EndpointReferenceParameter
    {
        public EndpointReferenceParameter(string name, string value, string parameterNamespace)
        {
            Name = name;
            Value = value;
            ParameterNamespace = parameterNamespace;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
        public string ParameterNamespace { get; private set; }
    }
}
