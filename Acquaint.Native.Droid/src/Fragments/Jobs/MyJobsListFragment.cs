/*
 * Lists the user's open property jobs in a RecyclerView, with each row showing address, customer,
 * phone, due date and a photo, and opens a job's detail screen when a row is tapped. The nested
 * adapter pulls all jobs from the registered IDataSource, keeps those not completed, sorts them by
 * latest due date first and notifies the list. The fragment reloads on every resume and on
 * pull-to-refresh. The refresh button first asks the job service to synchronise with the server
 * and then reloads. After each load that succeeds, updateLayouts hides the loading text and
 * switches between the empty panel and the job list.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Content;
using Android.Support.V7.Widget;
using FFImageLoading.Transformations;
using Android.App;
using Microsoft.Practices.ServiceLocation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading;
using ImageService = FFImageLoading.ImageService;
using FFImageLoading.Views;
using Android.Support.V4.Widget;
using Acquaint.Models.Job;
using Acquaint.Util;
using Acquaint.Abstractions;
using Acquaint.Native.Droid.Activities;
using Acquaint.Native.Droid.WebServices;

namespace Acquaint.Native.Droid.Fragments.Jobs
{
    using Settings = Acquaint.Util.Settings;

    public class MyJobsListFragment : Android.Support.V4.App.Fragment
    {
        private View _MainLayout;
        private PropertyJobCollectionAdapter _Adapter;
        private SwipeRefreshLayout _SwipeRefreshLayout;
        private RelativeLayout _EmptyLayout;
        private TextView _EmptyTextView;
        private TextView _LoadingTextView;
        private FrameLayout _JobsLayout;
        private Button _RefreshJobsBtn;
        /// <summary>
        /// Resolved in OnResume; ProcessRefresh calls SynchroniseJobs on it, so it must be set
        /// before the button is used.
        /// </summary>
        private IJobService _JobService;

        // Override in order to inflate the View from the xml layout file. 
        public override View OnCreateView(LayoutInflater inflater,
                                          ViewGroup container,
                                          Bundle savedInstanceState)
        {
            // Inflate the view. Use false since we will add it later. 
            this._MainLayout = inflater.Inflate(
                Resource.Layout.FragmentJobList, container, false);

            this.SetupView();

            return this._MainLayout;
        }

        // This is now done later in the lifecycle so that the user will see changes when they reanimate
        // the slider from the right-hand side...
        public override async void OnResume()
        {
            base.OnResume();
            // Looked up again on each resume rather than once at creation.
            this._JobService = ServiceLocator.Current.GetInstance<IJobService>();
            await this.LoadMyJobs();
        }

        private void SetupView()
        {
            // The adapter resolves its data source in its constructor, so the service locator must
            // already be configured when the view is built.
            this._Adapter = new PropertyJobCollectionAdapter();
            var layoutManager = new LinearLayoutManager(this.Activity);

            this._EmptyLayout = (RelativeLayout)this._MainLayout.FindViewById(
                Resource.Id.layoutEmpty);

            // Starting state before any load: the empty panel is visible showing only the loading
            // text, and the job list is hidden. updateLayouts replaces this after the first load.
            this._EmptyLayout.Visibility = ViewStates.Visible;

            this._EmptyTextView = (TextView)this._MainLayout.FindViewById(
                Resource.Id.txtEmpty);

            this._EmptyTextView.Visibility = ViewStates.Gone;

            this._LoadingTextView = (TextView)this._MainLayout.FindViewById(
                Resource.Id.txtLoading);

            this._LoadingTextView.Visibility = ViewStates.Visible;

            this._JobsLayout = (FrameLayout)this._MainLayout.FindViewById(
                Resource.Id.layoutJobs);

            this._JobsLayout.Visibility = ViewStates.Gone;

            this._RefreshJobsBtn = this._MainLayout
                .InflateAndBindButton(Resource.Id.btnRefreshJobs);

            this._RefreshJobsBtn.Click += this.ProcessRefresh;

            this._SwipeRefreshLayout = (SwipeRefreshLayout)this._MainLayout
                .FindViewById(Resource.Id.swipeRefreshLayout1);

            // Pull-to-refresh only reloads from the local data source; unlike the button, it does
            // not call SynchroniseJobs first.
            this._SwipeRefreshLayout.Refresh += async (object sender, EventArgs e) =>
            {
                await this.LoadMyJobs();
            };

            var recyclerView = (RecyclerView)this._MainLayout.FindViewById(
                Resource.Id.rvJobs);

            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.SetAdapter(this._Adapter);
        }

        private void updateLayouts()
        {
            // Once any load has finished, the loading text is hidden and the empty message is
            // ready to show if the list turns out empty.
            this._LoadingTextView.Visibility = ViewStates.Gone;
            this._EmptyTextView.Visibility = ViewStates.Visible;

            // With no open jobs the empty panel shows; otherwise the job list shows and the empty
            // panel is hidden.
            if (this._Adapter.Jobs.Count == 0)
            {
                this._EmptyLayout.Visibility = ViewStates.Visible;
                this._JobsLayout.Visibility = ViewStates.Gone;

                return;
            }

            this._EmptyLayout.Visibility = ViewStates.Gone;
            this._JobsLayout.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Guards the check-and-disable of the refresh button, so two click events cannot both pass
        /// the Enabled test.
        /// </summary>
        private object refreshBtnLock = new object();

        private async void ProcessRefresh(object sender, EventArgs e)
        {
            // The button's Enabled flag doubles as the in-progress marker: a disabled button means
            // a refresh is running, so the click returns.
            lock (this.refreshBtnLock)
            {
                if (!this._RefreshJobsBtn.Enabled)
                {
                    return;
                }

                this._RefreshJobsBtn.Enabled = false;
            }

            Toast.MakeText(this.Activity, "Refreshing jobs from server...", ToastLength.Short).Show();

            // Server sync comes first, so the reload that follows reads the updated jobs.
            await this._JobService.SynchroniseJobs();

            // Reload and re-enable run on the UI thread because they change views; the button
            // becomes usable again only after the reload.
            this.Activity.RunOnUiThread(async () =>
            {
                await this.LoadMyJobs();

                this._RefreshJobsBtn.Enabled = true;
            });
        }

        private async Task LoadMyJobs()
        {
            // Shows the swipe spinner for every load, including loads started from OnResume or the
            // button, not only pull gestures.
            this._SwipeRefreshLayout.Refreshing = true;

            // If loading throws, the error is shown in a toast, updateLayouts is skipped so the
            // panels stay as they were, and finally still stops the spinner.
            try
            {
                await this._Adapter.LoadPropertyJobs();
                this.updateLayouts();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this.Activity, "Could not load jobs: " + ex.Message, ToastLength.Short).Show();
            }
            finally
            {
                this._SwipeRefreshLayout.Refreshing = false;
            }
        }


        /// ViewHolder that holds the display logic for each job row
        internal class PropertyJobViewHolder : RecyclerView.ViewHolder
        {
            public View PropertyJobRow { get; }

            public TextView AddressTextView { get; }

            public TextView CustomerTextView { get; }

            public TextView PhoneTextView { get; }

            public TextView DueDateTimeTextView { get; }

            public ImageViewAsync PropertyPhotoImageView { get; }

            /// <summary>
            /// Looks up each row's child views once, so binding a recycled row only sets values.
            /// </summary>
            public PropertyJobViewHolder(View itemView) : base(itemView)
            {
                this.PropertyJobRow = itemView;
                this.AddressTextView = this.PropertyJobRow.FindViewById<TextView>(
                    Resource.Id.txtJobTitle);
                this.CustomerTextView = this.PropertyJobRow.FindViewById<TextView>(
                    Resource.Id.txtContactName);
                this.PhoneTextView = this.PropertyJobRow.FindViewById<TextView>(
                    Resource.Id.txtPhone);
                this.DueDateTimeTextView = this.PropertyJobRow.FindViewById<TextView>(
                    Resource.Id.txtDueDateTime);
                this.PropertyPhotoImageView = this.PropertyJobRow
                    .FindViewById<ImageViewAsync>(Resource.Id.iv_property_photo_badge);
            }
        }

        /// The Adapter class for loading of job list
        internal class PropertyJobCollectionAdapter : RecyclerView.Adapter,
                                                      View.IOnClickListener
        {
            /// <summary>
            /// Resolved from the service locator in the constructor and again before every load.
            /// </summary>
            private IDataSource<Job, string> _DataSource;

            /// <summary>
            /// Holds only open jobs, sorted by due date descending. Row positions and click tags
            /// index into this list, which is rebuilt on each load.
            /// </summary>
            public List<Job> Jobs { get; private set; }

            public PropertyJobCollectionAdapter()
            {
                this.Jobs = new List<Job>();

                this.SetDataSource();
            }

            private void SetDataSource()
            {
                this._DataSource = ServiceLocator
                    .Current.GetInstance<IDataSource<Job, string>>();
            }

            public async Task LoadPropertyJobs()
            {
                this.SetDataSource();

                // Reads the whole source into a list before filtering.
                var jobs = (await this._DataSource.GetItems()).ToList();

                // removes completed jobs
                this.Jobs = new List<Job>();
                // Keeps jobs whose IsCompleted() is false; for example, five fetched jobs with two
                // completed leave three rows.
                foreach (var job in jobs)
                {
                    if (!job.IsCompleted())
                    {
                        this.Jobs.Add(job);
                    }
                }

                // Latest due date first: jobs due in one, five and three days are listed as five,
                // three, one.
                this.Jobs = this.Jobs.OrderByDescending(j => j.dueDate).ToList();

                // Rebinds every visible row from the new list.
                this.NotifyDataSetChanged();

                // CommonSettingsFragment.Save sets this flag when the image cache is cleared; each
                // completed load resets it to false.
                Settings.ClearImageCacheIsRequested = false;
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View view = LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.FragmentJobListRow, parent, false);

                return new PropertyJobViewHolder(view);
            }

            /// <summary>
            /// Sets the row's text first, then awaits the photo load. The async void override
            /// returns to the RecyclerView as soon as the image request starts.
            /// </summary>
            public async override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var viewHolder = holder as PropertyJobViewHolder;
                var propertyJob = this.Jobs[position];

                // A holder of any other type leaves the row unbound.
                if (viewHolder == null)
                {
                    return;
                }

                // The address line is whatever Job.ToString() produces.
                viewHolder.AddressTextView.Text = propertyJob.ToString();
                viewHolder.CustomerTextView.Text = propertyJob.DisplayCustomerName;

                // The phone falls back to "N/A" when there is no primary contact, or its number is
                // null, empty or whitespace.
                if (propertyJob.primaryContact != null && !String.IsNullOrWhiteSpace(propertyJob.primaryContact.contactNumber))
                {
                    viewHolder.PhoneTextView.Text = propertyJob.primaryContact.contactNumber;
                }
                else
                {
                    viewHolder.PhoneTextView.Text = "N/A";
                }

                viewHolder.DueDateTimeTextView.Text = propertyJob.dueDate.ToString();

                // Stores the row position in the Tag so the shared click handler knows which job
                // was tapped. It is rewritten on every bind because recycled rows change position.
                viewHolder.PropertyJobRow.Tag = position;
                // This one adapter instance is the click listener for every row.
                viewHolder.PropertyJobRow.SetOnClickListener(this);

                // Without a main image URL, a compiled pending image is shown behind an animated
                // loading placeholder, and load errors are ignored.
                if (String.IsNullOrWhiteSpace(propertyJob.mainImageURL))
                {
                    await ImageService.Instance
                        .LoadCompiledResource("pendingimage")
                        .LoadingPlaceholder(
                            "loadingimage.gif",
                            FFImageLoading.Work.ImageSource.ApplicationBundle)
                        .Error(e => { })
                        .IntoAsync(viewHolder.PropertyPhotoImageView);
                }
                else
                {
                    // Remote photos are cached for Settings.ImageCacheDurationHours hours and
                    // cropped to a circle; the empty Error handler ignores failures.
                    await ImageService.Instance
                        .LoadUrl(
                            propertyJob.mainImageURL,
                            TimeSpan.FromHours(Settings.ImageCacheDurationHours))
                        .LoadingPlaceholder(
                            "placeholderProfileImage.png",
                            FFImageLoading.Work.ImageSource.Filepath)
                        .Transform(new CircleTransformation())
                        .Error(e => { })
                        .IntoAsync(viewHolder.PropertyPhotoImageView);
                }
            }

            /// <summary>
            /// Opens JobDetailActivity for the tapped row, passing the job's tmpID under the key
            /// read from the PropertyExtraKey string resource.
            /// </summary>
            public void OnClick(View view)
            {
                var i = new Intent(view.Context, typeof(JobDetailActivity));
                // The Tag holds the position set during binding.
                var job = this.Jobs[(int)view.Tag];
                i.PutExtra(view.Context.Resources.GetString(Resource.String.PropertyExtraKey), job.tmpID);

                // this bit is for animating and transition to details view              
                var propertyPhotoView = view.FindViewById(Resource.Id.iv_property_photo_badge);

                // Shared-element transitions start at Lollipop. There, the row's photo is paired
                // with the PropertyImageTransitionKey name so it animates into the detail view;
                // older versions start the activity without animation.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    var transitionSet =
                        new List<Android.Util.Pair> {
                            // set up the property photo view transitiong to sin the job photo field in the details view
                            Android.Util.Pair.Create(
                                propertyPhotoView,
                                view.Context.Resources.GetString(Resource.String.PropertyImageTransitionKey))
                        };

                    // this bit is for animating the transition to the details view...
                    var options = ActivityOptions.MakeSceneTransitionAnimation(
                        view.Context as Activity,
                        transitionSet.ToArray());

                    view.Context.StartActivity(i, options.ToBundle());
                }
                else
                {
                    view.Context.StartActivity(i);
                }
            }

            /// <summary>
            /// The row count follows Jobs, so it is 0 until the first load.
            /// </summary>
            public override int ItemCount => this.Jobs.Count;
        }
    }
}
