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

    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }

    public interface IFile
    {
        string Name { get; }
        string Path { get; }
        Task<string> ReadAllTextAsync();
        Task WriteAllTextAsync(string contents);
    }

    public interface IFolder
    {
        string Name { get; }
        string Path { get; }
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

        public string Name => System.IO.Path.GetFileName(Path);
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
            if (File.Exists(p))
            {
                switch (option)
                {
                    case CreationCollisionOption.FailIfExists:
                        throw new IOException("File already exists: " + p);
                    case CreationCollisionOption.OpenIfExists:
                        return Task.FromResult<IFile>(new LocalFile(p));
                    case CreationCollisionOption.GenerateUniqueName:
                        var stem = System.IO.Path.GetFileNameWithoutExtension(desiredName);
                        var ext = System.IO.Path.GetExtension(desiredName);
                        for (int i = 2; File.Exists(p); i++)
                            p = System.IO.Path.Combine(Path, stem + " (" + i + ")" + ext);
                        break;
                }
            }
            File.WriteAllText(p, "");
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

        public string Name => System.IO.Path.GetFileName(Path);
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
