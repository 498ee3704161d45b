/*
 * Per-user burn settings reached through one shared instance, Default. Each property reads and
 * writes the base class's value store under its own name, and the speed properties hold
 * RecordSpeedSettings objects for CD, DVD and BD.
 */
namespace RcBurnSupport.Properties {
    using System.Configuration;
    using Valletra.RCPlugin.RcBurnSupport;

    /// <summary>
    /// The burn settings, stored per user; the speeds are kept per drive as XML.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase {

        /// <summary>
        /// Synchronized wraps the instance so that every thread using Default goes through one
        /// locked store.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// When no user value is stored, the default text is converted to the property's type, so
        /// this reads true and OverBurnSectors reads 0.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool DisableAutorun {
            // The indexer returns object, so the key must match a declared setting name and the
            // cast must match its type.
            get { return ((bool)(this["DisableAutorun"])); }
            set { this["DisableAutorun"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool OverBurn {
            get { return ((bool)(this["OverBurn"])); }
            set { this["OverBurn"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("0")]
        public int OverBurnSectors {
            get { return ((int)(this["OverBurnSectors"])); }
            set { this["OverBurnSectors"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("4800")]
        public int RecordMemCache {
            get { return ((int)(this["RecordMemCache"])); }
            set { this["RecordMemCache"] = value; }
        }

        /// <summary>
        /// Stored as XML rather than as plain text; a user with nothing saved gets the object read
        /// from an empty RecordSpeedSettings element.
        /// </summary>
        [UserScopedSetting()]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        [DefaultSettingValue("<RecordSpeedSettings xmlns=\"Valletra.RCPlugin.RcBurnSupport\" />")]
        public RecordSpeedSettings RecordSpeedCD {
            get { return ((RecordSpeedSettings)(this["RecordSpeedCD"])); }
            set { this["RecordSpeedCD"] = value; }
        }

        [UserScopedSetting()]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        [DefaultSettingValue("<RecordSpeedSettings xmlns=\"Valletra.RCPlugin.RcBurnSupport\" />")]
        public RecordSpeedSettings RecordSpeedDVD {
            get { return ((RecordSpeedSettings)(this["RecordSpeedDVD"])); }
            set { this["RecordSpeedDVD"] = value; }
        }

        [UserScopedSetting()]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        [DefaultSettingValue("<RecordSpeedSettings xmlns=\"Valletra.RCPlugin.RcBurnSupport\" />")]
        public RecordSpeedSettings RecordSpeedBD {
            get { return ((RecordSpeedSettings)(this["RecordSpeedBD"])); }
            set { this["RecordSpeedBD"] = value; }
        }
    }
}
