using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;

namespace ArmyBodger.UI.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings) SettingsBase.Synchronized(new Settings());
        public static Settings Default =>
            defaultInstance;

        [DebuggerNonUserCode, DefaultSettingValue("Data/Game Systems"), UserScopedSetting]
        public string GameSystemsPath
        {
            get => 
                (string) this["GameSystemsPath"];
            set => 
                this["GameSystemsPath"] = value;
        }

        [DefaultSettingValue("Data/Army Books"), DebuggerNonUserCode, UserScopedSetting]
        public string ArmyBooksPath
        {
            get => 
                (string) this["ArmyBooksPath"];
            set => 
                this["ArmyBooksPath"] = value;
        }

        [DefaultSettingValue("3.0.0.1"), DebuggerNonUserCode, UserScopedSetting]
        public string ApplicationVersion
        {
            get => 
                (string) this["ApplicationVersion"];
            set => 
                this["ApplicationVersion"] = value;
        }

        [DefaultSettingValue("Army Bodger"), UserScopedSetting, DebuggerNonUserCode]
        public string ApplicationName
        {
            get => 
                (string) this["ApplicationName"];
            set => 
                this["ApplicationName"] = value;
        }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("Data/Temp")]
        public string TempDirectory
        {
            get => 
                (string) this["TempDirectory"];
            set => 
                this["TempDirectory"] = value;
        }

        [DefaultSettingValue("Data/Plugins"), UserScopedSetting, DebuggerNonUserCode]
        public string PluginsDirectory
        {
            get => 
                (string) this["PluginsDirectory"];
            set => 
                this["PluginsDirectory"] = value;
        }
    }
}
