/*
 * Search option of the Text kind, adding a single expression and a map of expressions to the id
 * and names held by the base class. SearchOptionDtoConverter yields this type when an option's
 * Type is Text.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telvonex.Core;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos
{
    [DataContract]
    public class SearchOptionTextDto : SearchOptionDto
    {
        /// <summary>
        /// Always passes SearchOptionType.Text to the base, so callers cannot set the type and it
        /// stays consistent with the converter's switch.
        /// </summary>
        public SearchOptionTextDto(string id, IReadOnlyDictionary<string, string> names, string expression, IReadOnlyDictionary<string, string> expressions) : base(id, names, SearchOptionType.Text)
        {
            Expression = expression;
            Expressions = expressions;
        }

        [DataMember]
        public string Expression { get; }

        [DataMember]
        public IReadOnlyDictionary<string, string> Expressions { get; }

        /// <summary>
        /// Offers no way to change the type, because the constructor fixes it; each call yields a
        /// new Text option and leaves this one unchanged.
        /// </summary>
        public SearchOptionTextDto With(
            With<string> id = default,
            With<IReadOnlyDictionary<string, string>> names = default,
            With<string> expression = default,
            With<IReadOnlyDictionary<string, string>> expressions = default)
        {
            return new SearchOptionTextDto(
                id.Or(Id),
                names.Or(Names),
                expression.Or(Expression),
                expressions.Or(Expressions));
        }
    }
}
