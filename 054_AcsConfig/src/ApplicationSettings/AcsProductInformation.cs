using System.Reflection;


using CA.Core;
using CA.Core.ApplicationSettings;

namespace AcsConfig.ApplicationSettings
{
    public class AcsProductInformation : IProductInformation
    {
        private const string PribeVo = "VANTA Camera Station";

        private const string PribeVoPro = "VANTA Camera Station Pro";

        /// <summary>
        /// Defaults to TelvonexProductType.None, which the AcsLocations switches reject, so getters
        /// using the running product type need a real type passed here.
        /// </summary>
        public AcsProductInformation(TelvonexProductType telvonexProductType = TelvonexProductType.None)
        {
            this.TelvonexProductType = telvonexProductType;
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

            // GetCustomAttribute returns null when an attribute is absent; only FileVersion
            // tolerates that, and the other reads throw NullReferenceException.
            this.ProductName = assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            this.ProductVersion = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
            this.FileVersion = assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version;
            this.Copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright;
            // PribeVoPro starts with PribeVo, so the Contains check stops Replace from extending a
            // name that already has the longer form.
            this.ProductUIName = this.ProductName.Contains(PribeVoPro) ? this.ProductName : this.ProductName.Replace(PribeVo, PribeVoPro);
            this.ProductUIFullName = assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title;
            // Reverses that mapping on the assembly title, turning each PribeVoPro into PribeVo.
            this.ProductLegacyFullName = this.ProductUIFullName.Replace(PribeVoPro, PribeVo);
        }

        public string CompanyName
        {
            get { return "Vanta Systems"; }
        }

        public string ProductName { get; }

        public string ProductUIName { get; }

        public string ProductUIFullName { get; }

        public string ProductLegacyFullName { get; }

        public string ProductVersion { get; }

        public string FileVersion { get; }

        public string Copyright { get; }

        public TelvonexProduct TelvonexProduct
        {
            get { return TelvonexProduct.Telvonex1; }
        }

        public TelvonexProductType TelvonexProductType { get; }
    }
}
