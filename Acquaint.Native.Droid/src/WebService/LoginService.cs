/*
 * Signs a user in against the server, falling back to saved details when the request throws. A
 * successful online login stores the user id, username, a salted password hash, token, expiry and
 * location id in Settings. It then makes sure the locations, including the user's own, are loaded.
 * The offline path accepts only the saved username, a password that matches the saved hash and an
 * unexpired ValidUntil. Passwords are stored as base64 salt and PBKDF2 output joined by a colon,
 * and stored values in any other form are compared with a hex SHA-512 digest.
 */
using System;
using Acquaint.Util;
using Microsoft.Practices.ServiceLocation;
using Acquaint.Native.Droid.WebServices.Dtos;
using System.Threading.Tasks;
using Acquaint.Native.Droid.WebServices;

namespace Acquaint.Native.Droid.WebService
{
    public class LoginService : BaseService, ILoginService
	{
        private Acquaint.Native.Droid.WebServices.ILocationService _LocationService;

        public LoginService()
		{

		}
       
        public async Task<bool> Login(string username, string password, string deviceName)
        {
            var request = (LoginRequest)setBaseRequestData(new LoginRequest());
            request.emailAddress = username;
            request.password = password;
            // The device name is sent only while Settings holds none, so it goes out the first
            // time one is given.
            if (!string.IsNullOrWhiteSpace(deviceName) && string.IsNullOrWhiteSpace(Settings.DeviceName)) 
			{
                request.deviceName = deviceName;
            }
            try
            {
                // Passing true marks this as an authentication attempt, so Post sends no bearer
                // token header.
                var loginResponse = await Post<Acquaint.Native.Droid.WebServices.Dtos.LoginResponse>("/login", request, true);
                // An empty token counts as rejected credentials, and nothing is saved.
                if (string.IsNullOrWhiteSpace(loginResponse.token)) 
				{
                    return false;
                }

                Acquaint.Util.Settings.UserID = loginResponse.userID;
                Acquaint.Util.Settings.Username = username;
                // Only the derived hash is kept, and offline sign-in verifies against it.
                Acquaint.Util.Settings.Password = HashPassword(password);
                Acquaint.Util.Settings.Token = loginResponse.token;
                Acquaint.Util.Settings.ValidUntil = loginResponse.validUntil;
                Acquaint.Util.Settings.UserLocationID = loginResponse.locationID;
                if (!string.IsNullOrWhiteSpace(deviceName) && string.IsNullOrWhiteSpace(Settings.DeviceName)) 
				{
                    Acquaint.Util.Settings.DeviceName = deviceName;
                }

                //Load locations if we don't have them yet
                var loadedLocations = await GetLocationService().IsLoaded();
                var location = await GetLocationService().GetLocation(Acquaint.Util.Settings.UserLocationID);
                // Locations are reloaded when none are loaded yet or when the user's location is
                // missing from them.
                if (!loadedLocations || location == null)
                await GetLocationService().LoadLocations();

                return true;
            }
            catch (Exception e)
            {
                //There is no internet connection so just authenticate with offline data. 
                if (password != null)
                {
                    if (username != null && username.Equals(Settings.Username, StringComparison.InvariantCultureIgnoreCase) &&
                        VerifyPassword(password, Settings.Password) && Settings.ValidUntil > DateTime.Now)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
        }

        const int PasswordHashIterations = 10000;

        string HashPassword(string password)
        {
            var salt = new byte[16];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            var kdf = new System.Security.Cryptography.Rfc2898DeriveBytes(password, salt, PasswordHashIterations);
            // The result has the form salt, colon, hash, both base64: 16 random bytes of salt and
            // 32 bytes derived with 10000 iterations.
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(kdf.GetBytes(32));
        }

        bool VerifyPassword(string password, string stored)
        {
            if (string.IsNullOrEmpty(stored))
                return false;
            var parts = stored.Split(':');
            // A value without exactly one colon is treated as a plain SHA-512 hex digest.
            if (parts.Length != 2)
                return SHA512StringHash(password).Equals(stored);
            byte[] salt, expected;
            try
            {
                salt = Convert.FromBase64String(parts[0]);
                expected = Convert.FromBase64String(parts[1]);
            }
            catch (FormatException)
            {
                return false;
            }
            // A salt shorter than 8 bytes or an empty hash is rejected before any derivation.
            if (salt.Length < 8 || expected.Length == 0)
                return false;
            var kdf = new System.Security.Cryptography.Rfc2898DeriveBytes(password, salt, PasswordHashIterations);
            // Derives as many bytes as were stored, so the compared lengths always match.
            var actual = kdf.GetBytes(expected.Length);
            int diff = 0;
            // Differences are OR-ed over every byte instead of returning at the first mismatch, so
            // the loop always runs the full length.
            for (int i = 0; i < expected.Length; i++)
                diff |= actual[i] ^ expected[i];
            return diff == 0;
        }

        string SHA512StringHash(String input)
        {
            System.Security.Cryptography.SHA512 sha512 = new System.Security.Cryptography.SHA512Managed();

            Byte[] hashedBytes = sha512.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));
            System.Text.StringBuilder Builder = new System.Text.StringBuilder();
            for (int i = 0; i < hashedBytes.Length; i++)
                Builder.Append(hashedBytes[i].ToString("x2"));
            input = Builder.ToString();

            return input;
        }

        Acquaint.Native.Droid.WebServices.ILocationService GetLocationService() 
		{
            // Resolved from the service locator on first use and cached on this instance
            // afterwards.
            if (_LocationService == null)
                _LocationService = ServiceLocator.Current.GetInstance<Acquaint.Native.Droid.WebServices.ILocationService>();

            return _LocationService;
        }
    }
}
