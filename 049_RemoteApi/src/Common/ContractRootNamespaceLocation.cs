/*
 * Empty abstract class whose protected constructor allows only derived instances.
 */
#region Import Directives
#endregion


namespace WindowsClientApi.Common
{
    public abstract class ContractRootNamespaceLocation
    {
        protected ContractRootNamespaceLocation() {}
    }
}
