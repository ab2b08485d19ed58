/*
 * Pages built in code, each laying out its controls in a StackLayout. The detail and edit pages
 * bind through "Entity.*" paths, so they work only once their BindingContext is a view model
 * exposing an Entity. The edit page checks name and type, asks its view model to post the entry,
 * and pops only when the post succeeds. The setup page writes the trimmed phrase to Settings and
 * closes with a modal pop, so it has to be pushed modally. The search page fills its pickers from
 * SeedData_search and writes the picks back into the caller's search_criteria before popping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acquaint.Data;
using Acquaint.Util;
using Xamarin.Forms;

namespace Acquaint.XForms
{
    /// <summary>One directory entry; bound to an AcquaintanceDetailViewModel.</summary>
    public class AcquaintanceDetailPage : ContentPage
    {
        /// <summary>
        /// Labels are created with the page so the constructor can bind them, and the bindings
        /// resolve once the caller sets BindingContext.
        /// </summary>
        Label name_lbl = new Label(), type_lbl = new Label(), address_lbl = new Label(), phone_lbl = new Label(),
              city_lbl = new Label(), state_lbl = new Label(), blood_type_lbl = new Label(), location_lbl = new Label();

        public AcquaintanceDetailPage()
        {
            Title = "التفاصيل";
            name_lbl.SetBinding(Label.TextProperty, "Entity.name");
            type_lbl.SetBinding(Label.TextProperty, "Entity.type");
            address_lbl.SetBinding(Label.TextProperty, "Entity.address");
            phone_lbl.SetBinding(Label.TextProperty, "Entity.phone");
            city_lbl.SetBinding(Label.TextProperty, "Entity.city");
            state_lbl.SetBinding(Label.TextProperty, "Entity.state");
            blood_type_lbl.SetBinding(Label.TextProperty, "Entity.blood_type");
            // Binds to the view model's own Location property, not to Entity, so it shows the
            // "lat,lng" text built there.
            location_lbl.SetBinding(Label.TextProperty, "Location");
            Content = new StackLayout { Children = { name_lbl, type_lbl, address_lbl, phone_lbl, city_lbl, state_lbl, blood_type_lbl, location_lbl } };
        }
    }

    /// <summary>Adds an entry to the directory; bound to an AcquaintanceEditViewModel.</summary>
    public class AcquaintanceEditPage : ContentPage
    {
        Entry name_txt = new Entry { Placeholder = "الاسم" }, type_txt = new Entry { Placeholder = "النوع" },
              phone_txt = new Entry { Placeholder = "التليفون" }, address_txt = new Entry { Placeholder = "العنوان" },
              city_txt = new Entry { Placeholder = "المدينة" }, state_txt = new Entry { Placeholder = "المحافظة" };
        Button save_btn = new Button { Text = "حفظ" };

        public AcquaintanceEditPage()
        {
            Title = "إضافة";
            // Entry.Text binds two-way by default, so typing writes straight into vm.Entity, and
            // that is what Save_Clicked checks and posts.
            name_txt.SetBinding(Entry.TextProperty, "Entity.name");
            type_txt.SetBinding(Entry.TextProperty, "Entity.type");
            phone_txt.SetBinding(Entry.TextProperty, "Entity.phone");
            address_txt.SetBinding(Entry.TextProperty, "Entity.address");
            city_txt.SetBinding(Entry.TextProperty, "Entity.city");
            state_txt.SetBinding(Entry.TextProperty, "Entity.state");
            save_btn.Clicked += Save_Clicked;
            Content = new StackLayout { Children = { name_txt, type_txt, phone_txt, address_txt, city_txt, state_txt, save_btn } };
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            // BindingContext must be an AcquaintanceEditViewModel; any other type makes the cast
            // throw, and a null context fails at vm.Entity.
            var vm = (AcquaintanceEditViewModel)BindingContext;
            // Only name and type are required, and whitespace-only text counts as missing; phone,
            // address, city and state may be left empty.
            if (string.IsNullOrWhiteSpace(vm.Entity.name) || string.IsNullOrWhiteSpace(vm.Entity.type))
            {
                await DisplayAlert("", "الاسم والنوع مطلوبان", "OK");
                return;
            }
            // SaveAsync returns false for a non-success status or an HttpRequestException; the
            // page then stays open with the typed values, so the user can retry.
            if (await vm.SaveAsync())
                await Navigation.PopAsync();
            else
                await DisplayAlert("تحذير", "برجاء التاكد من خدمه الانترنت لدى الهاتف", "OK");
        }
    }

    public class AcquaintanceContactPage : ContentPage
    {
        Label contact_lbl = new Label { Text = "للتواصل: support@directory.example" };
        Button email_btn = new Button { Text = "ارسل بريد" };

        public AcquaintanceContactPage()
        {
            Title = "اتصل بنا";
            // The URI is handed to the platform, and nothing here checks whether a mail app opened
            // it.
            email_btn.Clicked += (s, e) => Device.OpenUri(new Uri("mailto:support@directory.example"));
            Content = new StackLayout { Children = { contact_lbl, email_btn } };
        }
    }

    public class EmpityPage : ContentPage
    {
        Label empty_lbl = new Label { Text = "قريبا" };

        public EmpityPage()
        {
            // No title is set, so a navigation bar shows an empty title.
            Content = empty_lbl;
        }
    }

    /// <summary>Asks once for the data partition phrase and saves it in Settings.</summary>
    public class SetupPage : ContentPage
    {
        Entry phrase_txt = new Entry { Placeholder = "Data partition phrase" };
        Button save_btn = new Button { Text = "Save" };

        public SetupPage()
        {
            Title = "Setup";
            save_btn.Clicked += async (s, e) =>
            {
                // Blank or whitespace-only input is refused, and Settings stays unchanged.
                if (string.IsNullOrWhiteSpace(phrase_txt.Text))
                {
                    await DisplayAlert("Setup", "Please enter a phrase", "OK");
                    return;
                }
                Settings.DataPartitionPhrase = phrase_txt.Text.Trim();
                // A modal pop, so this page must have been shown with PushModalAsync.
                await Navigation.PopModalAsync();
            };
            Content = new StackLayout { Children = { phrase_txt, save_btn } };
        }
    }

    /// <summary>Edits the criteria it receives: name, state, city of that state and service; search goes back to the list page.</summary>
    public class search : ContentPage
    {
        readonly search_criteria sc;
        /// <summary>
        /// Entries whose State_Id is 0 are dropped, so a picker index maps straight into this list:
        /// picking the third name uses states[2].
        /// </summary>
        readonly IList<state> states = SeedData_search.Get_states_list().Where(s => s.State_Id != 0).ToList();
        readonly IList<service> services = SeedData_search.Get_service_list();
        readonly IList<city> all_cities = SeedData_search.Get_Cities().ToList();
        /// <summary>
        /// Holds only the cities of the selected state and is rebuilt on every state change;
        /// city_picker indices index into it, not into all_cities.
        /// </summary>
        IList<city> cities = new List<city>();
        Entry name_txt = new Entry { Placeholder = "الاسم" };
        Picker state_picker = new Picker { Title = "المحافظة" }, city_picker = new Picker { Title = "المدينة" },
               service_picker = new Picker { Title = "الخدمة" };
        Button search_btn = new Button { Text = "بحث" };

        public search(ref search_criteria sc)
        {
            // The reference is kept, so every write in Search_Clicked lands on the caller's
            // object, and the caller sees the changes after the pop.
            this.sc = sc;
            Title = "بحث";
            // Only the name is pre-filled; the pickers start with nothing selected, so searching
            // without choosing again clears the earlier state, city and service.
            name_txt.Text = sc.search_name;
            state_picker.ItemsSource = states.Select(s => s.State_Ar).ToList();
            service_picker.ItemsSource = services.Select(s => s.service_name_ar).ToList();
            state_picker.SelectedIndexChanged += (s, e) =>
            {
                // SelectedIndex is -1 when nothing is chosen; st is then null, and the filter
                // below yields an empty city list.
                var st = state_picker.SelectedIndex < 0 ? null : states[state_picker.SelectedIndex];
                // Cities are matched to the state by State_Ar, the Arabic state name, not by an
                // id.
                cities = all_cities.Where(c => st != null && c.State_Ar == st.State_Ar).ToList();
                city_picker.ItemsSource = cities.Select(c => c.City_Name_Ar).ToList();
            };
            search_btn.Clicked += Search_Clicked;
            Content = new StackLayout { Children = { name_txt, state_picker, city_picker, service_picker, search_btn } };
        }

        async void Search_Clicked(object sender, EventArgs e)
        {
            var st = state_picker.SelectedIndex < 0 ? null : states[state_picker.SelectedIndex];
            var sv = service_picker.SelectedIndex < 0 ? null : services[service_picker.SelectedIndex];
            // Blank input becomes null rather than an empty string; other input is trimmed.
            sc.search_name = string.IsNullOrWhiteSpace(name_txt.Text) ? null : name_txt.Text.Trim();
            sc.search_state = st?.State_Ar;
            // search_location gets the same state name as search_state.
            sc.search_location = st?.State_Ar;
            sc.search_city = city_picker.SelectedIndex < 0 ? new city() : cities[city_picker.SelectedIndex];
            // The service's service_name is stored for the query, not the Arabic name shown in the
            // picker.
            sc.search_service = sv?.service_name;
            sc.search_service_class = sv;
            // Blood type and position searching are always reset, so the criteria saved here
            // replace any earlier blood-type or position search.
            sc.search_blood_type = null;
            sc.is_search_postion = false;
            await Navigation.PopAsync();
        }
    }
}
