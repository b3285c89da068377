// Stands in for CA.Core.CA.License.LicenseMode of the product's licence handling (not in the tree): the modes a
// licence database records.
namespace CA.Core.CA.License
{
    public enum LicenseMode
    {
        None,
        Demo,
        One,
        Key
    }
}
