namespace Client.Properties {
    // The strings the live view, recordings and web views name that no other key held
    public partial class Resources {
        
        public static string Bookmark_LockRecording {
            get {
                return ResourceManager.GetString("Bookmark_LockRecording", resourceCulture);
            }
        }
    }
}
