namespace Telvonex.UI.Mvvm.Validation
{
    /// <summary>
    /// One rule on a view-model property value; ErrorMessage is shown when Validate fails.
    /// </summary>
    public interface IValidationRule
    {
        string ErrorMessage { get; }

        bool Validate(object value);
    }
}
