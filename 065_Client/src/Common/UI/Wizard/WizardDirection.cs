/*
 * Gives the direction of a page change. Pages receive it when wizard data is applied or appended.
 */
namespace Client.Common.UI.Wizard
{
    public enum WizardDirection
    {
        Forward,
        Backwards
    }
}
