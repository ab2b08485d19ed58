/*
 * Contract to load locations, list them all, report whether they are loaded, and fetch one by
 * integer ID.
 */
using System.Threading.Tasks;
using Acquaint.Models.Location;
using System.Collections.Generic;

namespace Acquaint.Native.Droid.WebServices
{
    public interface ILocationService
    {
        Task<bool> LoadLocations();
        Task<List<Location>> GetAllLocations();
        Task<bool> IsLoaded();
        Task<Location> GetLocation(int locationID);
    }
}
