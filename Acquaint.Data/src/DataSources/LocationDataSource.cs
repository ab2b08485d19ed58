/*
 * Keeps all Location records in an in-memory list that is loaded once, on the first call, from
 * locations.json in the app's local storage. The whole list is rewritten to that file as JSON
 * after each add, remove or successful update. Every public method first awaits EnsureInitialized,
 * so _Locations is not read before Initialize has assigned it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acquaint.Abstractions;
using Acquaint.Models.Location;
using Newtonsoft.Json;
using PCLStorage;

namespace Acquaint.Data.DataSources
{
	public class LocationDataSource : BaseDataSource, IDataSource<Location, int>
	{
		private readonly IFolder _RootFolder;
		private bool _IsInitialized;
		private List<Location> _Locations;

		public LocationDataSource()
		{
			_RootFolder = FileSystem.Current.LocalStorage;
		}

		public async Task<IEnumerable<Location>> GetItems()
		{
			await EnsureInitialized().ConfigureAwait(false);
			// Returns the list ordered by name, Z to A, as a deferred LINQ sequence over the live
			// list.
			return await Task.FromResult(_Locations.OrderByDescending(x => x.name)).ConfigureAwait(false);
		}

		public async Task<bool> AddItem(Location item)
		{
			await EnsureInitialized().ConfigureAwait(false);
			// Appends without checking whether the id is already present.
			_Locations.Add(item);
			await WriteFile(_RootFolder, "locations.json", JsonConvert.SerializeObject(_Locations)).ConfigureAwait(false);
			return true;
		}

		public async Task<Location> GetItem(int id)
		{
			await EnsureInitialized().ConfigureAwait(false);
			// Yields null when no id matches; SingleOrDefault throws if two entries share the id.
			return await Task.FromResult(_Locations.SingleOrDefault(x => x.id == id)).ConfigureAwait(false);
		}

		public async Task<bool> RemoveItem(Location item)
		{
			await EnsureInitialized().ConfigureAwait(false);
			_Locations.RemoveAll(c => c.id == item.id);
			await WriteFile(_RootFolder, "locations.json", JsonConvert.SerializeObject(_Locations)).ConfigureAwait(false);
			return true;
		}

		public async Task<bool> UpdateItem(Location item)
		{
			await EnsureInitialized().ConfigureAwait(false);
			var myIndex = _Locations.FindIndex(a => a.id == item.id);
			// An unknown id returns false and leaves the file untouched.
			if (myIndex < 0)
			{
				return false;
			}
			_Locations[myIndex] = item;
			await WriteFile(_RootFolder, "locations.json", JsonConvert.SerializeObject(_Locations)).ConfigureAwait(false);
			return true;
		}

		public async Task<bool> HasItems()
		{
			await EnsureInitialized().ConfigureAwait(false);
			return _Locations.Any();
		}

		private async Task Initialize()
		{
			if (!await FileExists(_RootFolder, "locations.json").ConfigureAwait(false))
			{
				await CreateFile(_RootFolder, "locations.json").ConfigureAwait(false);
			}
			var file = await GetFile(_RootFolder, "locations.json").ConfigureAwait(false);
			var fileContents = await GetFileContents(file).ConfigureAwait(false);
			// A file that was just created, or is blank, gives an empty list without calling the
			// deserializer.
			if (string.IsNullOrWhiteSpace(fileContents))
			{
				_Locations = new List<Location>();
			}
			else
			{
				_Locations = JsonConvert.DeserializeObject<List<Location>>(fileContents);
			}
			_IsInitialized = true;
		}

		private async Task EnsureInitialized()
		{
			if (!_IsInitialized)
			{
				await Initialize().ConfigureAwait(false);
			}
		}
	}
}
