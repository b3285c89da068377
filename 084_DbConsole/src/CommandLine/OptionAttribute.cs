/*
 * Marks a property as a command-line option. It gives the option's name without the leading dashes
 * and its position in the usage listings.
 */
namespace DbConsole.CommandLine;

[AttributeUsage(AttributeTargets.Property)]
internal sealed class OptionAttribute : Attribute
{
    public OptionAttribute(string name, int usageOrder)
    {
        Name = name;
        UsageOrder = usageOrder;
    }

    public string Name { get; }

    public int UsageOrder { get; }
}
