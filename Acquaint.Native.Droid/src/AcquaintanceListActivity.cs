/*
 * An AppCompat activity whose OnCreate runs only the base setup, so it shows no content of its
 * own.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;

namespace Acquaint.Native.Droid
{
    [Activity]
    public class AcquaintanceListActivity : AppCompatActivity
    {
        protected override void OnCreate( Bundle savedInstanceState )
        {
            base.OnCreate( savedInstanceState );
        }
    }
}
