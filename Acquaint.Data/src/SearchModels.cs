// Lookup types that SeedData_search fills: service categories, blood types, governorates and cities.
namespace Acquaint.Data
{
    /// <summary>
    /// These are plain property bags with no behaviour, and their member names stand as written, so
    /// renaming one changes the names any serializer sees.
    /// </summary>
    public class service
    {
        public int service_id { get; set; }
        public string service_name { get; set; }
        public string service_name_ar { get; set; }
    }

    public class blood_type
    {
        public int blood_type_ID { get; set; }
        public string blood_type_name { get; set; }
    }

    public class state
    {
        public int State_Id { get; set; }
        public string State_Ar { get; set; }
        public int group_Id { get; set; }
        public string image_url { get; set; }
        public string state_type { get; set; }
    }

    /// <summary>
    /// A city carries its state's names as text (State_Ar, State_En) rather than a State_Id, so it
    /// is tied to a state only by those strings.
    /// </summary>
    public class city
    {
        public int City_Id { get; set; }
        public string City_Name { get; set; }
        public string City_Name_Ar { get; set; }
        public string State_Ar { get; set; }
        public string State_En { get; set; }
        public string City_Type { get; set; }
    }
}
