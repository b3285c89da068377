/*
 * Binding change action: Unknown is the zero default, then Delete and Add.
 */
namespace Client.Configuration.Rules.ButtonHandling
{
    public enum BindingAction
    {
        Unknown = 0,
        Delete = 1,
        Add = 2
    }
}
