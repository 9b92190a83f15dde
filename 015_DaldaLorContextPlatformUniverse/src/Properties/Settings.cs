namespace DaldaLor.ContextPlatform.Properties {
    
    
    /// <summary>
    /// The settings of the Universe client, read from the applicationSettings section of App.config
    /// (DalviRia.exe.config); the defaults below apply where App.config names no value.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Shows a demo notification of an incoming task every DemoNotificationTimerMinutes.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DemoMode {
            get {
                return ((bool)(this["DemoMode"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public double DemoNotificationTimerMinutes {
            get {
                return ((double)(this["DemoNotificationTimerMinutes"]));
            }
        }
        
        /// <summary>
        /// Shows the Share item in the entity menus.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableSharing {
            get {
                return ((bool)(this["EnableSharing"]));
            }
        }
        
        /// <summary>
        /// Shows the board of pinned things beside the workspace.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UsePinnedThingsBoard {
            get {
                return ((bool)(this["UsePinnedThingsBoard"]));
            }
        }
        
        /// <summary>
        /// Draws the topographic clusters (metaballs) under the things of the workspace.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseTopographicClustersEffect {
            get {
                return ((bool)(this["UseTopographicClustersEffect"]));
            }
        }
        
        /// <summary>
        /// The zoom factor of one mouse wheel step.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.1")]
        public double InertialScrollScaleFactor {
            get {
                return ((double)(this["InertialScrollScaleFactor"]));
            }
        }
    }
}
