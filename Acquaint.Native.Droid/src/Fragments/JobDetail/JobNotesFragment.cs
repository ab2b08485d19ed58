/*
 * Lists a job's notes in a RecyclerView and switches to an empty-state layout when there are none.
 * The job comes in through SetPropertyJob. OnCreateView inflates the layout and wires up the
 * adapter. Each OnResume refreshes the adapter from the job's notes, then picks between the notes
 * list and the empty layout by the adapter's item count. Each row shows a note's content and its
 * creation time.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Acquaint.Native.Droid;
using Android.Support.V7.Widget;
using System.Collections.Generic;
using Acquaint.Native.Droid.WebServices;
using Acquaint.Native.Droid.WebServices.XamarinAzureWebServices;
using Acquaint.Models;
using Microsoft.WindowsAzure.MobileServices;
using System.Threading.Tasks;
using Acquaint.Native.Droid.WebService;

namespace Acquaint.Native.Droid.Fragments.JobDetail
{
    public class JobNotesFragment : Fragment, IJobDetailFragment
	{
        View _MainLayout;

        /// <summary>
        /// Created once in SetupView and reused across resumes; its ItemCount drives updateLayouts.
        /// </summary>
        JobNotesFragment.JobNoteCollectionAdapter _Adapter;

        Models.Job.Job _PropertyJob;

        Android.Widget.ScrollView _NotesLayout;
        Android.Widget.RelativeLayout _EmptyLayout;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			_MainLayout = inflater.Inflate(Resource.Layout.JobNotesFragment, container, false);

            // SetupView looks views up in _MainLayout, so it must run after the inflate above.
            SetupView();

			return _MainLayout;

		}

        public override async void OnResume()
        {
            base.OnResume();

            // Runs before loading, so the list or empty state is set at once; on the first resume
            // the adapter is still empty, so the empty layout shows until LoadJobNotes finishes.
            updateLayouts();
            await LoadJobNotes();

        }

        public void SetPropertyJob(Models.Job.Job propertyJob)
        {
            _PropertyJob = propertyJob;
        }

        void SetupView()
        {
            _Adapter = new JobNoteCollectionAdapter();
            var layoutManager = new LinearLayoutManager(Activity);

            _EmptyLayout = (Android.Widget.RelativeLayout)_MainLayout.FindViewById(Resource.Id.JobNotesFragment_EmptyLayout);
            _NotesLayout = (Android.Widget.ScrollView)_MainLayout.FindViewById(Resource.Id.JobNotesFragment_NotesLayout);

            var _JobNotesRecyclerView = (RecyclerView)_MainLayout.FindViewById(Resource.Id.jobListRecyclerView);
            _JobNotesRecyclerView.SetLayoutManager(layoutManager);
            _JobNotesRecyclerView.SetAdapter(_Adapter);

            
        }

        async Task LoadJobNotes()
        {
            // Any exception from the update is caught and discarded, which leaves the previous
            // layouts in place.
            try
            {
                // With no job set the adapter keeps its current notes, but the layouts are still
                // refreshed.
                if (_PropertyJob != null)
                    await _Adapter.UpdateJobNotes(_PropertyJob.notes);
                
                updateLayouts();
            }
            catch (Exception e)
            {
            }
        }

        void updateLayouts()
        {
            // Zero items shows the empty layout and hides the notes scroll view; any other count
            // does the reverse.
            if (_Adapter.ItemCount == 0)
            {
                _EmptyLayout.Visibility = Android.Views.ViewStates.Visible;
                _NotesLayout.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                _EmptyLayout.Visibility = Android.Views.ViewStates.Gone;
                _NotesLayout.Visibility = Android.Views.ViewStates.Visible;
            }
        }

        internal class JobNoteViewHolder : RecyclerView.ViewHolder
		{
			public View JobNoteRow { get; }
            public TextView NoteTextView { get; }
            public TextView NoteDateTimeTextView { get; }

            public JobNoteViewHolder(View itemView) : base(itemView)
			{
                JobNoteRow = itemView;

                NoteTextView = JobNoteRow.FindViewById<TextView>(Resource.Id.JobNoteRow_Note_Text);
                NoteDateTimeTextView = JobNoteRow.FindViewById<TextView>(Resource.Id.JobNoteRow_DateTime_Text);
			}
		}

        internal class JobNoteCollectionAdapter : RecyclerView.Adapter
        {
            public List<Note> JobNotes { get; private set; }

            Models.Job.Job Job;

            public JobNoteCollectionAdapter()
			{
                JobNotes = new List<Note>();
			}

            /// <summary>
            /// Contains no await, so it completes synchronously; a null list becomes an empty one,
            /// so ItemCount never reads null.
            /// </summary>
            public async Task UpdateJobNotes(List<Note> notes)
            {
                JobNotes = new List<Note>();

                if(notes != null)
                {
                    JobNotes = notes;
                }
                // Makes the RecyclerView rebind every row after the list reference changes.
                NotifyDataSetChanged();
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
			{
				return new JobNoteViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.JobNoteRow, parent, false));
			}

			public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
			{
				var viewHolder = holder as JobNoteViewHolder;
				var note = JobNotes[position];

                if (viewHolder == null)
					return;

                viewHolder.NoteTextView.Text = note.content;
                // createdAt is shown with its default ToString formatting.
                viewHolder.NoteDateTimeTextView.Text = note.createdAt.ToString();

				// Tag records the position this row was last bound to.
				viewHolder.JobNoteRow.Tag = position;
			}

			public override int ItemCount
			{
				get { return JobNotes.Count; }
			}

        }
	}
}
