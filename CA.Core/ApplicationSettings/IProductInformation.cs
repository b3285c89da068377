namespace CA.Core.ApplicationSettings
{
    /// <summary>Names and version of the running product.</summary>
    public interface IProductInformation
    {
        string CompanyName { get; }

        string ProductName { get; }

        string ProductVersion { get; }

        string Copyright { get; }

        TelvonexProduct TelvonexProduct { get; }

        TelvonexProductType TelvonexProductType { get; }
    }
}
