/*
 * Async wrappers over a PCLStorage folder, shared by the JSON-file data sources: check that a file
 * exists, create or open it, fetch it, and read or overwrite all of its text. Each await uses
 * ConfigureAwait(false), so continuations need not resume on the caller's context.
 */
using System.Threading.Tasks;
using PCLStorage;

namespace Acquaint.Data.DataSources
{
	public class BaseDataSource
	{
		public BaseDataSource()
		{
			
		}

		protected static async Task<bool> FileExists(IFolder folder, string fileName)
		{
			return await Task.FromResult(await folder.CheckExistsAsync(fileName).ConfigureAwait(false) == ExistenceCheckResult.FileExists).ConfigureAwait(false);
		}

		protected static async Task<IFile> CreateFile(IFolder folder, string fileName)
		{
			return await folder.CreateFileAsync(fileName, CreationCollisionOption.OpenIfExists).ConfigureAwait(false);
		}

		protected static async Task<IFile> GetFile(IFolder folder, string fileName)
		{
			return await folder.GetFileAsync(fileName).ConfigureAwait(false);
		}

		/// <summary>
		/// Looks the file up with GetFile, not CreateFile, so callers create it first, as each data
		/// source's Initialize does.
		/// </summary>
		protected static async Task WriteFile(IFolder folder, string fileName, string fileContents)
		{
			var file = await GetFile(folder, fileName).ConfigureAwait(false);
			await file.WriteAllTextAsync(fileContents).ConfigureAwait(false);
		}

		protected static async Task<string> GetFileContents(IFile file)
		{
			return await file.ReadAllTextAsync().ConfigureAwait(false);
		}
	}
}
