using System.Reflection;
using CA.Core;
using CA.Core.ApplicationSettings;

namespace AcsConfig.ApplicationSettings
{
    public class AcsProductInformation : IProductInformation
    {
        public AcsProductInformation(TelvonexProductType telvonexProductType = TelvonexProductType.Unknown)
        {
            this.TelvonexProductType = telvonexProductType;

            // GetEntryAssembly can return null, for example when the process was started from
            // unmanaged code, so the assembly containing this class is used instead.
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            this.ProductName = assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            this.ProductVersion = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
            this.Copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright;

            // The Contains check is needed because PribeVo is a prefix of PribeVoPro, so replacing
            // without it would turn a name that already has Pro into one ending in Pro Pro.
            this.ProductUIName = this.ProductName.Contains(PribeVoPro) ? this.ProductName : this.ProductName.Replace(PribeVo, PribeVoPro);
            this.ProductUIFullName = assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title;
            this.ProductLegacyFullName = this.ProductUIFullName.Replace(PribeVoPro, PribeVo);
        }

        private const string PribeVo = "VELTRIO Camera Station";
        private const string PribeVoPro = "VELTRIO Camera Station Pro";

        public string CompanyName => "Veltrio Systems";
        public string ProductName { get; }
        public string ProductUIName { get; }
        public string ProductUIFullName { get; }
        public string ProductLegacyFullName { get; }
        public string ProductVersion { get; }
        public string Copyright { get; }
        public TelvonexProduct TelvonexProduct => TelvonexProduct.PribeVo;
        public TelvonexProductType TelvonexProductType { get; }
    }
}
