/*
 * Parameter subtype adding no members; its constructor passes id and name to the base.
 */
namespace Client.Common.Cache.ComponentActions.Data
{
    public class ComponentActionCheckBoxParameter : ComponentActionParameter
    {
        public ComponentActionCheckBoxParameter(string id, string name) : base(id, name)
        {
        }
    }
}
