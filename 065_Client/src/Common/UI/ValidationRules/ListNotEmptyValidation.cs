using System.Collections;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A list must hold at least one item.
    /// </summary>
    public class ListNotEmptyValidation : IValidationRule
    {
        public string ErrorMessage { get; set; }

        public bool Validate(object value)
        {
            return value is IEnumerable items && items.GetEnumerator().MoveNext();
        }
    }
}
