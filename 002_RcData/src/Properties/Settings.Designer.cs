namespace RcData.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
        "", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ApplicationIDDefault {
            get {
                return ((string)(this["ApplicationIDDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DataPreparerDefault {
            get {
                return ((string)(this["DataPreparerDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint RecordTypeDefault {
            get {
                return ((uint)(this["RecordTypeDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint RecordModeDefault {
            get {
                return ((uint)(this["RecordModeDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint FileSystemDefault {
            get {
                return ((uint)(this["FileSystemDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PublisherIDDefault {
            get {
                return ((string)(this["PublisherIDDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MasteringDateTimeDefault {
            get {
                return ((bool)(this["MasteringDateTimeDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CloseDiscsDefault {
            get {
                return ((bool)(this["CloseDiscsDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VerifyDiscsDefault {
            get {
                return ((bool)(this["VerifyDiscsDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseCheckSumWhenVerifyingDefault {
            get {
                return ((bool)(this["UseCheckSumWhenVerifyingDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastRecorderDefault {
            get {
                return ((string)(this["LastRecorderDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastImageFileDefault {
            get {
                return ((string)(this["LastImageFileDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint RecorderModeDefault {
            get {
                return ((uint)(this["RecorderModeDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SaveDataAddFilesPathDefault {
            get {
                return ((string)(this["SaveDataAddFilesPathDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QSPathDefault {
            get {
                return ((string)(this["QSPathDefault"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator" +
            "", "10.0.0.0")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableSpanningDefault {
            get {
                return ((bool)(this["EnableSpanningDefault"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int RecordType {
            get {
                return ((int)(this["RecordType"]));
            }
            set {
                this["RecordType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int RecordMode {
            get {
                return ((int)(this["RecordMode"]));
            }
            set {
                this["RecordMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FileSystem {
            get {
                return ((int)(this["FileSystem"]));
            }
            set {
                this["FileSystem"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CloseDiscs {
            get {
                return ((bool)(this["CloseDiscs"]));
            }
            set {
                this["CloseDiscs"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VerifyDiscs {
            get {
                return ((bool)(this["VerifyDiscs"]));
            }
            set {
                this["VerifyDiscs"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ApplicationID {
            get {
                return ((string)(this["ApplicationID"]));
            }
            set {
                this["ApplicationID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PublisherID {
            get {
                return ((string)(this["PublisherID"]));
            }
            set {
                this["PublisherID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DataPreparer {
            get {
                return ((string)(this["DataPreparer"]));
            }
            set {
                this["DataPreparer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MasteringDateTime {
            get {
                return ((bool)(this["MasteringDateTime"]));
            }
            set {
                this["MasteringDateTime"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoLoadAppendable {
            get {
                return ((bool)(this["AutoLoadAppendable"]));
            }
            set {
                this["AutoLoadAppendable"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableSpanning {
            get {
                return ((bool)(this["EnableSpanning"]));
            }
            set {
                this["EnableSpanning"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastRecorder {
            get {
                return ((string)(this["LastRecorder"]));
            }
            set {
                this["LastRecorder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastImageFile {
            get {
                return ((string)(this["LastImageFile"]));
            }
            set {
                this["LastImageFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool BootImageFromHD {
            get {
                return ((bool)(this["BootImageFromHD"]));
            }
            set {
                this["BootImageFromHD"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SaveDataAddFilesPath {
            get {
                return ((string)(this["SaveDataAddFilesPath"]));
            }
            set {
                this["SaveDataAddFilesPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QuickFindPath {
            get {
                return ((string)(this["QuickFindPath"]));
            }
            set {
                this["QuickFindPath"] = value;
            }
        }
    }
}
