/*
 * Exception raised when onboarding fails, carrying the underlying failure as its inner exception.
 */
using Lannetor.Component.Core.Shared.Exceptions;

namespace Lannetor.Component.Core.Onboarding.Exceptions;

public class OnboardingException : CoreException
{
    public OnboardingException(string message, Exception innerException)
        : base(message, innerException)
    {
        
    }
}
