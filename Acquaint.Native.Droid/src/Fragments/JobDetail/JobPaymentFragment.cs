/*
 * Inflates the job payment layout and keeps a reference to it; it binds no data and, unlike the
 * other detail fragments here, takes no job.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Acquaint.Native.Droid;

namespace Acquaint.Native.Droid.Fragments.JobDetail
{
    public class JobPaymentFragment : Fragment
	{

        View _MainLayout;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            _MainLayout = inflater.Inflate(Resource.Layout.JobPaymentFragment, container, false);

			return _MainLayout;

		}

	}
}
