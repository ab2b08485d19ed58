/*
 * Settings page showing the app version, device ID and name, the Hive server URL and the image
 * cache hours, plus switches to clear the image cache or reset settings to defaults. SetupView
 * fills the fields from Settings, and turning the reset switch on also turns on the clear-cache
 * switch. Save takes the first branch that applies, in this order: reset to defaults, clear the
 * cache only, or validate and store the URL and cache hours. Whenever ClearImageCacheIsRequested
 * ends up true, Save invalidates FFImageLoading's whole cache; the job list resets that flag after
 * its next load.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Acquaint.Util;
using System.Threading.Tasks;
using System;

using Uri = System.Uri;
using Android.Graphics;
using Android.App;
using Android.Content;
using FFImageLoading;
using FFImageLoading.Cache;

namespace Acquaint.Native.Droid.Fragments.Settings
{
    using Settings = Acquaint.Util.Settings;

    /// <summary>
    /// Settings interface class that allows the user to set certain settings
    /// </summary>
    public class CommonSettingsFragment : Android.Support.V4.App.Fragment,
                                          ISettingsFragment
    {
        private View _MainLayout;
        private EditText _AppVersionField;
        private EditText _DeviceNameField;
        private EditText _DeviceIDField;
        private EditText _HiveURLField;
        private EditText _ImageCacheDurationField;
        private Switch _ClearImageCacheSwitch;
        private Switch _ResetToDefaultsSwitch;

        // Override in order to inflate the View from the xml layout file. 
        public override View OnCreateView(LayoutInflater inflater,
                                          ViewGroup container,
                                          Bundle savedInstanceState)
        {
            // Inflate the view. Use false since we will add it later. 
            this._MainLayout = inflater.Inflate(
                Resource.Layout.FragmentSettingsCommon, container, false);

            this.SetupView();

            return this._MainLayout;
        }

        /// <summary>
        /// Returns false, storing nothing, when the URL is blank or not absolute, and true
        /// otherwise. The reset and clear-cache branches do not read the URL or hours fields.
        /// </summary>
        public async Task<bool> Save()
        {
            if (this._ResetToDefaultsSwitch.Checked)
            {
                Settings.ResetUserConfigurableSettingsToDefaults();

                Settings.ClearImageCacheIsRequested = true;
            }
            else if (this._ClearImageCacheSwitch.Checked)
            {
                Settings.ClearImageCacheIsRequested = true;
            }
            else
            {
                // A blank URL is flagged by turning the hint red, which shows because the field is
                // empty, and the save is rejected.
                if (String.IsNullOrWhiteSpace(this._HiveURLField.Text))
                {
                    this.Activity.RunOnUiThread(() =>
                    {
                        this._HiveURLField.SetHintTextColor(Color.Red);
                    });

                    return false;
                }

                Uri uriResult;
                // Requires an absolute URI with a scheme; for example, a bare host name fails
                // TryCreate and brings up the alert.
                bool validUri = Uri.TryCreate(
                    this._HiveURLField.Text, UriKind.Absolute, out uriResult);

                if (!validUri)
                {
                    // The alert is skipped if the activity is already destroyed, but the save is
                    // rejected either way.
                    if (!this.Activity.IsDestroyed)
                    {
                        var alert = new AlertDialog.Builder(this.Activity);
                        alert.SetTitle("Invalid Hive URL");
                        alert.SetMessage("Please enter a valid Hive URL");
                        alert.SetPositiveButton(
                            "OK", (senderAlert, args) => { });

                        this.Activity.RunOnUiThread(() =>
                        {
                            alert.Show();
                        });
                    }

                    return false;
                }

                Settings.HiveURL = this._HiveURLField.Text;

                // TryParse overwrites this seed with 0 when the text is not a number. The minimum
                // check below then raises that 0 whenever the default is above 0.
                int hours = Settings.ImageCacheDurationHoursDefault;
                int.TryParse(this._ImageCacheDurationField.Text, out hours);

                // The default doubles as the minimum: any smaller value, negatives included, is
                // replaced, and the field is rewritten to show it.
                if (hours < Settings.ImageCacheDurationHoursDefault)
                {
                    hours = Settings.ImageCacheDurationHoursDefault;
                    this._ImageCacheDurationField.Text =
                        Settings.ImageCacheDurationHoursDefault.ToString();
                }

                // A changed duration or a pending local data reset forces a cache clear, so images
                // cached under the old settings are dropped.
                if (Settings.ImageCacheDurationHours != hours ||
                    Settings.LocalDataResetIsRequested)
                {
                    Settings.ClearImageCacheIsRequested = true;
                }

                Settings.ImageCacheDurationHours = hours;
            }

            // Invalidates every cache type (CacheType.All) whenever any branch asked for it.
            if (Settings.ClearImageCacheIsRequested)
            {
                await ImageService.Instance
                    .InvalidateCacheAsync(CacheType.All);
            }

            return true;
        }

        private void SetupView()
        {
            var appVersionTextView = this._MainLayout
                .InflateAndBindTextView(Resource.Id.txtAppVersionText);

            this._AppVersionField = this._MainLayout
                .InflateAndBindEditText(
                    Resource.Id.txtAppVersion,
                    Settings.ApplicationVersion);

            var deviceNameTextView = this._MainLayout
                .InflateAndBindTextView(Resource.Id.txtDeviceNameHeading);

            var deviceIDTextView = this._MainLayout
                .InflateAndBindTextView(Resource.Id.txtDeviceIDHeading);

            this._DeviceIDField = this._MainLayout
                .InflateAndBindEditText(
                    Resource.Id.txtDeviceID,
                    Settings.DeviceID);

            this._DeviceNameField = this._MainLayout
                .InflateAndBindEditText(
                    Resource.Id.txtDeviceName,
                    Settings.DeviceName);

            var hiveURLTextView = this._MainLayout
                .InflateAndBindTextView(Resource.Id.txtHiveURLHeading);

            this._HiveURLField = this._MainLayout
                .InflateAndBindEditText(
                    Resource.Id.txtHiveURL,
                    Settings.HiveURL);

            var imageCacheTextView = this._MainLayout
                .InflateAndBindTextView(Resource.Id.txtImageCacheDurationHoursHeading);

            this._ImageCacheDurationField = this._MainLayout
                .InflateAndBindEditText(
                    Resource.Id.txtImageCacheDurationHours,
                    Settings.ImageCacheDurationHours.ToString());

            this._ClearImageCacheSwitch = this._MainLayout
                .InflateAndBindSwitch(Resource.Id.sClearImageCache, false);

            this._ResetToDefaultsSwitch = this._MainLayout
                .InflateAndBindSwitch(Resource.Id.sResetToDefaults, false);

            // Only the reset switch has a handler; the clear-cache switch is read in Save.
            this._ResetToDefaultsSwitch.CheckedChange += this.ResetToDefaultsSwitchCheckedChange;
        }

        private void ResetToDefaultsSwitchCheckedChange(object sender, EventArgs e)
        {
            var resetSwitch = (Switch)sender;
            // Only switching reset on changes the clear-cache switch; switching it off leaves
            // clear-cache checked.
            if (resetSwitch.Checked)
            {
                this._ClearImageCacheSwitch.Checked = true;
            }
        }
    }
}
