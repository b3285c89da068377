/*
 * Reasons a component signature check may fail; None means no problem.
 */
namespace Client.Configuration.Server.Components;

public enum SignatureProblem
{
    None,
    NotTrusted,
    NotSignedByTelvonex,
    NoRsaPublicKey,
    ServerIgnoredValidation,
}
