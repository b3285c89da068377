namespace Client.Properties {
    public partial class Resources {
        public static string SelectParameterListDiffControl_SelectRecommended {
            get {
                return ResourceManager.GetString("SelectParameterListDiffControl_SelectRecommended", resourceCulture);
            }
        }

    }
}
