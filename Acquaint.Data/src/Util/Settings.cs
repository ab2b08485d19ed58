// The app's settings, kept as name/value text in settings.json under <ApplicationData>/Acquaint
// (HOME / XDG_CONFIG_HOME pick the folder, created when missing): each value is read from the file
// when it is asked for, and every set writes the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace Acquaint.Util
{
    public static class Settings
    {
        /// <summary>
        /// Each default is what a getter returns while its key is missing from the file.
        /// </summary>
        public const string HiveURLDefault = "http://localhost:8085";
        public const string CameraAddressDefault = "localhost:8086";
        public const string DirectoryURLDefault = "http://localhost:8087";
        public const int CameraObvavelThumbnailHeightDefault = 200;
        /// <summary>Also the smallest value the settings screen accepts.</summary>
        public const int ImageCacheDurationHoursDefault = 24;

        /// <summary>
        /// Set reads, changes and rewrites the whole file, so this lock keeps two concurrent sets
        /// in this process from losing each other's key.
        /// </summary>
        private static readonly object _Lock = new object();

        /// <summary>
        /// SpecialFolderOption.Create makes the ApplicationData folder exist, but the Acquaint
        /// subfolder is created only by Set.
        /// </summary>
        private static string FilePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Acquaint", "settings.json");
        }

        /// <summary>
        /// A missing file, or one holding JSON null, yields an empty dictionary, so every getter
        /// falls back to its default.
        /// </summary>
        private static Dictionary<string, string> Read()
        {
            var path = FilePath();
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        private static string Get(string key, string defaultValue)
        {
            lock (_Lock)
            {
                string value;
                // A key stored with a null value counts as missing, so the default is returned.
                return Read().TryGetValue(key, out value) && value != null ? value : defaultValue;
            }
        }

        private static void Set(string key, string value)
        {
            lock (_Lock)
            {
                var values = Read();
                // Setting null removes the key, so the property's getter returns its default
                // again.
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                var path = FilePath();
                // Directory.CreateDirectory does nothing when the folder exists; before the first
                // write it creates the Acquaint subfolder.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // The whole dictionary is written back indented, replacing the file each time.
                File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }

        private static int GetInt(string key, int defaultValue)
        {
            int value;
            // Missing or non-numeric text gives the default: "42" reads as 42, while "abc" or an
            // empty value gives defaultValue. The invariant culture matches how the int setters
            // write.
            return int.TryParse(Get(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        private static bool GetBool(string key, bool defaultValue)
        {
            bool value;
            // bool.TryParse takes "True" or "false" in any letter case; anything else gives the
            // default.
            return bool.TryParse(Get(key, null), out value) ? value : defaultValue;
        }

        public static string HiveURL
        {
            get
            {
                // Setting this to null removes the key, so reads go back to HiveURLDefault.
                return Get(nameof(HiveURL), HiveURLDefault);
            }
            set
            {
                Set(nameof(HiveURL), value);
            }
        }

        /// <summary>host:port of the 360 camera handed to ObvavelCameraWrapperService.</summary>
        public static string CameraAddress
        {
            get
            {
                return Get(nameof(CameraAddress), CameraAddressDefault);
            }
            set
            {
                Set(nameof(CameraAddress), value);
            }
        }

        /// <summary>Base address of the directory service the Forms directory app searches.</summary>
        public static string DirectoryURL
        {
            get
            {
                return Get(nameof(DirectoryURL), DirectoryURLDefault);
            }
            set
            {
                Set(nameof(DirectoryURL), value);
            }
        }

        public static string DeviceID
        {
            get
            {
                // Empty text, not null, while the device has never been set.
                return Get(nameof(DeviceID), "");
            }
            set
            {
                Set(nameof(DeviceID), value);
            }
        }

        public static string DeviceName
        {
            get
            {
                return Get(nameof(DeviceName), "");
            }
            set
            {
                Set(nameof(DeviceName), value);
            }
        }

        public static string Token
        {
            get
            {
                return Get(nameof(Token), "");
            }
            set
            {
                Set(nameof(Token), value);
            }
        }

        public static int UserID
        {
            get
            {
                // 0 while no user has been stored.
                return GetInt(nameof(UserID), 0);
            }
            set
            {
                // The invariant culture keeps the text in a form GetInt parses back.
                Set(nameof(UserID), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public static string Username
        {
            get
            {
                return Get(nameof(Username), "");
            }
            set
            {
                Set(nameof(Username), value);
            }
        }

        /// <summary>The password hash LoginService keeps for offline sign-in, never the password.</summary>
        public static string Password
        {
            get
            {
                return Get(nameof(Password), "");
            }
            set
            {
                Set(nameof(Password), value);
            }
        }

        public static int UserLocationID
        {
            get
            {
                return GetInt(nameof(UserLocationID), 0);
            }
            set
            {
                Set(nameof(UserLocationID), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>When the token stops being valid, kept in local time; MinValue when never logged in.</summary>
        public static DateTime ValidUntil
        {
            get
            {
                DateTime value;
                // RoundtripKind keeps the kind written by the "o" format: text ending in Z parses
                // as Utc, text with an offset as Local, and text with no suffix as Unspecified.
                // Unparsable or missing text gives MinValue.
                if (!DateTime.TryParse(Get(nameof(ValidUntil), null), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value))
                {
                    return DateTime.MinValue;
                }
                // Only Utc values are converted; Local and Unspecified values come back as stored.
                return value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value;
            }
            set
            {
                // The "o" round-trip format keeps the kind and full precision that the getter
                // relies on.
                Set(nameof(ValidUntil), value.ToString("o", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>The running program's version.</summary>
        public static string ApplicationVersion
        {
            get
            {
                return (Assembly.GetEntryAssembly() ?? typeof(Settings).Assembly).GetName().Version?.ToString() ?? "1.0.0.0";
            }
        }

        /// <summary>
        /// There is no setter, so this value changes only through the file itself.
        /// </summary>
        public static int CameraObvavelThumbnailHeight
        {
            get
            {
                return GetInt(nameof(CameraObvavelThumbnailHeight), CameraObvavelThumbnailHeightDefault);
            }
        }

        public static bool ClearImageCacheIsRequested
        {
            get
            {
                return GetBool(nameof(ClearImageCacheIsRequested), false);
            }
            set
            {
                // bool.ToString gives "True" or "False", which GetBool parses back.
                Set(nameof(ClearImageCacheIsRequested), value.ToString());
            }
        }

        /// <summary>
        /// Read-only here, so it is false unless the file holds a true value for it.
        /// </summary>
        public static bool LocalDataResetIsRequested
        {
            get
            {
                return GetBool(nameof(LocalDataResetIsRequested), false);
            }
        }

        public static int ImageCacheDurationHours
        {
            get
            {
                // The getter enforces no lower bound; it returns whatever integer the file holds.
                return GetInt(nameof(ImageCacheDurationHours), ImageCacheDurationHoursDefault);
            }
            set
            {
                Set(nameof(ImageCacheDurationHours), value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Phrase the directory app uses to pick its data partition; SetupPage asks for it while empty.</summary>
        public static string DataPartitionPhrase
        {
            get
            {
                return Get(nameof(DataPartitionPhrase), "");
            }
            set
            {
                Set(nameof(DataPartitionPhrase), value);
            }
        }

        /// <summary>
        /// Puts back the defaults of what the user can change on the settings screen: the server URL
        /// and the image cache hours. Login, device and queue data stay.
        /// </summary>
        public static void ResetUserConfigurableSettingsToDefaults()
        {
            // Null removes the key, so the URL reads as its default. The cache hours are stored
            // explicitly as 24 rather than removed.
            HiveURL = null;
            ImageCacheDurationHours = ImageCacheDurationHoursDefault;
        }
    }
}
