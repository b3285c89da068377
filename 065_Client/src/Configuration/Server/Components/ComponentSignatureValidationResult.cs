/*
 * Immutable outcome of a component signature check: the problem found plus a publisher name that
 * is never null, since the one-argument constructor and null input both give an empty string.
 */
namespace Client.Configuration.Server.Components;

public class ComponentSignatureValidationResult
{
    public ComponentSignatureValidationResult(SignatureProblem signatureProblem)
        : this(signatureProblem, string.Empty)
    {
    }

    public ComponentSignatureValidationResult(SignatureProblem signatureProblem, string publisher)
    {
        SignatureProblem = signatureProblem;
        Publisher = publisher ?? string.Empty;
    }

    public SignatureProblem SignatureProblem { get; }

    public string Publisher { get; }
}
