// Part of the Forms platform stand-in: Device.PlatformServices (main thread, timers, sizes) and the system resources Application asks for.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Forms.Host
{
    internal sealed class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;
        internal PlatformServices(MainLoop loop, string platform) { this.loop = loop; RuntimePlatform = platform; }

        public bool IsInvokeRequired => !loop.IsCurrent;
        public string RuntimePlatform { get; }
        /// <summary>
        /// Always Light; a Xamarin.Forms platform reports the device's theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => loop.Enqueue(action);
        public Ticker CreateTicker() => new LoopTicker(loop);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        /// <summary>
        /// Fixed sizes take the place of the platform's font metrics; Medium, Default and any other
        /// value give 14.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Large => 18, _ => 14
        };
        public Color GetNamedColor(string name) => Color.Default;
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }
        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore();
        /// <summary>
        /// Only writes the URI to the Outbox; the platform would open it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Outbox.Write("open: " + uri);
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Enqueue(() =>
            {
                if (!callback()) timer.Dispose();
                else timer.Change(interval, Timeout.InfiniteTimeSpan);
            }), null, interval, Timeout.InfiniteTimeSpan);
        }
        /// <summary>
        /// Only records the request; the application keeps running.
        /// </summary>
        public void QuitApplication() => Outbox.Write("quit requested");
        /// <summary>
        /// A fixed 100x20 for every view and every constraint, where real renderers measure the
        /// native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }

    internal sealed class LoopTicker : Ticker
    {
        readonly MainLoop loop;
        Timer timer;
        internal LoopTicker(MainLoop loop) { this.loop = loop; }
        protected override void EnableTimer() =>
            timer = new Timer(_ => loop.Enqueue(() => SendSignals(Environment.TickCount)), null, 0, 16);
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    /// <summary>The app's isolated storage: a folder under the user's application data (Forms keeps its image cache there).</summary>
    internal sealed class FolderStore : IIsolatedStorageFile
    {
        static readonly string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Acquaint", "forms");
        static string P(string path) => Path.Combine(root, path);
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(P(path)));
            return Task.FromResult<Stream>(new FileStream(P(path), mode, access, share));
        }
    }

    internal sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
