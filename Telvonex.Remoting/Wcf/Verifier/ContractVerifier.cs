using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Wcf.Verifier
{
    /// <summary>
    /// Checks that a service contract can be called through the remoting layer: a
    /// [ServiceContract] interface whose methods return Task or Task&lt;T&gt; and take a
    /// CancellationToken last, or plain properties read with <c>IRemotingClient.Call</c>.
    /// </summary>
    public static class ContractVerifier
    {
        public static IReadOnlyList<string> Verify(Type contract)
        {
            var problems = new List<string>();
            if (!contract.IsInterface || contract.GetCustomAttribute<ServiceContractAttribute>() == null)
            {
                problems.Add($"{contract.FullName} is not a [ServiceContract] interface");
                return problems;
            }

            foreach (var method in contract.GetMethods())
            {
                if (method.IsSpecialName)
                {
                    continue;
                }

                if (!typeof(Task).IsAssignableFrom(method.ReturnType))
                {
                    problems.Add($"{contract.Name}.{method.Name} does not return a Task");
                }

                var parameters = method.GetParameters();
                if (parameters.Length == 0 || parameters[parameters.Length - 1].ParameterType != typeof(CancellationToken))
                {
                    problems.Add($"{contract.Name}.{method.Name} does not take a CancellationToken last");
                }
            }

            return problems;
        }
    }
}
