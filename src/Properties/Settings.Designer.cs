namespace SyteVia.API.Common.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.vendor.example/2010/9/XSD/XMLSchema.xsd")]
        public string SchemaXsdUrl
        {
            get { return ((string)(this["SchemaXsdUrl"])); }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.vendor.example/2010/9/DriverService.asmx")]
        public string SyteVia_API_Services_DriverService
        {
            get { return ((string)(this["SyteVia_API_Services_DriverService"])); }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.vendor.example/2010/9/ManufacturerService.asmx")]
        public string SyteVia_API_Services_ManufacturerService
        {
            get { return ((string)(this["SyteVia_API_Services_ManufacturerService"])); }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.vendor.example/2010/9/MiscService.asmx")]
        public string SyteVia_API_Services_MiscService
        {
            get { return ((string)(this["SyteVia_API_Services_MiscService"])); }
        }
    }
}
