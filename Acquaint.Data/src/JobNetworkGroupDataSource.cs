/*
 * Holds JobNetworkGroup records in a list loaded lazily from jobnetworkgroups.json in local
 * storage. Every public method awaits EnsureInitialized before touching the list. Records are
 * matched by their string id. Each add, remove or successful update serializes the whole list and
 * overwrites the file with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acquaint.Abstractions;
using Acquaint.Data.DataSources;
using Acquaint.Models.Processing;
using Newtonsoft.Json;
using PCLStorage;

namespace Acquaint.Data
{
    public class JobNetworkGroupDataSource : BaseDataSource, IDataSource<JobNetworkGroup, string>
    {
        private readonly IFolder _RootFolder;
        private bool _IsInitialized;
        private List<JobNetworkGroup> _JobNetworkGroups;
        private object jobNetworkGroupDSLock = new object();

        public JobNetworkGroupDataSource()
        {
            _RootFolder = FileSystem.Current.LocalStorage;
        }

        public async Task<IEnumerable<JobNetworkGroup>> GetItems()
        {
            await EnsureInitialized().ConfigureAwait(false);
            // Newest createdAt first; the sequence is evaluated lazily over the live list.
            return await Task.FromResult(_JobNetworkGroups.OrderByDescending(x => x.createdAt)).ConfigureAwait(false);
        }

        public async Task<bool> AddItem(JobNetworkGroup item)
        {
            await EnsureInitialized().ConfigureAwait(false);
            // Appends without looking for an existing id, and always reports true.
            _JobNetworkGroups.Add(item);
            await WriteFile(_RootFolder, "jobnetworkgroups.json", JsonConvert.SerializeObject(_JobNetworkGroups)).ConfigureAwait(false);
            return true;
        }

        public async Task<JobNetworkGroup> GetItem(string id)
        {
            await EnsureInitialized().ConfigureAwait(false);
            // Null when no id matches; SingleOrDefault throws if the id occurs more than once.
            return await Task.FromResult(_JobNetworkGroups.SingleOrDefault(x => x.id == id)).ConfigureAwait(false);
        }

        public async Task<bool> RemoveItem(JobNetworkGroup item)
        {
            await EnsureInitialized().ConfigureAwait(false);
            // Every entry sharing the id is removed, and the file is rewritten even if none
            // matched.
            _JobNetworkGroups.RemoveAll(c => c.id == item.id);
            await WriteFile(_RootFolder, "jobnetworkgroups.json", JsonConvert.SerializeObject(_JobNetworkGroups)).ConfigureAwait(false);
            return true;
        }

        public async Task<bool> UpdateItem(JobNetworkGroup item)
        {
            await EnsureInitialized().ConfigureAwait(false);
            var myIndex = _JobNetworkGroups.FindIndex(a => a.id == item.id);
            // Unknown id: return false with no write.
            if (myIndex < 0)
            {
                return false;
            }
            // Replaces the stored object outright; fields are not merged.
            _JobNetworkGroups[myIndex] = item;
            await WriteFile(_RootFolder, "jobnetworkgroups.json", JsonConvert.SerializeObject(_JobNetworkGroups)).ConfigureAwait(false);
            return true;
        }

        public async Task<bool> HasItems()
        {
            await EnsureInitialized().ConfigureAwait(false);
            return _JobNetworkGroups.Any();
        }

        private async Task Initialize()
        {
            // The file is created when missing so that GetFile below finds it.
            if (!await FileExists(_RootFolder, "jobnetworkgroups.json").ConfigureAwait(false))
            {
                await CreateFile(_RootFolder, "jobnetworkgroups.json").ConfigureAwait(false);
            }
            var file = await GetFile(_RootFolder, "jobnetworkgroups.json").ConfigureAwait(false);
            var fileContents = await GetFileContents(file).ConfigureAwait(false);
            // A blank or new file yields an empty list without deserializing.
            if (string.IsNullOrWhiteSpace(fileContents))
            {
                _JobNetworkGroups = new List<JobNetworkGroup>();
            }
            else
            {
                _JobNetworkGroups = JsonConvert.DeserializeObject<List<JobNetworkGroup>>(fileContents);
            }
            // Set only after the list is assigned, so a failed load leaves the flag false and the
            // next call tries again.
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
