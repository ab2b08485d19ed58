/*
 * View models for the pages. Each raises PropertyChanged so that bindings refresh. The edit view
 * model serializes its Entity to JSON, posts it to the directory service and reports success as a
 * bool.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Acquaint.Util;
using Newtonsoft.Json;

namespace Acquaint.XForms
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        bool isBusy;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value does not change.
        /// </summary>
        public bool IsBusy { get { return isBusy; } set { isBusy = value; OnPropertyChanged(nameof(IsBusy)); } }
    }

    public class AcquaintanceListViewModel : BaseViewModel { }

    public class AcquaintanceDetailViewModel : BaseViewModel
    {
        public AcquaintanceDetailViewModel(Entity entity) { Entity = entity; }
        public Entity Entity { get; }
        /// <summary>
        /// Joins the two coordinate strings with a comma, e.g. "30.03" and "31.22" give
        /// "30.03,31.22"; if both are null the result is ",".
        /// </summary>
        public string Location => Entity.geometry_location_lat + "," + Entity.geometry_location_lng;
    }

    /// <summary>A new entry (entity null) or an existing one; SaveAsync posts it to the directory service.</summary>
    public class AcquaintanceEditViewModel : BaseViewModel
    {
        /// <summary>
        /// A null entity is replaced by a blank Entity, so the edit page's bindings always have a
        /// target.
        /// </summary>
        public AcquaintanceEditViewModel(Entity entity) { Entity = entity ?? new Entity(); }
        public Entity Entity { get; }

        public async Task<bool> SaveAsync()
        {
            IsBusy = true;
            try
            {
                using (var client = new HttpClient())
                {
                    // Every Entity property is serialized, including id and count, which are 0 for
                    // a new entry.
                    var body = new StringContent(JsonConvert.SerializeObject(Entity), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(Settings.DirectoryURL + "/wp-json/wp/v2/entity/", body);
                    // True only for a 2xx status.
                    return response.IsSuccessStatusCode;
                }
            }
            catch (HttpRequestException)
            {
                // Only HttpRequestException is turned into false; other exceptions, such as the
                // TaskCanceledException from a timeout, reach the caller.
                return false;
            }
            finally
            {
                // Runs on every path, so IsBusy is cleared after success, failure or an exception.
                IsBusy = false;
            }
        }
    }
}
