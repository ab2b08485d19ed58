/*
 * Caches the organisation's locations in a local data source for offline use. LoadLocations
 * downloads the full list and upserts each entry. The getters read only from the local store, and
 * IsLoaded reports whether anything has been cached.
 */
using System;
using System.Collections.Generic;
using Acquaint.Native.Droid.WebService;
using Acquaint.Native.Droid.WebServices;
using Acquaint.Abstractions;
using Acquaint.Models;
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Android.Util;
using Acquaint.Models.Location;

namespace Acquaint.Native.Droid.WebServices
{
    public class LocationService : BaseService, ILocationService
    {
        private IDataSource<Location, int> _LocationDataSource;

        public LocationService() : base()
        {

        }

        /// <summary>
        /// The upsert relies on UpdateItem returning false for an unknown location, which is then
        /// added. A failed request or store call returns false, and locations written before the
        /// failure stay cached. Locations missing from the server's list are not removed.
        /// </summary>
        public async Task<bool> LoadLocations()
        {
            try
            {
                
                var locations = await Get<List<Location>>($"/getAllOrganisationLocations");
                var dataSource = GetLocationDataSource();
                foreach (Location l in locations)
                {
                    if (!await dataSource.UpdateItem(l))
                    {
                        await dataSource.AddItem(l);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the stored items into a new list.
        /// </summary>
        public async Task<List<Location>> GetAllLocations()
        {
            var all = await GetLocationDataSource().GetItems();
            var list = new List<Location>();
            foreach (Location l in all)
            {
                list.Add(l);
            }
            return list;
        }

        public async Task<Location> GetLocation(int locationID)
        {
            return await GetLocationDataSource().GetItem(locationID);
        }
        
        public async Task<Boolean> IsLoaded()
        {
            return await GetLocationDataSource().HasItems();
        }

        /// <summary>
        /// Resolved from the service locator on first use and cached.
        /// </summary>
        private IDataSource<Location, int> GetLocationDataSource()
        {
            if (_LocationDataSource == null)
            {
                _LocationDataSource = ServiceLocator.Current.GetInstance<IDataSource<Location, int>>();
            }
            return _LocationDataSource;
        }
    }
}
