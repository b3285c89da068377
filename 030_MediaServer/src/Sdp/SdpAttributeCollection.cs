/*
 * Holds the attributes of an SDP session or media section in insertion order, and also sorts each
 * item by its runtime type into a list of flag attributes or a dictionary of name/value attributes
 * keyed by attribute name. Add is the only way items enter, so all three views stay in step.
 * Enumeration yields the full ordered list, which is what the section ToString methods write out.
 */
using System.Collections.Generic;

namespace MediaServer.Sdp
{
    public class SdpAttributeCollection : IEnumerable<SdpAttributeItem>
    {
        private readonly IList<SdpAttributeItem> attributes = new List<SdpAttributeItem>();
        private readonly IList<SdpPropertyAttributeItem> propertyAttributes = new List<SdpPropertyAttributeItem>();
        private readonly IDictionary<string, SdpValueAttributeItem> valueAttributes = new Dictionary<string, SdpValueAttributeItem>();

        public IEnumerable<SdpPropertyAttributeItem> PropertyAttributes
        {
            get { return propertyAttributes; }
        }

        public IDictionary<string, SdpValueAttributeItem> ValueAttributes
        {
            get { return valueAttributes; }
        }

        public void Add(SdpAttributeItem attributeItem)
        {
            attributes.Add(attributeItem);
            if (attributeItem is SdpPropertyAttributeItem propertyAttributeItem)
            {
                propertyAttributes.Add(propertyAttributeItem);
            }
            else if (attributeItem is SdpValueAttributeItem valueAttributeItem)
            {
                // A second value attribute with the same name makes Dictionary.Add throw
                // ArgumentException, and by then the item is already in the ordered list.
                valueAttributes.Add(valueAttributeItem.Attribute, valueAttributeItem);
            }
        }

        public IEnumerator<SdpAttributeItem> GetEnumerator()
        {
            foreach (SdpAttributeItem attributeItem in attributes)
            {
                yield return attributeItem;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return attributes.GetEnumerator();
        }
    }
}
