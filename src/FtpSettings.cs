/*
 * Server access for each firmware kind, read once from the appSettings of the program's config
 * file: the key is an FtpFirmware name, the value "Path;User;Password;FolderDescription".
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace UpdateTool
{
    /// <summary>
    /// Holds one appSettings value split at ';', with the fields in the order they are written.
    /// </summary>
    public class FtpSetting
    {
        public string Path { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string FolderDescription { get; set; }
    }

    public class FtpSettings
    {
        private static FtpSettings _instance;

        private FtpSettings()
        {
            FtpAccess = new Dictionary<FtpFirmware, FtpSetting>();
            // Only keys that parse as an FtpFirmware name are taken, so other appSettings entries
            // can share the config file.
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
            {
                FtpFirmware firmware;
                if (Enum.TryParse(key, out firmware))
                {
                    // Each value needs at least four fields: with fewer, fields[3] throws and
                    // Instance fails; any later fields are ignored, so "a;b;c;d;e" drops e.
                    string[] fields = ConfigurationManager.AppSettings[key].Split(';');
                    FtpAccess[firmware] = new FtpSetting { Path = fields[0], User = fields[1], Password = fields[2], FolderDescription = fields[3] };
                }
            }
        }

        /// <summary>
        /// The map is built on first use, so the config file is read once per run.
        /// </summary>
        public static FtpSettings Instance
        {
            get { return _instance ?? (_instance = new FtpSettings()); }
        }

        public Dictionary<FtpFirmware, FtpSetting> FtpAccess { get; private set; }
    }
}
