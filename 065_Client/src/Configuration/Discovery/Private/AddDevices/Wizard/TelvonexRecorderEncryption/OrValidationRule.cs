using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.TelvonexRecorderEncryption;

/// <summary>
/// Valid when any of its rules holds (filled with a collection initializer); the message is the first non-empty one
/// of the rules that fail.
/// </summary>
public class OrValidationRule : IValidationRule, IEnumerable<IValidationRule>
{
    private readonly List<IValidationRule> rules = new();

    public string ErrorMessage { get; private set; }

    public void Add(IValidationRule rule) => rules.Add(rule);

    public bool Validate(object value)
    {
        List<IValidationRule> failed = rules.Where(rule => !rule.Validate(value)).ToList();
        ErrorMessage = failed.Select(rule => rule.ErrorMessage).FirstOrDefault(message => !string.IsNullOrEmpty(message));
        return failed.Count < rules.Count;
    }

    public IEnumerator<IValidationRule> GetEnumerator() => rules.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
