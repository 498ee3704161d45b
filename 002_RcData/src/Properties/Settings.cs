/*
 * Supplies one shared, synchronized settings instance through Default, so every
 * Properties.Settings.Default read and write uses the same object.
 */
namespace RcData.Properties {
    
    
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
