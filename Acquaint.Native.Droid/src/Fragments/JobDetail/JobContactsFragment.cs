/*
 * Shows a job's contacts as a list in which each row offers text, call and email actions. The host
 * must call SetPropertyJob before the fragment resumes. OnCreateView inflates the layout and
 * SetupView attaches the adapter to the RecyclerView. Each OnResume toggles the empty and data
 * containers, hands the job's contacts list to the adapter, and toggles the containers again once
 * the adapter has refreshed. Each bound row fills its text views and wires three action images to
 * the Plugin.Messaging SMS, dialer and email services. Each action first checks whether the device
 * supports it.
 */
using Acquaint.Abstractions;
using Acquaint.Data;
using Acquaint.Models;
using Acquaint.Models.Job;
using Acquaint.Util;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Microsoft.Practices.ServiceLocation;
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Android.Support.V7.Widget.RecyclerView;

namespace Acquaint.Native.Droid.Fragments.JobDetail
{
    public class JobContactsFragment : Fragment, IJobDetailFragment
    {
        /// <summary>
        /// Root view inflated in OnCreateView; SetupView looks up the containers and list inside
        /// it, so it must be set first.
        /// </summary>
        View _MainLayout;
        JobContactCollectionAdapter _Adapter;
        /// <summary>
        /// Stays null until SetPropertyJob is called, and while it is null a resume leaves the
        /// adapter's list as it was (empty at first).
        /// </summary>
        Job _PropertyJob;

        LinearLayout _ContactsLayout;
        RelativeLayout _EmptyLayout;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _MainLayout = inflater.Inflate(Resource.Layout.fragment_job_contact, container, false);
            SetupView();
            return _MainLayout;
        }

        public override async void OnResume()
        {
            base.OnResume();
            // Runs on the adapter's current count so the screen shows the empty or previous state
            // while loading, then LoadJobContacts toggles again with the new count.
            updateLayouts();
            await LoadJobContacts();
        }

        /// <summary>
        /// Only stores the job; the contacts are shown on the next OnResume, not immediately.
        /// </summary>
        public void SetPropertyJob(Job propertyJob)
        {
            _PropertyJob = propertyJob;
        }

        private void SetupView()
        {
            _Adapter = new JobContactCollectionAdapter();
            // Default LinearLayoutManager gives a vertical scrolling list.
            var layoutManager = new Android.Support.V7.Widget.LinearLayoutManager(this.Activity);

            _EmptyLayout = _MainLayout.FindViewById<RelativeLayout>(Resource.Id.container_empty);
            _ContactsLayout = _MainLayout.FindViewById<LinearLayout>(Resource.Id.container_with_data);
            RecyclerView recyclerView = _MainLayout.FindViewById<RecyclerView>(Resource.Id.contact_grid);

            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.SetAdapter(_Adapter);
        }

        private async Task LoadJobContacts()
        {
            try
            {
                if (_PropertyJob != null)
                {
                    await _Adapter.UpdateJobContacts(_PropertyJob.contacts);
                }

                // Recomputed after the adapter's list is replaced; any exception in this block is
                // swallowed, leaving the visibility set before the load.
                updateLayouts();
            }
            catch (Exception)
            {
            }
        }

        private void updateLayouts()
        {
            // ItemCount is the size of JobContacts, so 0 contacts shows only the empty container
            // and 1 or more shows only the list container.
            if (_Adapter.ItemCount == 0)
            {
                _EmptyLayout.Visibility = ViewStates.Visible;
                _ContactsLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                _EmptyLayout.Visibility = ViewStates.Gone;
                _ContactsLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Looks up a row's views once so binding can reuse them when the row is recycled.
        /// </summary>
        internal class JobContactViewHolder : RecyclerView.ViewHolder
        {
            public View JobContactRow { get; }
            public TextView NameTextView { get; }
            public TextView TypeTextView { get; }
            public TextView ContactNumberTextView { get; }
            public TextView EmailAddressTextView { get; }
            public ImageView MessageActionImageView { get; }
            public ImageView PhoneActionImageView { get; }
            public ImageView EmailActionImageView { get; }
            /// <summary>
            /// Kept so that the next bind of a recycled row can unsubscribe the old handlers.
            /// </summary>
            public EventHandler MessageClickHandler { get; set; }
            public EventHandler PhoneClickHandler { get; set; }
            public EventHandler EmailClickHandler { get; set; }

            public JobContactViewHolder(View itemView) : base(itemView)
            {
                JobContactRow = itemView;

                NameTextView = JobContactRow.FindViewById<TextView>(Resource.Id.textview_contact_name);
                TypeTextView = JobContactRow.FindViewById<TextView>(Resource.Id.textview_contact_type);
                ContactNumberTextView = JobContactRow.FindViewById<TextView>(Resource.Id.textview_contact_number);
                EmailAddressTextView = JobContactRow.FindViewById<TextView>(Resource.Id.textview_contact_email);

                MessageActionImageView = JobContactRow.FindViewById<ImageView>(Resource.Id.imageview_action_message);
                PhoneActionImageView = JobContactRow.FindViewById<ImageView>(Resource.Id.imageview_action_phone);
                EmailActionImageView = JobContactRow.FindViewById<ImageView>(Resource.Id.imageview_action_email);
            }

        }

        internal class JobContactCollectionAdapter : RecyclerView.Adapter
        {
            public List<Contact> JobContacts { get; private set; }

            Job Job;

            public JobContactCollectionAdapter()
            {                
                JobContacts = new List<Contact>();                    
            }

            /// <summary>
            /// Never leaves JobContacts null: a null argument gives an empty list, otherwise the
            /// caller's list object itself is stored; nothing is awaited, so it completes
            /// synchronously.
            /// </summary>
            public async Task UpdateJobContacts(List<Contact> contacts)
            {
                JobContacts = new List<Contact>();
                if (contacts != null) JobContacts = contacts;

                // Makes the RecyclerView rebind every visible row from the new list.
                NotifyDataSetChanged();
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                View itemView = LayoutInflater.From(parent.Context).
                            Inflate(Resource.Layout.card_job_contact, parent, false);

                return new JobContactViewHolder(itemView);
            }

            public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var jobContactViewHolder = holder as JobContactViewHolder;
                // Indexes the list before the holder type check, so position must be within
                // JobContacts.
                var jobContact = this.JobContacts[position];

                if (jobContactViewHolder == null) return;

                jobContactViewHolder.NameTextView.Text = jobContact.displayContactName;
                jobContactViewHolder.TypeTextView.Text = jobContact.type;
                jobContactViewHolder.ContactNumberTextView.Text = jobContact.contactNumber;
                jobContactViewHolder.EmailAddressTextView.Text = jobContact.emailAddress;

                // Each handler captures this binding's jobContact and reads its fields when
                // tapped, not when bound.
                if (jobContactViewHolder.MessageClickHandler != null)
                    jobContactViewHolder.MessageActionImageView.Click -= jobContactViewHolder.MessageClickHandler;
                jobContactViewHolder.MessageClickHandler = (sender, e) =>
                {
                    var messenger = MessagingPlugin.SmsMessenger;
                    // The number goes through SanitizePhoneNumber with an empty message body; if
                    // the device cannot send SMS the tap does nothing.
                    if (messenger.CanSendSms) messenger.SendSms(jobContact.contactNumber.SanitizePhoneNumber(), "");
                };
                jobContactViewHolder.MessageActionImageView.Click += jobContactViewHolder.MessageClickHandler;

                if (jobContactViewHolder.PhoneClickHandler != null)
                    jobContactViewHolder.PhoneActionImageView.Click -= jobContactViewHolder.PhoneClickHandler;
                jobContactViewHolder.PhoneClickHandler = (sender, e) =>
                {
                    var dialer = MessagingPlugin.PhoneDialer;
                    // If the device cannot place calls, the tap does nothing.
                    if (dialer.CanMakePhoneCall) dialer.MakePhoneCall(jobContact.contactNumber.SanitizePhoneNumber(), null);
                };
                jobContactViewHolder.PhoneActionImageView.Click += jobContactViewHolder.PhoneClickHandler;

                if (jobContactViewHolder.EmailClickHandler != null)
                    jobContactViewHolder.EmailActionImageView.Click -= jobContactViewHolder.EmailClickHandler;
                jobContactViewHolder.EmailClickHandler = (sender, e) =>
                {
                    var emailTask = MessagingPlugin.EmailMessenger;
                    // Passes only the contact's address, with an empty string and null for the
                    // other two arguments; nothing happens when email is unavailable.
                    if (emailTask.CanSendEmail) emailTask.SendEmail(jobContact.emailAddress, "", null);
                };
                jobContactViewHolder.EmailActionImageView.Click += jobContactViewHolder.EmailClickHandler;

                // Stores the bound position on the row view.
                jobContactViewHolder.JobContactRow.Tag = position;
            }

            public override int ItemCount => JobContacts.Count;
        }
    }
}
