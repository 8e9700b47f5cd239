namespace zenviBex.Properties
{
    /// <summary>
    /// The user's settings, kept between runs.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Mono writes every setting still at its default as an empty value, which reads back as ""
        /// (strings) on the next start: there each one is set to its value before saving.
        /// </summary>
        public override void Save()
        {
            if (global::System.Type.GetType("Mono.Runtime") != null)
            {
                foreach (global::System.Configuration.SettingsProperty property in Properties)
                    this[property.Name] = this[property.Name];
            }
            base.Save();
        }

        /// <summary>
        /// Window bounds, width and height at 96 DPI; empty opens at the default place.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0, 0, 0")]
        public global::System.Drawing.Rectangle windowPosition
        {
            get { return ((global::System.Drawing.Rectangle)(this["windowPosition"])); }
            set { this["windowPosition"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.Forms.FormWindowState windowState
        {
            get { return ((global::System.Windows.Forms.FormWindowState)(this["windowState"])); }
            set { this["windowState"] = value; }
        }

        /// <summary>
        /// The network server's config file, in %ProgramData%\Phidgets.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("phidget22networkserver.pc")]
        public string networkServerConfigFileName
        {
            get { return ((string)(this["networkServerConfigFileName"])); }
            set { this["networkServerConfigFileName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool logsEnabled
        {
            get { return ((bool)(this["logsEnabled"])); }
            set { this["logsEnabled"] = value; }
        }

        /// <summary>
        /// A LogLevel; 1 is Critical.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int logsLevel
        {
            get { return ((int)(this["logsLevel"])); }
            set { this["logsLevel"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool labelColumnVisible
        {
            get { return ((bool)(this["labelColumnVisible"])); }
            set { this["labelColumnVisible"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool skuColumnVisible
        {
            get { return ((bool)(this["skuColumnVisible"])); }
            set { this["skuColumnVisible"] = value; }
        }

        /// <summary>
        /// List remote Phidgets found by server discovery.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool enableMdns
        {
            get { return ((bool)(this["enableMdns"])); }
            set { this["enableMdns"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool checkForUpdates
        {
            get { return ((bool)(this["checkForUpdates"])); }
            set { this["checkForUpdates"] = value; }
        }

        /// <summary>
        /// Open remote servers in the devices tree when they appear.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool expandServers
        {
            get { return ((bool)(this["expandServers"])); }
            set { this["expandServers"] = value; }
        }

        /// <summary>
        /// The maker's site: downloads, update information and help pages are found below it.
        /// Set in ZenviBex.exe.config (App.config).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://www.vendor.example/")]
        public string downloadsBaseUrl
        {
            get { return ((string)(this["downloadsBaseUrl"])); }
            set { this["downloadsBaseUrl"] = value; }
        }
    }
}
