// The app's settings, kept as name/value text in settings.json under <ApplicationData>/Acquaint
// (HOME / XDG_CONFIG_HOME pick the folder, created when missing); every set writes the file.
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
        public const string HiveURLDefault = "http://localhost:8085";
        public const string CameraAddressDefault = "localhost:8086";
        public const string DirectoryURLDefault = "http://localhost:8087";
        public const int CameraObvavelThumbnailHeightDefault = 200;

        static readonly object _Lock = new object();
        static string _LoadedPath;
        static Dictionary<string, string> _Values;

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Acquaint", "settings.json");

        /// <summary>The stored values, reloaded when the settings file's folder changes (tests move it).</summary>
        static Dictionary<string, string> Values()
        {
            var path = FilePath;
            if (_Values == null || _LoadedPath != path)
            {
                _Values = File.Exists(path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
                _LoadedPath = path;
            }
            return _Values;
        }

        static string Get(string key, string defaultValue)
        {
            lock (_Lock)
                return Values().TryGetValue(key, out var v) && v != null ? v : defaultValue;
        }

        static void Set(string key, string value)
        {
            lock (_Lock)
            {
                var values = Values();
                if (value == null) values.Remove(key); else values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(_LoadedPath));
                var tmp = _LoadedPath + ".tmp";
                File.WriteAllText(tmp, JsonConvert.SerializeObject(values, Formatting.Indented));
                File.Move(tmp, _LoadedPath, true);
            }
        }

        static int GetInt(string key, int defaultValue) =>
            int.TryParse(Get(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        static bool GetBool(string key, bool defaultValue) => bool.TryParse(Get(key, null), out var v) ? v : defaultValue;
        static void SetBool(string key, bool value) => Set(key, value.ToString());

        public static string HiveURL { get => Get(nameof(HiveURL), HiveURLDefault); set => Set(nameof(HiveURL), value); }
        /// <summary>host:port of the 360 camera handed to ObvavelCameraWrapperService.</summary>
        public static string CameraAddress { get => Get(nameof(CameraAddress), CameraAddressDefault); set => Set(nameof(CameraAddress), value); }
        /// <summary>Base address of the directory service the Forms directory app searches.</summary>
        public static string DirectoryURL { get => Get(nameof(DirectoryURL), DirectoryURLDefault); set => Set(nameof(DirectoryURL), value); }

        public static string DeviceID { get => Get(nameof(DeviceID), ""); set => Set(nameof(DeviceID), value); }
        public static string DeviceName { get => Get(nameof(DeviceName), ""); set => Set(nameof(DeviceName), value); }

        public static string Token { get => Get(nameof(Token), ""); set => Set(nameof(Token), value); }
        public static int UserID { get => GetInt(nameof(UserID), 0); set => SetInt(nameof(UserID), value); }
        public static string Username { get => Get(nameof(Username), ""); set => Set(nameof(Username), value); }
        /// <summary>The password hash LoginService keeps for offline sign-in, never the password.</summary>
        public static string Password { get => Get(nameof(Password), ""); set => Set(nameof(Password), value); }
        public static int UserLocationID { get => GetInt(nameof(UserLocationID), 0); set => SetInt(nameof(UserLocationID), value); }

        /// <summary>When the token stops being valid, kept in local time; MinValue when never logged in.</summary>
        public static DateTime ValidUntil
        {
            get => DateTime.TryParse(Get(nameof(ValidUntil), null), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var v)
                ? (v.Kind == DateTimeKind.Utc ? v.ToLocalTime() : v) : DateTime.MinValue;
            set => Set(nameof(ValidUntil), value.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>The running program's version unless one was set.</summary>
        public static string ApplicationVersion
        {
            get => Get(nameof(ApplicationVersion), (Assembly.GetEntryAssembly() ?? typeof(Settings).Assembly).GetName().Version?.ToString() ?? "1.0.0.0");
            set => Set(nameof(ApplicationVersion), value);
        }

        public static int CameraObvavelThumbnailHeight
        {
            get => GetInt(nameof(CameraObvavelThumbnailHeight), CameraObvavelThumbnailHeightDefault);
            set => SetInt(nameof(CameraObvavelThumbnailHeight), value);
        }

        public static bool ClearImageCacheIsRequested { get => GetBool(nameof(ClearImageCacheIsRequested), false); set => SetBool(nameof(ClearImageCacheIsRequested), value); }
        public static bool LocalDataResetIsRequested { get => GetBool(nameof(LocalDataResetIsRequested), false); set => SetBool(nameof(LocalDataResetIsRequested), value); }

        /// <summary>Also the smallest value the settings screen accepts.</summary>
        public static int ImageCacheDurationHoursDefault => 24;
        public static int ImageCacheDurationHours { get => GetInt(nameof(ImageCacheDurationHours), ImageCacheDurationHoursDefault); set => SetInt(nameof(ImageCacheDurationHours), value); }

        public static bool CompassEnabled { get => GetBool(nameof(CompassEnabled), false); set => SetBool(nameof(CompassEnabled), value); }
        public static bool MapToolbarEnabled { get => GetBool(nameof(MapToolbarEnabled), false); set => SetBool(nameof(MapToolbarEnabled), value); }
        public static bool MyLocationButtonEnabled { get => GetBool(nameof(MyLocationButtonEnabled), false); set => SetBool(nameof(MyLocationButtonEnabled), value); }

        /// <summary>Phrase the directory app uses to pick its data partition; SetupPage asks for it while empty.</summary>
        public static string DataPartitionPhrase { get => Get(nameof(DataPartitionPhrase), ""); set => Set(nameof(DataPartitionPhrase), value); }

        /// <summary>
        /// Puts back the defaults of what the user can change on the settings screen (server URL, image
        /// cache hours) and the map switches; login, device and queue data stay.
        /// </summary>
        public static void ResetUserConfigurableSettingsToDefaults()
        {
            lock (_Lock)
            {
                HiveURL = null;
                ImageCacheDurationHours = ImageCacheDurationHoursDefault;
                CompassEnabled = false;
                MapToolbarEnabled = false;
                MyLocationButtonEnabled = false;
            }
        }
    }
}
