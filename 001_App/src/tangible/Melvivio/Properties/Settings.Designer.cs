#pragma warning disable 1591

namespace tangible.Melvivio.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public double WallThickness {
            get {
                return ((double)(this["WallThickness"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http:" +
            "//www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema" +
            "\">\r\n  <string>0.10</string>\r\n  <string>0.03</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection SupportedSliceHeights {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SupportedSliceHeights"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("203")]
        public int BuildSpaceHeight {
            get {
                return ((int)(this["BuildSpaceHeight"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("210")]
        public int BuildSpaceDepth {
            get {
                return ((int)(this["BuildSpaceDepth"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("192.168.178.128")]
        public string MelvivioIP {
            get {
                return ((string)(this["MelvivioIP"]));
            }
            set {
                this["MelvivioIP"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public int SupportLineExtend {
            get {
                return ((int)(this["SupportLineExtend"]));
            }
            set {
                this["SupportLineExtend"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int SupportBaseWidth {
            get {
                return ((int)(this["SupportBaseWidth"]));
            }
            set {
                this["SupportBaseWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.5")]
        public double SupportBaseHeight {
            get {
                return ((double)(this["SupportBaseHeight"]));
            }
            set {
                this["SupportBaseHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double SmartSupportElevation {
            get {
                return ((double)(this["SmartSupportElevation"]));
            }
            set {
                this["SmartSupportElevation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public double SmartSupportRasterSize {
            get {
                return ((double)(this["SmartSupportRasterSize"]));
            }
            set {
                this["SmartSupportRasterSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public double StrictSupportRasterSize {
            get {
                return ((double)(this["StrictSupportRasterSize"]));
            }
            set {
                this["StrictSupportRasterSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BoundingBox")]
        public global::tangible.Melvivio.Scene.Model.SelectionIndicator ModelSelectionIndicator {
            get {
                return ((global::tangible.Melvivio.Scene.Model.SelectionIndicator)(this["ModelSelectionIndicator"]));
            }
            set {
                this["ModelSelectionIndicator"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public double HollowRasterSize {
            get {
                return ((double)(this["HollowRasterSize"]));
            }
            set {
                this["HollowRasterSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public int HollowRasterExtend {
            get {
                return ((int)(this["HollowRasterExtend"]));
            }
            set {
                this["HollowRasterExtend"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Pins")]
        public global::tangible.Melvivio.Hollow.Caver.Infill HollowInfill {
            get {
                return ((global::tangible.Melvivio.Hollow.Caver.Infill)(this["HollowInfill"]));
            }
            set {
                this["HollowInfill"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http:" +
            "//www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema" +
            "\" />")]
        public global::System.Collections.Specialized.StringCollection RecentFiles {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentFiles"]));
            }
            set {
                this["RecentFiles"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public int SliceMultiSample {
            get {
                return ((int)(this["SliceMultiSample"]));
            }
            set {
                this["SliceMultiSample"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public double SupportTopPyramidTipWidth {
            get {
                return ((double)(this["SupportTopPyramidTipWidth"]));
            }
            set {
                this["SupportTopPyramidTipWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        public int BeamerResolutionX {
            get {
                return ((int)(this["BeamerResolutionX"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("768")]
        public int BeamerResolutionY {
            get {
                return ((int)(this["BeamerResolutionY"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("280")]
        public int BuildSpaceWidth {
            get {
                return ((int)(this["BuildSpaceWidth"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double BasePlateHeight {
            get {
                return ((double)(this["BasePlateHeight"]));
            }
            set {
                this["BasePlateHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public double SupportTopPyramidHeight {
            get {
                return ((double)(this["SupportTopPyramidHeight"]));
            }
            set {
                this["SupportTopPyramidHeight"] = value;
            }
        }
    }
}

#pragma warning restore 1591
