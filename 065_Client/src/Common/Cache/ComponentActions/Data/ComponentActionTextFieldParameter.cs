/*
 * Parameter subtype that forwards id and name to the base and keeps a read-only default text as
 * given.
 */
namespace Client.Common.Cache.ComponentActions.Data
{
    public class ComponentActionTextFieldParameter : ComponentActionParameter
    {
        public ComponentActionTextFieldParameter(string id, string name, string defaultText) : base(id, name)
        {
            DefaultText = defaultText;
        }

        public string DefaultText { get; }
    }
}
