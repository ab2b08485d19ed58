/*
 * Supplies fixed lookup data written directly in code, with no file, database or network access.
 * It provides Arabic search suggestions, five services, five blood-type entries, the same state
 * list in two forms, and a city table parsed from comma-separated rows. Every method is static and
 * builds new collections and new objects on each call, so no state is shared between calls and
 * there is no required call order. A caller may change what it receives without affecting later
 * calls. Cities carry their state only as Arabic and English name text, and after trimming that
 * Arabic text matches the State_Ar strings in the state lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Acquaint.Data
{
    /// <summary>
    /// A static class cannot be instantiated, so its methods are called on the type, for example
    /// SeedData_search.Get_Cities(), and need no setup before the first call.
    /// </summary>
    public static class SeedData_search
    {
        /// <summary>
        /// Returns five fixed Arabic suggestion strings in the order they are added below. The
        /// declared type is IEnumerable&lt;string&gt;, so a caller that needs a count or an index
        /// must materialize or cast the result. Because a new List is built on every call, a caller
        /// that casts it back to List&lt;string&gt; and edits it changes only its own copy.
        /// </summary>
        public static IEnumerable<string> Get_search()
        {
            // Created empty and filled by the Add calls that follow. List<T> keeps insertion
            // order, so the first suggestion added is the first one a caller sees when
            // enumerating. Adding or removing a line here directly changes which suggestions
            // appear and how many.
            var suggestions = new List<string>();


            // The strings are stored exactly as written, with no trimming or normalization. Any
            // code that matches user input against them compares these exact characters, so a
            // variant spelling or an extra letter in the input will not equal the entry.
            suggestions.Add("مستشفى");
            suggestions.Add("حضانه");
            suggestions.Add("جمعيه خيره");
            suggestions.Add("الاستقبال");
            suggestions.Add("عنايه مركزه");

            // The list is handed back typed as IEnumerable<string>. Nothing else keeps a reference
            // to it after the method returns, so the caller owns it.
            return suggestions;
        }



        /// <summary>
        /// Builds five services with ids 1 to 5, each with an English name in service_name and an
        /// Arabic name in service_name_ar. Because the result is IList&lt;service&gt;, callers can
        /// index by position. The ids are added in ascending order from 1, so position i holds id i
        /// + 1: index 0 is id 1 and index 4 is id 5. Inserting a service anywhere but at the end
        /// breaks that relation for every entry after it.
        /// </summary>
        public static IList<service> Get_service_list()
        {
            // A fresh list and fresh service objects are made on each call. A caller that edits a
            // returned service's fields therefore does not change what the next call returns.
            var services = new List<service>();


            // Each object initializer sets only the three listed properties. Any other members of
            // service keep whatever defaults the type gives them.
            services.Add(new service()
            {
                service_id = 1,
                service_name = "hospital",
                service_name_ar = "مستشفى"
            });
            services.Add(new service()
            {
                service_id = 2,
                service_name = "Ambulance",
                service_name_ar = "أسعاف"
            });
            services.Add(new service()
            {
                service_id = 3,
                service_name = "pharmacy",
                service_name_ar = "صيدليه"
            });
            // The Arabic name for id 4 is written here as its own literal and is not derived from
            // service_name. The English and Arabic names must be edited together to stay paired.
            services.Add(new service()
            {
                service_id = 4,
                service_name = "Charity",
                service_name_ar = "جمعيه خيريه"
            });
            // Ids are written by hand rather than taken from list position. A new service appended
            // after this one needs its next id, 6, set explicitly.
            services.Add(new service()
            {
                service_id = 5,
                service_name = "bloodgive",
                service_name_ar = "متبرعون الدم"
            });
            // The underlying object is a List<service>, so the caller can Add or Remove entries
            // without affecting the list any other call returns.
            return services;
        }

        /// <summary>
        /// Builds five blood_type entries on each call, in the order of the Add calls below. Each
        /// entry sets only blood_type_ID and blood_type_name, and both values are literals rather
        /// than looked up from elsewhere. The result is returned as IList&lt;blood_type&gt;, so
        /// callers can index by position and may change the list freely.
        /// </summary>
        public static IList<blood_type> Get_blood_type()
        {
            // List order equals Add order. Code that binds this list to a picker or takes its
            // first item sees the entries in exactly this sequence.
            var bloodTypes = new List<blood_type>();


            // Each initializer sets only the ID and the name. The name strings are passed straight
            // through to callers, with no lookup or localization.
            bloodTypes.Add(new blood_type()
            {
                blood_type_ID = 1,
                blood_type_name = "hospital"
            });
            bloodTypes.Add(new blood_type()
            {
                blood_type_ID = 2,
                blood_type_name = "Ambulance"
            });
            bloodTypes.Add(new blood_type()
            {
                blood_type_ID = 3,
                blood_type_name = "pharmacy"
            });
            bloodTypes.Add(new blood_type()
            {
                blood_type_ID = 4,
                blood_type_name = "Charity"
            });
            bloodTypes.Add(new blood_type()
            {
                blood_type_ID = 4,
                blood_type_name = "bloodgive"
            });
            // The caller receives a new list on every call, so edits made by one caller are not
            // seen by another.
            return bloodTypes;
        }



        /// <summary>
        /// Returns 28 state entries: one with State_Id 0, then 27 entries with State_Id 1 to 27,
        /// each with an Arabic name in State_Ar and, in most cases, a group_Id. The data is
        /// identical to Get_states, which differs only in returning IEnumerable&lt;state&gt;. An
        /// edit here must be repeated there for the two results to stay the same. As
        /// IList&lt;state&gt;, the result supports index access and Add/Remove by the caller.
        /// </summary>
        public static IList<state> Get_states_list()
        {
            // Entries appear in the order of the Add calls, not in State_Id order, so index and id
            // differ. Index 0 is id 0, index 1 is id 14 and index 6 is id 1. Look entries up by
            // State_Id rather than by position.
            var states = new List<state>();


            // The id-0 entry is the only one given image_url and the only one without state_type.
            // Code can tell it apart from the numbered entries by either of those properties or by
            // State_Id 0. It is always at index 0 in this list.
            states.Add(new state()
            {
                State_Id = 0,
                State_Ar = "موقعى",
                group_Id = 1,
                image_url = "loc.png"
            });
            // Ids 14 to 18 are added ahead of ids 1 to 13. Callers that enumerate without sorting
            // get this order for display.
            states.Add(new state()
            {
                State_Id = 14,
                State_Ar = "القاهرة",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 15,
                State_Ar = "القليوبية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 16,
                State_Ar = "المنوفية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 17,
                State_Ar = "المنيا",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 18,
                State_Ar = "الوادي الجديد",
                group_Id = 1,
                state_type = "محافطه"
            });
            // From here the ids run from 1 to 13 in sequence. The list then continues at 19, since
            // 14 to 18 were already added above.
            states.Add(new state()
            {
                State_Id = 1,
                State_Ar = "أسوان",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 2,
                State_Ar = "أسيوط",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 3,
                State_Ar = "الأقصر",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 4,
                State_Ar = "الإسكندرية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 5,
                State_Ar = "الإسماعيلية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 6,
                State_Ar = "البحر الأحمر",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 7,
                State_Ar = "البحيرة",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 8,
                State_Ar = "الجيزة",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 9,
                State_Ar = "الدقهلية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 10,
                State_Ar = "السويس",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 11,
                State_Ar = "الشرقية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 12,
                State_Ar = "الغربية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 13,
                State_Ar = "الفيوم",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 19,
                State_Ar = "بني سويف",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 20,
                State_Ar = "بورسعيد",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 21,
                State_Ar = "جنوب سيناء",
                group_Id = 1,
                state_type = "محافطه"
            });
            // Most entries use group_Id 1, but this one uses 5, and ids 24, 25 and 26 use 3, 4 and
            // 2. Code that groups or filters by group_Id will separate these entries from the
            // rest, so these group values must be kept as set here when editing.
            states.Add(new state()
            {
                State_Id = 22,
                State_Ar = "دمياط",
                group_Id = 5,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 23,
                State_Ar = "سوهاج",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 24,
                State_Ar = "شمال سيناء",
                group_Id = 3,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 25,
                State_Ar = "قنا",
                group_Id = 4,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 26,
                State_Ar = "كفر الشيخ",
                group_Id = 2,
                state_type = "محافطه"
            });
            // This last entry sets State_Id, State_Ar and state_type but not group_Id. Its
            // group_Id therefore holds the state type's default value rather than a value written
            // here.
            states.Add(new state()
            {
                State_Id = 27,
                State_Ar = "مطروح",
                state_type = "محافطه"
            });

            // The caller gets its own List and its own state objects, which no other call shares.
            return states;
        }

        /// <summary>
        /// Produces the same 28 entries as Get_states_list, in the same order and with the same
        /// field values, built again from scratch on each call. The declared type is
        /// IEnumerable&lt;state&gt;, so callers see only enumeration, although the object
        /// underneath is a List&lt;state&gt;. The two lists are written out separately and nothing
        /// keeps them in step, so a change to one has to be copied by hand into the other.
        /// </summary>
        public static IEnumerable<state> Get_states()
        {
            // This list is separate from the one Get_states_list builds, and the two never share
            // objects. Editing a state obtained from one does not change the other.
            var states = new List<state>();


            // As in the other list, the id-0 entry comes first and is the only one with image_url
            // and without state_type.
            states.Add(new state()
            {
                State_Id = 0,
                State_Ar = "موقعى",
                group_Id = 1,
                image_url = "loc.png"
            });
            states.Add(new state()
            {
                State_Id = 14,
                State_Ar = "القاهرة",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 15,
                State_Ar = "القليوبية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 16,
                State_Ar = "المنوفية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 17,
                State_Ar = "المنيا",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 18,
                State_Ar = "الوادي الجديد",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 1,
                State_Ar = "أسوان",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 2,
                State_Ar = "أسيوط",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 3,
                State_Ar = "الأقصر",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 4,
                State_Ar = "الإسكندرية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 5,
                State_Ar = "الإسماعيلية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 6,
                State_Ar = "البحر الأحمر",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 7,
                State_Ar = "البحيرة",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 8,
                State_Ar = "الجيزة",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 9,
                State_Ar = "الدقهلية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 10,
                State_Ar = "السويس",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 11,
                State_Ar = "الشرقية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 12,
                State_Ar = "الغربية",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 13,
                State_Ar = "الفيوم",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 19,
                State_Ar = "بني سويف",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 20,
                State_Ar = "بورسعيد",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 21,
                State_Ar = "جنوب سيناء",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 22,
                State_Ar = "دمياط",
                group_Id = 5,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 23,
                State_Ar = "سوهاج",
                group_Id = 1,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 24,
                State_Ar = "شمال سيناء",
                group_Id = 3,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 25,
                State_Ar = "قنا",
                group_Id = 4,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 26,
                State_Ar = "كفر الشيخ",
                group_Id = 2,
                state_type = "محافطه"
            });
            states.Add(new state()
            {
                State_Id = 27,
                State_Ar = "مطروح",
                state_type = "محافطه"
            });

            // The list is already filled when returned, so enumerating it more than once yields
            // the same entries without rebuilding them.
            return states;
        }



        /// <summary>
        /// Parses a fixed array of comma-separated rows into city objects on every call, producing
        /// one city per row in array order. Nothing is cached, so each call splits all rows again
        /// and returns new objects. Ids rise down the array but are not consecutive (14 is followed
        /// by 16, and 27 by 29), so position cannot stand in for id. City names repeat across
        /// states: فيصل is id 164 under الجيزة and id 197 under السويس. A lookup by name alone can
        /// therefore match two cities, so pair the name with State_Ar or use City_Id.
        /// </summary>
        public static IEnumerable<city> Get_Cities()
        {
            // Each row has six comma-separated fields: id, Arabic name, English name, Arabic state
            // name, English state name and type. For example, "5,ادفو,Edfu, أسوان,Aswan,مدينه"
            // splits into "5", "ادفو", "Edfu", " أسوان", "Aswan" and "مدينه". After mapping,
            // City_Id is 5 and State_Ar is "أسوان" without its leading space, which is the same
            // text as the state with State_Id 1. Split has no quoting, so a comma inside a name
            // adds a field and shifts every later column. A row with fewer than six fields makes
            // p[5] throw IndexOutOfRangeException while ToList runs.
            var cityRows = new[]
{
"2,كل أسوان,All Aswan, أسوان,Aswan,مدينه",
"3,ابو الريش,Abu feathers, أسوان,Aswan ,",
"4,ابو سمبل,Abu Simbel, أسوان,Aswan,مدينه",
"5,ادفو,Edfu, أسوان,Aswan,مدينه",
"6,البصيلية,Albesalah, أسوان,Aswan,مدينه",
"7,الرديسية,Alrdesah, أسوان,Aswan,مدينه",
"8,السباعية,Seven, أسوان,Aswan,مدينه",
"9,دراو,Drau, أسوان,Aswan,مدينه",
"10,صحارى,Sahara, أسوان,Aswan,مدينه",
"11,كلابشة,Kalabsha, أسوان,Aswan,مدينه",
"12,كوم امبو,Kom Ombo, أسوان,Aswan,مدينه",
"13,مدينة أسوان,Aswan City, أسوان,Aswan,مدينه",
"14,نصر النوبة,Nasr Nuba, أسوان,Aswan,مدينه",
"16,كل أسيوط,Each Assiut, أسيوط,Asyut,مدينه",
"17,أبنوب,Abnoub, أسيوط,Asyut,مدينه",
"18,أبو تيج,Abu Tig, أسيوط,Asyut,مدينه",
"19,البدارى,Badari, أسيوط,Asyut,مدينه",
"20,الغنايم,Ghanayem, أسيوط,Asyut,مدينه",
"21,الفتح,Conquest, أسيوط,Asyut,مدينه",
"22,القوصيه,Quseya, أسيوط,Asyut,مدينه",
"23,ديروط,Dirout, أسيوط,Asyut,مدينه",
"24,ساحل سليم,Salim Coast, أسيوط,Asyut,مدينه",
"25,صدفا,Sadfa, أسيوط,Asyut,مدينه",
"26,مدينة أسيوط,Asyut City, أسيوط,Asyut,مدينه",
"27,منفلوط,Manfalut, أسيوط,Asyut,مدينه",
"29,كل الأقصر,All Luxor, الأقصر,the shortest,مدينه",
"30,أرمنت,Armant, الأقصر,the shortest,مدينه",
"31,إسنا,Esna, الأقصر,the shortest,مدينه",
"32,البياضية,Bayadeya, الأقصر,the shortest,مدينه",
"33,الزينية,Zinnia, الأقصر,the shortest,مدينه",
"34,الطود,Tod, الأقصر,the shortest,مدينه",
"35,القرنه,Qurna, الأقصر,the shortest,مدينه",
"36,مدينة الأقصر,Luxor city, الأقصر,the shortest,مدينه",
"38,كل الإسكندرية,All Alexandria, الإسكندرية,Alexandria,مدينه",
"39,أبو قير,Abu Qir, الإسكندرية,Alexandria,مدينه",
"40,الأزاريطة,Azarita, الإسكندرية,Alexandria,مدينه",
"41,الإسكندرية,Alexandria, الإسكندرية,Alexandria,مدينه",
"42,الجمرك,Customs, الإسكندرية,Alexandria,مدينه",
"43,الحضرة,Presence, الإسكندرية,Alexandria,مدينه",
"44,الدخيلة,Extraneous, الإسكندرية,Alexandria,مدينه",
"45,السيوف,Swords, الإسكندرية,Alexandria,مدينه",
"46,الصالحية,Validity, الإسكندرية,Alexandria,مدينه",
"47,الظاهرية,Virtual, الإسكندرية,Alexandria,مدينه",
"48,العامرية,Amiriya, الإسكندرية,Alexandria,مدينه",
"49,العصافرة,Asafra, الإسكندرية,Alexandria,مدينه",
"50,العطارين,Attareen, الإسكندرية,Alexandria,مدينه",
"51,العوايد,Awayed, الإسكندرية,Alexandria,مدينه",
"52,القباري,Kabbari, الإسكندرية,Alexandria,مدينه",
"53,اللبان,Chewing gum, الإسكندرية,Alexandria,مدينه",
"54,المعمورة,The globe, الإسكندرية,Alexandria,مدينه",
"55,المكس,Max, الإسكندرية,Alexandria,مدينه",
"56,المنتزه,the park, الإسكندرية,Alexandria,مدينه",
"57,المندرة,Mandara, الإسكندرية,Alexandria,مدينه",
"58,المنشية,Mansheya, الإسكندرية,Alexandria,مدينه",
"59,النخيل,Palm, الإسكندرية,Alexandria,مدينه",
"60,النزهة,Nozha, الإسكندرية,Alexandria,مدينه",
"61,الورديان,Wardian, الإسكندرية,Alexandria,مدينه",
"62,باكوس,Backus, الإسكندرية,Alexandria,مدينه",
"63,بحرى والأنفوشى,Sea and Anfoushy, الإسكندرية,Alexandria,مدينه",
"64,برج العرب,Burj Al Arab, الإسكندرية,Alexandria,مدينه",
"65,بولكلي,Bulkeley, الإسكندرية,Alexandria,مدينه",
"66,جليم,Gilliam, الإسكندرية,Alexandria,مدينه",
"67,جناكليس,Ganaklis, الإسكندرية,Alexandria,مدينه",
"68,رأس التين,Ras El-Teen, الإسكندرية,Alexandria,مدينه",
"69,زيزينيا,Zizinia, الإسكندرية,Alexandria,مدينه",
"70,سابا باشا,Saba Pasha, الإسكندرية,Alexandria,مدينه",
"71,سان ستيفانو,San Stefano, الإسكندرية,Alexandria,مدينه",
"72,سبورتنج,Sporting, الإسكندرية,Alexandria,مدينه",
"73,ستانلي,Stanley, الإسكندرية,Alexandria,مدينه",
"74,سموحة,Smouha, الإسكندرية,Alexandria,مدينه",
"75,سيدي بشر,Sidi Bishr, الإسكندرية,Alexandria,مدينه",
"76,سيدي جابر,Sidi Gaber, الإسكندرية,Alexandria,مدينه",
"77,شاطبي,Chatby, الإسكندرية,Alexandria,مدينه",
"78,شدس,Schutz, الإسكندرية,Alexandria,مدينه",
"79,طوسون,Toson, الإسكندرية,Alexandria,مدينه",
"80,عجمي,Ajami, الإسكندرية,Alexandria,مدينه",
"81,فلمنج,Fleming, الإسكندرية,Alexandria,مدينه",
"82,فيكتوريا,Victoria, الإسكندرية,Alexandria,مدينه",
"83,كامب شيزار,Camp Caesar, الإسكندرية,Alexandria,مدينه",
"84,كرموز,Karmouz, الإسكندرية,Alexandria,مدينه",
"85,كفر عبدو,Kafr Abdo, الإسكندرية,Alexandria,مدينه",
"86,كليوباترا,Cleopatra, الإسكندرية,Alexandria,مدينه",
"87,كوم الدكة,Com Deka, الإسكندرية,Alexandria,مدينه",
"88,لوران,Laurent, الإسكندرية,Alexandria,مدينه",
"89,محرّم بيك,Muharram Beck, الإسكندرية,Alexandria,مدينه",
"90,محطة الرمل,sand station, الإسكندرية,Alexandria,مدينه",
"91,ميامي,Miami, الإسكندرية,Alexandria,مدينه",
"92,مينا البصل,Mina onions, الإسكندرية,Alexandria,مدينه",
"94,كل الإسماعيلية,Every Ismailia, الإسماعيلية,Ismailia,مدينه",
"95,أبوصوير,Obossoar, الإسماعيلية,Ismailia,مدينه",
"96,التل الكبير,Big Hill, الإسماعيلية,Ismailia,مدينه",
"97,القصاصين,Qassaseen, الإسماعيلية,Ismailia,مدينه",
"98,القنطرة شرق,Qantara Sharq, الإسماعيلية,Ismailia,مدينه",
"99,القنطرة غرب,West Qantara, الإسماعيلية,Ismailia,مدينه",
"100,فايد,Fayed, الإسماعيلية,Ismailia,مدينه",
"101,مدينة الإسماعيلية,Ismailia, الإسماعيلية,Ismailia,مدينه",
"103,كل البحر الأحمر,All the Red Sea, البحر الأحمر,The Red Sea,مدينه",
"104,الغردقة,Hurghada, البحر الأحمر,The Red Sea,مدينه",
"105,القصير,Short, البحر الأحمر,The Red Sea,مدينه",
"106,رأس غارب,Ras Gharib, البحر الأحمر,The Red Sea,مدينه",
"107,سفاجا,Safaga, البحر الأحمر,The Red Sea,مدينه",
"108,شلاتين,Shalateen, البحر الأحمر,The Red Sea,مدينه",
"109,مرسى علم,Marsa Alam, البحر الأحمر,The Red Sea,مدينه",
"110,البحيرة,the lake, البحيرة,the lake,مدينه",
"111,كل البحيرة,Each lake, البحيرة,the lake,مدينه",
"112,أبو المطامير,Abu Matamir, البحيرة,the lake,مدينه",
"113,أبو حمص,Abu Homs, البحيرة,the lake,مدينه",
"114,إدكو,Edco, البحيرة,the lake,مدينه",
"115,الدلنجات,Delengat, البحيرة,the lake,مدينه",
"116,الرحمانية,Rahmaniyah, البحيرة,the lake,مدينه",
"117,المحمودية,Mahmudiyah, البحيرة,the lake,مدينه",
"118,النوبارية الجديدة,New Nubaria, البحيرة,the lake,مدينه",
"119,ايتاي البارود,Itay gunpowder, البحيرة,the lake,مدينه",
"120,بدر,Badr, البحيرة,the lake,مدينه",
"121,حوش عيسى,Monsters Issa, البحيرة,the lake,مدينه",
"122,دمنهور,Damanhour, البحيرة,the lake,مدينه",
"123,رشيد,Rasheed, البحيرة,the lake,مدينه",
"124,شبراخيت,Hbrakhitt, البحيرة,the lake,مدينه",
"125,كفر الدوار,Kafr roundabout, البحيرة,the lake,مدينه",
"126,كوم حمادة,Kom Hamada, البحيرة,the lake,مدينه",
"127,وادي النطرون,Wadi Natrun, البحيرة,the lake,مدينه",
"129,كل الجيزة,All Giza, الجيزة,Giza,مدينه",
"130,6 أكتوبر,6-Oct, الجيزة,Giza,مدينه",
"131,أبو رواش,Abu Rawash, الجيزة,Giza,مدينه",
"132,أوسيم,Osim, الجيزة,Giza,مدينه",
"133,إمبابة,Imbaba, الجيزة,Giza,مدينه",
"134,البدرشين,Badrashin, الجيزة,Giza,مدينه",
"135,البراجيل,Baragil, الجيزة,Giza,مدينه",
"136,الحرانية,Hurrian, الجيزة,Giza,مدينه",
"137,الحوامدية,Hawamdia, الجيزة,Giza,مدينه",
"138,الدقى,Dokki, الجيزة,Giza,مدينه",
"139,الرماية,Shooting, الجيزة,Giza,مدينه",
"140,الشيخ زايد,Cheikh Zayed, الجيزة,Giza,مدينه",
"141,الصحفيين,Journalists, الجيزة,Giza,مدينه",
"142,الصف,Class, الجيزة,Giza,مدينه",
"143,العجوزة,Agouza, الجيزة,Giza,مدينه",
"144,العزيزية,Azizia, الجيزة,Giza,مدينه",
"145,العمرانية,Urban, الجيزة,Giza,مدينه",
"146,القرية الفرعونية,Pharaonic Village, الجيزة,Giza,مدينه",
"147,الكيت كات,Kit Kat, الجيزة,Giza,مدينه",
"148,المنصورية,Mansuriyah, الجيزة,Giza,مدينه",
"149,المنيب,Munib, الجيزة,Giza,مدينه",
"150,المهندسين,Engineers, الجيزة,Giza,مدينه",
"151,الهرم,Pyramid, الجيزة,Giza,مدينه",
"152,الوراق,Warraq, الجيزة,Giza,مدينه",
"153,بشتيل,Bashtil, الجيزة,Giza,مدينه",
"154,بولاق الدكرور,Bulaq Dakror, الجيزة,Giza,مدينه",
"155,ترسا,Buckler, الجيزة,Giza,مدينه",
"156,جزيرة الدهب وكولدير,Dahab and Coldair Island, الجيزة,Giza,مدينه",
"157,حدائق الاهرام,The Pyramid gardens, الجيزة,Giza,مدينه",
"158,حى الجيزة,Giza District, الجيزة,Giza,مدينه",
"159,دهشور,Dahshur, الجيزة,Giza,مدينه",
"160,ساقية مكى,El Mekki, الجيزة,Giza,مدينه",
"161,سقارة,Saqqara, الجيزة,Giza,مدينه",
"162,سوق الأحد,Sunday market, الجيزة,Giza,مدينه",
"163,صفط,Saft, الجيزة,Giza,مدينه",
"164,فيصل,Faisal, الجيزة,Giza,مدينه",
"165,كرداسة,Kerdasa, الجيزة,Giza,مدينه",
"166,كفر طهرمس,Kafr Tohormos, الجيزة,Giza,مدينه",
"167,مركز الجيزة,Giza, الجيزة,Giza,مدينه",
"168,ميت عقبة,Dead obstacle, الجيزة,Giza,مدينه",
"169,ناهيا,Nahia, الجيزة,Giza,مدينه",
"171,كل الدقهلية,All Dakahlia, الدقهلية,Dakahlia,مدينه",
"172,أجا,Aja, الدقهلية,Dakahlia,مدينه",
"173,أخطاب,Okhtab, الدقهلية,Dakahlia,مدينه",
"174,الجمالية,Aesthetic, الدقهلية,Dakahlia,مدينه",
"175,السنبلاوين,Sinbillawain, الدقهلية,Dakahlia,مدينه",
"176,المطرية,Rain, الدقهلية,Dakahlia,مدينه",
"177,المنزلة,Status, الدقهلية,Dakahlia,مدينه",
"178,المنصورة,Mansoura, الدقهلية,Dakahlia,مدينه",
"179,بلقاس,Belqas, الدقهلية,Dakahlia,مدينه",
"180,بني عبيد,Bani Obeid, الدقهلية,Dakahlia,مدينه",
"181,تمى الامديد,Tammi Amdid, الدقهلية,Dakahlia,مدينه",
"182,جمصه,Gamasa, الدقهلية,Dakahlia,مدينه",
"183,دكرنس,Dekerness, الدقهلية,Dakahlia,مدينه",
"184,شربين,Sherbin, الدقهلية,Dakahlia,مدينه",
"185,طلخا,Talkha, الدقهلية,Dakahlia,مدينه",
"186,منية النصر,Monia victory, الدقهلية,Dakahlia,مدينه",
"187,ميت سلسيل,Mitt Slsell, الدقهلية,Dakahlia,مدينه",
"188,ميت غمر,Meet Ghamr, الدقهلية,Dakahlia,مدينه",
"189,نبروه,Nabarouh, الدقهلية,Dakahlia,مدينه",
"191,كل السويس,All Suez, السويس,Suez,مدينه",
"192,العين السخنة,Ain Sokhna, السويس,Suez,مدينه",
"193,حى الجناين,Ganayen District, السويس,Suez,مدينه",
"194,حي الأربعين,Neighborhood forty, السويس,Suez,مدينه",
"195,حي السويس,Suez District, السويس,Suez,مدينه",
"196,حي عتاقة,Neighborhood Ataka, السويس,Suez,مدينه",
"197,فيصل,Faisal, السويس,Suez,مدينه",
"199,كل الشرقية,All East, الشرقية,Eastern,مدينه",
"200,أبو حماد,Abu Hammad, الشرقية,Eastern,مدينه",
"201,أبو كبير,Abu Kabir, الشرقية,Eastern,مدينه",
"202,أولاد صقر,Children Saqr, الشرقية,Eastern,مدينه",
"203,الإبراهيمية,Abrahamic, الشرقية,Eastern,مدينه",
"204,الحسينية,Husseiniya, الشرقية,Eastern,مدينه",
"205,الزقازيق,Zagazig, الشرقية,Eastern,مدينه",
"206,الصالحية الجديدة,New validity, الشرقية,Eastern,مدينه",
"207,العاشر من رمضان,Tenth of Ramadan, الشرقية,Eastern,مدينه",
"208,القرين,spouse, الشرقية,Eastern,مدينه",
"209,القنايات,Alqnayat, الشرقية,Eastern,مدينه",
"210,بلبيس,Bilbes, الشرقية,Eastern,مدينه",
"211,ديرب نجم,Deyarb star, الشرقية,Eastern,مدينه",
"212,فاقوس,Faqous, الشرقية,Eastern,مدينه",
"213,كفر صقر,Kafr Saqr, الشرقية,Eastern,مدينه",
"214,مشتول السوق,Mashtool market, الشرقية,Eastern,مدينه",
"215,منيا القمح,Minya wheat, الشرقية,Eastern,مدينه",
"216,ههيا,Hehia, الشرقية,Eastern,مدينه",
"218,كل الغربية,All Western, الغربية,Western,مدينه",
"219,السنطة,Santah, الغربية,Western,مدينه",
"220,المحلة الكبرى,Mahalla, الغربية,Western,مدينه",
"221,بسيون,Bassioun, الغربية,Western,مدينه",
"222,زفتى,Zefta, الغربية,Western,مدينه",
"223,سمنود,Samanoud, الغربية,Western,مدينه",
"224,طنطا,Tanta, الغربية,Western,مدينه",
"225,قطور,Qutour, الغربية,Western,مدينه",
"226,كفر الزيات,Kafr El Zayat, الغربية,Western,مدينه",
"228,كل الفيوم,Each Fayoum, الفيوم,Fayoum,مدينه",
"229,أطسا,Atsa, الفيوم,Fayoum,مدينه",
"230,إبشواي,Ibshway, الفيوم,Fayoum,مدينه",
"231,الفيوم الجديدة,New Fayoum, الفيوم,Fayoum,مدينه",
"232,سنورس,Senoras, الفيوم,Fayoum,مدينه",
"233,طامية,Tamiya, الفيوم,Fayoum,مدينه",
"234,مدينة الفيوم,Fayoum City, الفيوم,Fayoum,مدينه",
"235,يوسف الصديق,Prophet Yusuf, الفيوم,Fayoum,مدينه",
"237,كل القاهرة,All Cairo, القاهرة,Cairo,مدينه",
"238,البساتين,Orchards, القاهرة,Cairo,مدينه",
"239,التبين,Tebbin, القاهرة,Cairo,مدينه",
"240,التجمع الأول,The first assembly, القاهرة,Cairo,مدينه",
"241,التجمع الخامس,Fifth Avenue, القاهرة,Cairo,مدينه",
"242,الجمالية,Aesthetic, القاهرة,Cairo,مدينه",
"243,الحلمية,Papillary, القاهرة,Cairo,مدينه",
"244,الحلمية الجديدة,New papillary, القاهرة,Cairo,مدينه",
"245,الخليفة,Caliph, القاهرة,Cairo,مدينه",
"246,الدراسة,studying, القاهرة,Cairo,مدينه",
"247,الدرب الأحمر,Red Path, القاهرة,Cairo,مدينه",
"248,الروضة,Kindergarten, القاهرة,Cairo,مدينه",
"249,الزاوية الحمراء,Red Corner, القاهرة,Cairo,مدينه",
"250,الزمالك,Zamalek, القاهرة,Cairo,مدينه",
"251,الزيتون,Olive, القاهرة,Cairo,مدينه",
"252,الساحل,the coast, القاهرة,Cairo,مدينه",
"253,السيدة زينب,Ms. zainb, القاهرة,Cairo,مدينه",
"254,الشرابية,Sharabeya, القاهرة,Cairo,مدينه",
"255,العاشر من رمضان,Tenth of Ramadan, القاهرة,Cairo,مدينه",
"256,العباسية,Abbasid, القاهرة,Cairo,مدينه",
"257,العبور,Transit, القاهرة,Cairo,مدينه",
"258,العتبة,Threshold, القاهرة,Cairo,مدينه",
"260,القاهرة الجديدة,New Cairo, القاهرة,Cairo,مدينه",
"261,القطامية,Katameya, القاهرة,Cairo,مدينه",
"262,المرج,Meadow, القاهرة,Cairo,مدينه",
"263,المطرية,Rain, القاهرة,Cairo,مدينه",
"264,المعادي,Maadi, القاهرة,Cairo,مدينه",
"265,المعصره,Winepress, القاهرة,Cairo,مدينه",
"266,المقطم,Mokattam, القاهرة,Cairo,مدينه",
"267,المنيرة الجديدة,New enlightening, القاهرة,Cairo,مدينه",
"268,الموسكي,Moski, القاهرة,Cairo,مدينه",
"269,النزهة,Nozha, القاهرة,Cairo,مدينه",
"270,الوايلي,Waly, القاهرة,Cairo,مدينه",
"271,باب الشعرية,The door of poetry, القاهرة,Cairo,مدينه",
"272,بولاق,Boulak, القاهرة,Cairo,مدينه",
"273,جاردن سيتي,garden City, القاهرة,Cairo,مدينه",
"274,حدائق القبة,Gardens dome, القاهرة,Cairo,مدينه",
"275,حلوان,Helwan, القاهرة,Cairo,مدينه",
"276,دار السلام,Dar es Salaam, القاهرة,Cairo,مدينه",
"277,رمسيس و امتداد رمسيس,Ramses Ramses Extension, القاهرة,Cairo,مدينه",
"278,روض الفرج,Farag, القاهرة,Cairo,مدينه",
"279,شبرا,El, القاهرة,Cairo,مدينه",
"280,شيراتون,Sheraton, القاهرة,Cairo,مدينه",
"281,طرة,Tora, القاهرة,Cairo,مدينه",
"282,عين شمس,Ain Shams, القاهرة,Cairo,مدينه",
"283,قصر النيل,Palace of the Nile, القاهرة,Cairo,مدينه",
"284,مدينة الرحاب,Rehab City, القاهرة,Cairo,مدينه",
"285,مدينة السلام,city \u200B\u200Bof peace, القاهرة,Cairo,مدينه",
"286,مدينة الشروق,Sunrise City, القاهرة,Cairo,مدينه",
"287,مدينة بدر,Badr City, القاهرة,Cairo,مدينه",
"288,مدينة نصر,Nasr City, القاهرة,Cairo,مدينه",
"289,مدينتي,my city, القاهرة,Cairo,مدينه",
"290,مصر الجديدة,Heliopolis, القاهرة,Cairo,مدينه",
"291,مصر القديمة,Ancient Egypt, القاهرة,Cairo,مدينه",
"292,وسط القاهرة,Downtown Cairo, القاهرة,Cairo,مدينه",
"294,كل القليوبية,Each Qaliubiya, القليوبية,Qaliubiya,مدينه",
"295,الخانكة,Khanka, القليوبية,Qaliubiya,مدينه",
"296,الخصوص,Particular, القليوبية,Qaliubiya,مدينه",
"297,العبور,Transit, القليوبية,Qaliubiya,مدينه",
"298,القناطر الخيرية,Qanater charity, القليوبية,Qaliubiya,مدينه",
"299,بنها,Banha, القليوبية,Qaliubiya,مدينه",
"300,بهتيم,Bahteem, القليوبية,Qaliubiya,مدينه",
"301,شبرا الخيمة,Shubra Al Khaimah, القليوبية,Qaliubiya,مدينه",
"302,شبين القناطر,Shibin Spans, القليوبية,Qaliubiya,مدينه",
"303,طوخ,Toukh, القليوبية,Qaliubiya,مدينه",
"304,قليوب,Qalioub, القليوبية,Qaliubiya,مدينه",
"305,قها,Kaha, القليوبية,Qaliubiya,مدينه",
"306,كفر شكر,Kafr thanks, القليوبية,Qaliubiya,مدينه",
"308,كل المنوفية,All Monoufia, المنوفية,Monoufia,مدينه",
"309,أشمون,Ashmun, المنوفية,Monoufia,مدينه",
"310,الباجور,Bagour, المنوفية,Monoufia,مدينه",
"311,السادات,Sadat, المنوفية,Monoufia,مدينه",
"312,الشهداء,Martyrs, المنوفية,Monoufia,مدينه",
"313,بركة السبع,Seven pool, المنوفية,Monoufia,مدينه",
"314,تلا,Followed by, المنوفية,Monoufia,مدينه",
"315,سرس الليان,Srs Allian, المنوفية,Monoufia,مدينه",
"316,شبين الكوم,Shbeen El Koom, المنوفية,Monoufia,مدينه",
"317,قويسنا,Quesna, المنوفية,Monoufia,مدينه",
"318,منوف,Menouf, المنوفية,Monoufia,مدينه",
"320,كل المنيا,Each Minya, المنيا,Minya,مدينه",
"321,أبو قرقاص,Abu Qurqas, المنيا,Minya,مدينه",
"322,العدوة,The enemy, المنيا,Minya,مدينه",
"323,المنيا الجديدة,New Minya, المنيا,Minya,مدينه",
"324,بني مزار,Bani Mazar, المنيا,Minya,مدينه",
"325,دير مواس,Deir Mawas, المنيا,Minya,مدينه",
"326,سمالوط,Samalout, المنيا,Minya,مدينه",
"327,مدينة المنيا,Minya City, المنيا,Minya,مدينه",
"328,مطاي,Matai, المنيا,Minya,مدينه",
"329,مغاغة,Maghagha, المنيا,Minya,مدينه",
"330,ملوي,wrench, المنيا,Minya,مدينه",
"332,كل الوادي الجديد,Each of the New Valley, الوادي الجديد,the new Valley,مدينه",
"333,الخارجة,Emerging, الوادي الجديد,the new Valley,مدينه",
"334,الداخلة,Dakhla, الوادي الجديد,the new Valley,مدينه",
"335,الفرافرة,Farafra, الوادي الجديد,the new Valley,مدينه",
"336,باريس,Paris, الوادي الجديد,the new Valley,مدينه",
"337,بلاط,Court, الوادي الجديد,the new Valley,مدينه",
"338,مدينة موط,Mut City, الوادي الجديد,the new Valley,مدينه",
"340,كل بني سويف,All Beni Suef, بني سويف,Bani Sweif,مدينه",
"341,إهناسيا,Ahnasia, بني سويف,Bani Sweif,مدينه",
"342,الفشن,Fashn, بني سويف,Bani Sweif,مدينه",
"343,الواسطى,Wasta, بني سويف,Bani Sweif,مدينه",
"344,ببا,PBA, بني سويف,Bani Sweif,مدينه",
"345,بني سويف الجديدة,Beni Suef New, بني سويف,Bani Sweif,مدينه",
"346,سمسطا,Semsta, بني سويف,Bani Sweif,مدينه",
"347,مدينة بني سويف,The city of Beni Suef, بني سويف,Bani Sweif,مدينه",
"348,ناصر,Naser, بني سويف,Bani Sweif,مدينه",
"350,كل بورسعيد,All Port Said, بورسعيد,Port Said,مدينه",
"351,حي الجنوب,South neighborhood, بورسعيد,Port Said,مدينه",
"352,حي الزهور,Flowers neighborhood, بورسعيد,Port Said,مدينه",
"353,حي الشرق,Al Sharq, بورسعيد,Port Said,مدينه",
"354,حي الضواحي,Suburban neighborhood, بورسعيد,Port Said,مدينه",
"355,حي العرب,Arab neighborhood, بورسعيد,Port Said,مدينه",
"356,حي المناخ,Climate neighborhood, بورسعيد,Port Said,مدينه",
"357,مدينة بورفؤاد,City of Port Fouad, بورسعيد,Port Said,مدينه",
"359,كل جنوب سيناء,All South Sinai, جنوب سيناء,South of Sinaa,مدينه",
"360,أبو رديس,Abu Rudeis, جنوب سيناء,South of Sinaa,مدينه",
"361,أبو زنيمة,Abu Zenimah, جنوب سيناء,South of Sinaa,مدينه",
"362,دهب,Dahab, جنوب سيناء,South of Sinaa,مدينه",
"363,رأس سدر,Ras Sidr, جنوب سيناء,South of Sinaa,مدينه",
"364,سانت كاترين,Saint Catherine, جنوب سيناء,South of Sinaa,مدينه",
"365,شرم الشيخ,Sharm El-Shaikh, جنوب سيناء,South of Sinaa,مدينه",
"366,طابا,Taba, جنوب سيناء,South of Sinaa,مدينه",
"367,طور سيناء,Sinai developed, جنوب سيناء,South of Sinaa,مدينه",
"368,نويبع,Nuweiba, جنوب سيناء,South of Sinaa,مدينه",
"370,كل دمياط,All Damietta, دمياط,Damietta,مدينه",
"371,الروضة,Kindergarten, دمياط,Damietta,مدينه",
"372,الزرقا,Zarqa, دمياط,Damietta,مدينه",
"373,السرو,Cypress, دمياط,Damietta,مدينه",
"374,دمياط الجديدة,New Damietta, دمياط,Damietta,مدينه",
"375,رأس البر,Ras, دمياط,Damietta,مدينه",
"376,عزبة البرج,Ezbet El Borg, دمياط,Damietta,مدينه",
"377,فارسكور,Faraskour, دمياط,Damietta,مدينه",
"378,كفر البطيخ,Kafr watermelon, دمياط,Damietta,مدينه",
"379,كفر سعد,Kafr Saad, دمياط,Damietta,مدينه",
"380,مدينة دمياط,Damietta City, دمياط,Damietta,مدينه",
"381,ميت أبوغالب,Mitt Aboghalb, دمياط,Damietta,مدينه",
"383,كل سوهاج,Each Sohag, سوهاج,Sohag,مدينه",
"384,أخميم,Akhmim, سوهاج,Sohag,مدينه",
"385,البلينا,Balyana, سوهاج,Sohag,مدينه",
"386,العسيرات,El-Usayrat, سوهاج,Sohag,مدينه",
"387,المراغة,Maragha, سوهاج,Sohag,مدينه",
"388,المنشاة,Enterprise, سوهاج,Sohag,مدينه",
"389,جرجا,Gerga, سوهاج,Sohag,مدينه",
"390,جهينة,Supervisor, سوهاج,Sohag,مدينه",
"391,دارالسلام,Dar es Salaam, سوهاج,Sohag,مدينه",
"392,ساقلتة,Saqulta, سوهاج,Sohag,مدينه",
"393,طما,Tama, سوهاج,Sohag,مدينه",
"394,طهطا,Tahta, سوهاج,Sohag,مدينه",
"395,مدينة سوهاج,Sohag City, سوهاج,Sohag,مدينه",
"397,كل شمال سيناء,All North Sinai, شمال سيناء,North Sinai,مدينه",
"398,الحسنة,Good, شمال سيناء,North Sinai,مدينه",
"399,الشيخ زويد,Sheikh Zuid, شمال سيناء,North Sinai,مدينه",
"400,العريش,Arish, شمال سيناء,North Sinai,مدينه",
"401,بئر العبد,Bir al-Abed, شمال سيناء,North Sinai,مدينه",
"402,رفح,Rafah, شمال سيناء,North Sinai,مدينه",
"403,نخل,sift, شمال سيناء,North Sinai,مدينه",
"405,كل قنا,Each Qena, قنا,Qena,مدينه",
"406,أبو تشت,Abu Tesht, قنا,Qena,مدينه",
"407,الوقف,Endowment, قنا,Qena,مدينه",
"408,شنا,Shanna, قنا,Qena,مدينه",
"409,فرشوط,Farshout, قنا,Qena,مدينه",
"410,قفط,Qeft, قنا,Qena,مدينه",
"411,قوص,Qus, قنا,Qena,مدينه",
"412,مدينة قنا,Qena City, قنا,Qena,مدينه",
"413,نجع حمادي,Nag Hammadi, قنا,Qena,مدينه",
"414,نقادة,Nakada, قنا,Qena,مدينه",
"416,كل كفر الشيخ,All Kafr El Sheikh, كفر الشيخ,Kafr El Sheikh,مدينه",
"417,البرلس,Borollos, كفر الشيخ,Kafr El Sheikh,مدينه",
"418,الحامول,Hamoul, كفر الشيخ,Kafr El Sheikh,مدينه",
"419,الرياض,Riyadh, كفر الشيخ,Kafr El Sheikh,مدينه",
"420,بيلا,Bella, كفر الشيخ,Kafr El Sheikh,مدينه",
"421,دسوق,Desouk, كفر الشيخ,Kafr El Sheikh,مدينه",
"422,سيدى سالم,Sir Salm, كفر الشيخ,Kafr El Sheikh,مدينه",
"423,فوه,Utter, كفر الشيخ,Kafr El Sheikh,مدينه",
"424,قلين,Qaleen, كفر الشيخ,Kafr El Sheikh,مدينه",
"425,مدينة كفر الشيخ,Kafr El-Sheikh, كفر الشيخ,Kafr El Sheikh,مدينه",
"426,مطوبس,Metobas, كفر الشيخ,Kafr El Sheikh,مدينه",
"428,كل مطروح,All Matrouh, مطروح,Matrouh,مدينه",
"429,الحمام,The bathroom, مطروح,Matrouh,مدينه",
"430,السلوم,Salloum, مطروح,Matrouh,مدينه",
"431,الضبعة,Dabaa, مطروح,Matrouh,مدينه",
"432,العلمين,El Alamein, مطروح,Matrouh,مدينه",
"433,النجيلة,Saling, مطروح,Matrouh,مدينه",
"434,براني,Outboard, مطروح,Matrouh,مدينه",
"435,سيوة,Siwa, مطروح,Matrouh,مدينه",
"436,مرسى مطروح,Marsa Matrouh, مطروح,Matrouh,",
};

            // The id must be a decimal integer, or int.Parse throws FormatException and no cities
            // are returned. Fields 3 to 5 are trimmed to remove the space that follows each comma.
            // Fields 1 and 2 are not trimmed, so they keep any stray spaces. An empty type after
            // trimming becomes null, not "". Fields 2 and 1 are mapped to City_Name and
            // City_Name_Ar by position, so changing the column order in the rows changes which
            // property gets which name.
            var cities = cityRows
                .Select(p => p.Split(','))
                .Select(p => new city
                {
                    City_Id = int.Parse(p[0]),
                    City_Name = p[2],
                    City_Name_Ar = p[1],
                    State_Ar = p[3].Trim(),
                    State_En = p[4].Trim(),
                    City_Type = p[5].Trim().Length == 0 ? null : p[5].Trim(),
 })
                .ToList();
            // ToList has fully built the list before this return. Any FormatException or
            // IndexOutOfRangeException from a bad row therefore surfaces inside this call, not
            // later when the caller enumerates. For an empty type, take the row with id 3, which
            // ends in "Aswan ,": p[4] is "Aswan " and p[5] is "". State_En becomes "Aswan" and
            // City_Type becomes null, as it also does for the last row, id 436.
            return cities;
        }
    }
}
