/*
 * Record holding a secret whose ToString prints a fixed mask instead of the text.
 */
namespace DbConsole.CommandLine
{
    internal record SecretString(string Secret)
    {
        public override string ToString()
        {
            return "<MASKED>";
        }
    }
}
