using System;
using System.Configuration;
using System.IO;

namespace TORDABEX.Utils.Configuration
{
    /// <summary>
    /// Settings read from a configuration file's appSettings. A key that is absent gives the
    /// default.
    /// </summary>
    public class AppSettingsFile
    {
        private readonly System.Configuration.Configuration _configuration;

        private AppSettingsFile(System.Configuration.Configuration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// The setting MyFolder, or else the running program's folder; it ends with a separator.
        /// </summary>
        public static string MyFolder => Globals.MySetting("MyFolder", AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// The settings file of T's assembly when it has one, else the running program's.
        /// </summary>
        public static AppSettingsFile FromAssembly<T>()
        {
            string assembly = typeof(T).Assembly.Location;
            return new AppSettingsFile(File.Exists(assembly + ".config")
                ? ConfigurationManager.OpenExeConfiguration(assembly)
                : ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None));
        }

        public bool TryToTakePhotoAgainIfFirstAttemptFails => bool.Parse(Get(nameof(TryToTakePhotoAgainIfFirstAttemptFails), "false"));

        private string Get(string key, string def)
        {
            return _configuration.AppSettings.Settings[key]?.Value ?? def;
        }
    }
}
