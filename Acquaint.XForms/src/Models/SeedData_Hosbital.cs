using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace Acquaint.Data
{
    public class Hosbital
    {
        public string Hosbital_Name { get; set; }
        public Position Postion { get; set; }
    }

    /// <summary>Hospitals compiled into the app, pinned near the user without asking the directory service.</summary>
    public static class SeedData_Hosbital
    {
        /// <summary>The key is not used: every seeded hospital is returned.</summary>
        public static IList<Hosbital> Get_Hosbital(string key)
        {
            return new List<Hosbital>
            {
                new Hosbital { Hosbital_Name = "مستشفى القصر العيني", Postion = new Position(30.0312, 31.2289) },
                new Hosbital { Hosbital_Name = "مستشفى الدمرداش", Postion = new Position(30.0747, 31.2769) },
                new Hosbital { Hosbital_Name = "مستشفى الهلال الأحمر", Postion = new Position(30.0561, 31.2422) },
                new Hosbital { Hosbital_Name = "مستشفى الشيخ زايد", Postion = new Position(30.0131, 30.9719) },
            };
        }
    }
}
