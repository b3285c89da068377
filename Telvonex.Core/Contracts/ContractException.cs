using System;

namespace Telvonex.Core.Contracts
{
    /// <summary>Thrown when a condition the code states (Asserter) does not hold.</summary>
    [Serializable]
    public class ContractException : InvalidOperationException
    {
        public ContractException(string message)
            : base(message)
        {
        }
    }
}
