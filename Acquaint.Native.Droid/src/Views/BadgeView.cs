/*
 * A TextView subclass that holds a target view and shows a count on it. updateTabBadge writes a
 * positive number into the target as text and makes it visible; zero or a negative number sets the
 * target to Gone, so it takes no layout space. The target must be a TextView.
 */
using Android.Content;
using Android.Widget;
using Android.Views;

namespace Acquaint.Native.Droid.Views
{

    public class BadgeView : TextView
    {
        private View view;

        public BadgeView(Context context, View target) : base(context)
        {
            Initialize(context, target);;
        }

        private void Initialize(Context context, View target)
        {
            view = target;
        }

        public void updateTabBadge(int badgeNumber)
        {
            if (badgeNumber > 0)
            {
                view.Visibility = ViewStates.Visible;
                ((TextView)view).Text = badgeNumber.ToString();
            }
            else
            {
                view.Visibility = ViewStates.Gone;
            }
        }
    }
}
