/*
 * Wraps a pull-messages fault and reads two limits from the nodes of the fault detail.
 */
using System.Linq;
using System.ServiceModel;
using Telvonex.Onvif.Api;
using Telvonex.Onvif.Api.EventServices;
namespace Telvonex.Onvif.Events
{
    public class PullMessagesFaultResponseException : OnvifResponseException
    {
        internal PullMessagesFaultResponseException(FaultException<PullMessagesFaultResponse> fex, string message) 
            : base(fex, message)
        {
            var nodes = fex?.Detail?.Nodes?.ToList();
            // A null fault, detail or node list ends the constructor here, leaving MaxTimeout null
            // and MaxMessageLimit at 0.
            if (nodes == null)
            {
                return;
            }

            // The first node named exactly MaxTimeout wins, and its text is kept as is, without
            // parsing.
            if (nodes.Exists(x => x.Name == "MaxTimeout"))
            {
                this.MaxTimeout = nodes.First(x => x.Name == "MaxTimeout").InnerText;
            }

            if (nodes.Exists(x => x.Name == "MaxMessageLimit"))
            {
                var messageLimit = nodes.First(x => x.Name == "MaxMessageLimit").InnerText;
                int value;
                // A missing node or non-numeric text such as "abc" leaves MaxMessageLimit at 0,
                // while "100" gives 100.
                if (int.TryParse(messageLimit, out value))
                {
                    this.MaxMessageLimit = value;
                }
            }
        }

        public string MaxTimeout { get; private set; }
        public int MaxMessageLimit { get; private set; }
    }
}
