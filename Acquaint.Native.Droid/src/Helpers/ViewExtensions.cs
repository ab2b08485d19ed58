/*
 * Small helpers the screens call: find-and-bind a child view (optionally setting its text or
 * checked state), strip a phone number to what a dialer takes, and round a street number down to
 * its hundreds.
 */
using System.Linq;
using Android.Views;
using Android.Widget;

namespace Acquaint.Native.Droid
{
    public static class ViewExtensions
    {
        public static Button InflateAndBindButton(this View parent, int resourceId)
        {
            return parent.FindViewById<Button>(resourceId);
        }

        public static TextView InflateAndBindTextView(this View parent, int resourceId)
        {
            return parent.FindViewById<TextView>(resourceId);
        }

        public static EditText InflateAndBindEditText(this View parent, int resourceId, string text)
        {
            var editText = parent.FindViewById<EditText>(resourceId);
            editText.Text = text;
            return editText;
        }

        public static Switch InflateAndBindSwitch(this View parent, int resourceId, bool isChecked)
        {
            var view = parent.FindViewById<Switch>(resourceId);
            view.Checked = isChecked;
            return view;
        }

        /// <summary>Keeps digits and a leading plus sign, e.g. "+44 (0)20 7946-0000" gives "+4402079460000".</summary>
        public static string SanitizePhoneNumber(this string phoneNumber)
        {
            if (phoneNumber == null)
            {
                return null;
            }
            var digits = new string(phoneNumber.Where(char.IsDigit).ToArray());
            return phoneNumber.TrimStart().StartsWith("+") ? "+" + digits : digits;
        }

        /// <summary>1234 gives 1200; numbers below 100 give 0.</summary>
        public static int RoundToLowestHundreds(this int number)
        {
            return number / 100 * 100;
        }
    }
}
