/*
 * Stores Job records keyed by tmpID in memory, loading them on first use from jobs.json in local
 * storage and rewriting the whole file as JSON after each change. Add, update and remove change
 * the list and serialize it while holding jobDSLock, so the text that is written reflects one
 * state of the list. _JobTmpIDs mirrors the tmpIDs in the list: it is rebuilt on load and kept in
 * step by add and remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acquaint.Abstractions;
using Acquaint.Data.DataSources;
using Acquaint.Models.Job;
using Newtonsoft.Json;
using PCLStorage;

namespace Acquaint.Data
{
    public class JobDataSource : BaseDataSource, IDataSource<Job, string>
    {
        private readonly IFolder _RootFolder;
        private bool _IsInitialized;
        /// <summary>
        /// Set of the tmpIDs in _Jobs. Update needs no change to it, because it replaces an entry
        /// that has the same tmpID.
        /// </summary>
        private HashSet<string> _JobTmpIDs;
        private List<Job> _Jobs;
        private object jobDSLock = new object();

        public JobDataSource()
        {
            _RootFolder = FileSystem.Current.LocalStorage;
        }      

        public async Task<IEnumerable<Job>> GetItems()
        {
            await EnsureInitialized().ConfigureAwait(false);
            // Earliest due date first.
            return await Task.FromResult(_Jobs.OrderBy(x => x.dueDate)).ConfigureAwait(false);
        }

        public async Task<Job> GetItem(string id)
        {
            await EnsureInitialized().ConfigureAwait(false);
            // Looks up by tmpID, the device-side key, not by the numeric server id; returns null
            // when absent.
            return await Task.FromResult(_Jobs.SingleOrDefault(x=>x.tmpID.Equals(id))).ConfigureAwait(false);
        }

        public async Task<bool> AddItem(Job item)
        {
            await EnsureInitialized().ConfigureAwait(false);
            string json;
            lock (jobDSLock)
            {
                // If a job with this tmpID is already stored, the call returns true with nothing
                // changed or written, so adding the same job twice keeps one copy.
                foreach (var job in _Jobs)
                {
                    if (job.tmpID.Equals(item.tmpID))
                    {
                        return true;
                    }
                }
                _Jobs.Add(item);
                _JobTmpIDs.Add(item.tmpID);
                json = JsonConvert.SerializeObject(_Jobs);
            }
            // The list is serialized inside the lock; the write happens outside it, because
            // awaiting inside a lock block is not allowed.
            await WriteFile(_RootFolder, "jobs.json", json).ConfigureAwait(false);
            return true;
        }

        public async Task<bool> UpdateItem(Job item)
        {
            await EnsureInitialized().ConfigureAwait(false);
            string json;
            lock (jobDSLock)
            {
                var myIndex = _Jobs.FindIndex(a => a.tmpID == item.tmpID);
                if (myIndex < 0)
                {
                    // No entry with this tmpID: return false before anything is serialized or
                    // written.
                    return false;
                }
                _Jobs[myIndex] = item;
                json = JsonConvert.SerializeObject(_Jobs);
            }
            await WriteFile(_RootFolder, "jobs.json", json).ConfigureAwait(false);
            return true;
        }

        public async Task<bool> RemoveItem(Job item)
        {
            await EnsureInitialized().ConfigureAwait(false);
            string json;
            lock (jobDSLock)
            {
                // Removes every entry with the tmpID and returns true even when none matched.
                _Jobs.RemoveAll(c => c.tmpID.Equals(item.tmpID));
                _JobTmpIDs.Remove(item.tmpID);
                json = JsonConvert.SerializeObject(_Jobs);
            }
            await WriteFile(_RootFolder, "jobs.json", json).ConfigureAwait(false);
            return true;
        }

        public async Task<bool> HasItems()
        {
            await EnsureInitialized().ConfigureAwait(false);
            return _Jobs.Count() != 0;
        }

        private async Task Initialize()
        {
            if (!await FileExists(_RootFolder, "jobs.json").ConfigureAwait(false))
            {
                await CreateFile(_RootFolder, "jobs.json").ConfigureAwait(false);
            }
            var file = await GetFile(_RootFolder, "jobs.json").ConfigureAwait(false);
            var fileContents = await GetFileContents(file).ConfigureAwait(false);
            // An empty or blank file starts both the list and the set empty.
            if (string.IsNullOrWhiteSpace(fileContents))
            {
                _Jobs = new List<Job>();
                _JobTmpIDs = new HashSet<string>();
            }
            else
            {
                _Jobs = JsonConvert.DeserializeObject<List<Job>>(fileContents);
                _JobTmpIDs = new HashSet<string>();
                // Rebuilds the set from the loaded jobs; duplicate tmpIDs in the file collapse to
                // one set entry.
                foreach (var a in _Jobs)
                {
                    _JobTmpIDs.Add(a.tmpID);
                }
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
