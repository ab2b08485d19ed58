// Stand-in for the PCLStorage package (IFolder, IFile, FileSystem.Current.LocalStorage) as the data
// sources call it: real files under <ApplicationData>/Acquaint/files; the async methods return
// already-completed tasks, since UI code waits on them on the UI thread.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum ExistenceCheckResult { NotFound, FileExists, FolderExists }

    public enum CreationCollisionOption { OpenIfExists }

    public interface IFile
    {
        Task<string> ReadAllTextAsync();
        Task WriteAllTextAsync(string contents);
    }

    public interface IFolder
    {
        Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default);
        Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default);
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new LocalFileSystem();
    }

    class LocalFileSystem : IFileSystem
    {
        // Resolved on each use, so a changed HOME / XDG_CONFIG_HOME (tests) gets its own folder.
        public IFolder LocalStorage => new LocalFolder(System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Acquaint", "files"));
    }

    class LocalFolder : IFolder
    {
        public LocalFolder(string path) { Path = path; }

        public string Path { get; }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name, CancellationToken cancellationToken = default)
        {
            var p = System.IO.Path.Combine(Path, name);
            return Task.FromResult(File.Exists(p) ? ExistenceCheckResult.FileExists
                : Directory.Exists(p) ? ExistenceCheckResult.FolderExists : ExistenceCheckResult.NotFound);
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default)
        {
            Directory.CreateDirectory(Path);
            var p = System.IO.Path.Combine(Path, desiredName);
            // The one option the data sources pass, OpenIfExists: an existing file is opened as it is.
            if (!File.Exists(p)) File.WriteAllText(p, "");
            return Task.FromResult<IFile>(new LocalFile(p));
        }

        public Task<IFile> GetFileAsync(string name, CancellationToken cancellationToken = default)
        {
            var p = System.IO.Path.Combine(Path, name);
            if (!File.Exists(p))
                throw new FileNotFoundException("File not found: " + p, p);
            return Task.FromResult<IFile>(new LocalFile(p));
        }
    }

    class LocalFile : IFile
    {
        public LocalFile(string path) { Path = path; }

        public string Path { get; }

        public Task<string> ReadAllTextAsync() => Task.FromResult(File.ReadAllText(Path));

        public Task WriteAllTextAsync(string contents)
        {
            // Written to a temporary file then moved over, so a crash never leaves half a file.
            var tmp = Path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(tmp, contents);
            File.Move(tmp, Path, true);
            return Task.CompletedTask;
        }
    }
}
