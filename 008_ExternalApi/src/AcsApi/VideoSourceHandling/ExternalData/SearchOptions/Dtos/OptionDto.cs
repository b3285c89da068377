/*
 * Holds three string-to-string dictionaries and one expression string for a search option, all
 * marked for data-contract serialization. Instances are never changed after construction; With
 * produces modified copies.
 */
using Telvonex.Core;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos
{
    [DataContract]
    public class OptionDto
    {
        public OptionDto(
            IReadOnlyDictionary<string, string> names,
            IReadOnlyDictionary<string, string> groupNames,
            string expression,
            IReadOnlyDictionary<string, string> expressions)
        {
            Names = names;
            GroupNames = groupNames;
            Expression = expression;
            Expressions = expressions;
        }

        [DataMember]
        public IReadOnlyDictionary<string, string> Names { get; }

        [DataMember]
        public IReadOnlyDictionary<string, string> GroupNames { get; }

        [DataMember]
        public string Expression { get; }

        [DataMember]
        public IReadOnlyDictionary<string, string> Expressions { get; }

        /// <summary>
        /// Returns a new OptionDto and leaves this instance unchanged. Each argument's Or is called
        /// with the current property value, and its result becomes the value in the copy.
        /// </summary>
        public OptionDto With(
            With<IReadOnlyDictionary<string, string>> names = default,
            With<IReadOnlyDictionary<string, string>> groupNames = default,
            With<string> expression = default,
            With<IReadOnlyDictionary<string, string>> expressions = default)
        {
            return new OptionDto(names.Or(Names), groupNames.Or(GroupNames), expression.Or(Expression), expressions.Or(Expressions));
        }
    }
}
