/*
 * Name and address of one server listed in the import wizard.
 */
namespace Client.Management.ExportImport.Internal.Import
{
    public class WizardDataServer
    {
        public string Name { get; set; }

        public string Address { get; set; }
    }
}
