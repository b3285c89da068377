/*
 * Another member-free parameter subtype; its constructor only forwards id and name to the base.
 */
namespace Client.Common.Cache.ComponentActions.Data
{
    public class ComponentActionTextBoxParameter : ComponentActionParameter
    {
        public ComponentActionTextBoxParameter(string id, string name) : base(id, name)
        {
        }
    }
}
