/*
 * Describes one kind of recorded event by name, title, description and a color map, with ToString
 * summarising the name and colors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Telvonex.Core.Contracts;

namespace ExternalApi.AcsApi.VideoSourceHandling.Events.Dtos
{
    [DataContract]
    public sealed class RecordedEventTypeDto
    {
        public RecordedEventTypeDto(string name, string title, string description, string color)
        {
            // Only the color is checked for null; name, title and description are stored even when
            // null.
            Parameter.RequiresNotNull(color);
            Name = name;
            Title = title;
            Description = description;
            // The single color given is stored under the key default, so a new instance starts
            // with exactly one entry; for example, red appears as default:red in ToString.
            Colors = new Dictionary<string, string> { { "default", color } };
        }

        [DataMember]
        public string Name { get; }

        [DataMember]
        public string Title { get; }

        [DataMember]
        public string Description { get; }

        [DataMember]
        public IDictionary<string, string> Colors { get; }


        public override string ToString()
        {
            return $"{nameof(Name)}: {Name}, {nameof(Colors)}: {ColorsToString(Colors)}";
        }

        /// <summary>
        /// Joins key:value pairs with a comma and a space, in the dictionary's enumeration order,
        /// for example default:red, dark:maroon.
        /// </summary>
        private static string ColorsToString(IDictionary<string, string> colors)
        {
            var colorStrings = colors.Select(kvp => $"{kvp.Key}:{kvp.Value}");
            return string.Join(", ", colorStrings);
        }
    }
}
