/*
 * Walks a parameters object by reflection and yields each option's name, usage order and argument
 * object. Properties that are themselves parameter sets are flattened by recursion, so one call
 * covers nested groups. Properties without OptionAttribute are skipped.
 */
using DbConsole.CommandLine.Arguments;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DbConsole.CommandLine
{
    internal static class ParametersAnalyzer
    {
        public static IEnumerable<(string name, int usageOrder, IArgument argument)> ExtractOptions(IParameters parameters)
        {
            if (parameters == null)
            {
                // A null nested parameter set contributes nothing instead of failing.
                yield break;
            }

            // Results come in reflection order, which .NET does not guarantee; callers that need a
            // stable order can sort by usageOrder.
            foreach (var property in parameters.GetType().GetProperties())
            {
                if (property.PropertyType.IsAssignableTo(typeof(IParameters)))
                {
                    foreach (var option in ExtractOptions((IParameters)property.GetValue(parameters)))
                    {
                        yield return option;
                    }
                    continue;
                }

                var ownAttribute = property.GetCustomAttribute<OptionAttribute>();
                if (ownAttribute == null)
                {
                    continue;
                }

                // Because this method is an iterator, the exception surfaces only when enumeration
                // reaches the property, not when the method is called.
                if (!property.PropertyType.IsAssignableTo(typeof(IArgument)))
                {
                    throw new InvalidOperationException($"Property {parameters.GetType().FullName}.{property.Name} is decorated " +
                        $"with {nameof(OptionAttribute)} but is not of type {nameof(IArgument)}");
                }

                yield return (ownAttribute.Name, ownAttribute.UsageOrder, (IArgument)property.GetValue(parameters));
            }
        }
    }
}
