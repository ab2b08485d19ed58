// Stands in for Xamarin.FFImageLoading (FFImageLoading, .Views, .Work, .Cache, .Transformations): loads files, compiled
// resources and URLs into ImageViewAsync, with a real memory cache and a disk cache (with duration) under the app data folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Host;
using FFImageLoading.Cache;
using FFImageLoading.Views;
using FFImageLoading.Work;

namespace FFImageLoading.Work
{
    public enum ImageSource { Filepath, Url, ApplicationBundle, CompiledResource, Zip }
    public interface ITransformation { Bitmap Transform(Bitmap source); string Key { get; } }

    public class TaskParameter
    {
        internal readonly ImageSource Source;
        internal readonly string Path;
        internal readonly TimeSpan? CacheDuration;
        internal readonly List<ITransformation> Transformations = new List<ITransformation>();
        internal Action<Exception> OnError;
        internal string Placeholder;
        internal TaskParameter(ImageSource source, string path, TimeSpan? duration) { Source = source; Path = path; CacheDuration = duration; }

        /// <summary>
        /// The source argument is ignored in this stub: the placeholder is only recorded and later
        /// shown as a "placeholder:" label, whereas FFImageLoading loads the placeholder image from
        /// the given source.
        /// </summary>
        public TaskParameter LoadingPlaceholder(string path, ImageSource source = ImageSource.Filepath) { Placeholder = path; return this; }
        public TaskParameter Transform(ITransformation transformation) { Transformations.Add(transformation); return this; }
        public TaskParameter Error(Action<Exception> action) { OnError = action; return this; }
        public Task IntoAsync(ImageViewAsync view) => ImageService.Instance.Load(this, view);
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType { Memory, Disk, All }
}

namespace FFImageLoading.Views
{
    public class ImageViewAsync : Android.Widget.ImageView
    {
        public ImageViewAsync(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        internal void Show(string source, Bitmap bitmap) => ImageSource = source + (bitmap != null ? " " + bitmap.Width + "x" + bitmap.Height : "");
    }
}

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public string Key => "circle";
        public Bitmap Transform(Bitmap source)
        {
            int size = Math.Min(source.Width, source.Height);
            var dst = new SkiaSharp.SKBitmap(size, size);
            using (var canvas = new SkiaSharp.SKCanvas(dst))
            using (var path = new SkiaSharp.SKPath())
            {
                canvas.Clear(SkiaSharp.SKColors.Transparent);
                path.AddCircle(size / 2f, size / 2f, size / 2f);
                canvas.ClipPath(path, antialias: true);
                canvas.DrawBitmap(source.Sk, (size - source.Width) / 2f, (size - source.Height) / 2f);
            }
            return new Bitmap(dst);
        }
    }
}

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        /// <summary>
        /// This memory cache has no size limit, unlike FFImageLoading's size-limited cache: a
        /// decoded bitmap stays until InvalidateCacheAsync clears the memory cache.
        /// </summary>
        readonly ConcurrentDictionary<string, Bitmap> memory = new ConcurrentDictionary<string, Bitmap>();
        static readonly TimeSpan DefaultDuration = TimeSpan.FromDays(30);

        static string DiskDir
        {
            get
            {
                var d = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Acquaint", "image_cache");
                Directory.CreateDirectory(d);
                return d;
            }
        }

        public TaskParameter LoadFile(string path) => new TaskParameter(ImageSource.Filepath, path, null);
        public TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null) => new TaskParameter(ImageSource.Url, url, cacheDuration);
        public TaskParameter LoadCompiledResource(string resourceName) => new TaskParameter(ImageSource.CompiledResource, resourceName, null);

        /// <summary>Empties the memory cache, the disk cache or both.</summary>
        public Task InvalidateCacheAsync(CacheType cacheType)
        {
            if (cacheType == CacheType.Memory || cacheType == CacheType.All) memory.Clear();
            if (cacheType == CacheType.Disk || cacheType == CacheType.All)
                foreach (var f in Directory.GetFiles(DiskDir)) File.Delete(f);
            return Task.CompletedTask;
        }

        internal async Task Load(TaskParameter p, ImageViewAsync view)
        {
            var key = p.Source + ":" + p.Path + string.Concat(p.Transformations.ConvertAll(t => ";" + t.Key));
            string label = p.Source == ImageSource.Url ? "url:" + p.Path : p.Source == ImageSource.CompiledResource ? "drawable/" + p.Path : "file:" + p.Path;
            if (p.Placeholder != null) view.Show("placeholder:" + p.Placeholder, null);
            try
            {
                if (!memory.TryGetValue(key, out var bitmap))
                {
                    var raw = p.Source == ImageSource.Url ? await Task.Run(() => LoadUrlBytes(p.Path, p.CacheDuration ?? DefaultDuration)) : null;
                    bitmap = await Task.Run(() =>
                        p.Source == ImageSource.Url ? BitmapFactory.DecodeByteArray(raw, 0, raw.Length)
                        : p.Source == ImageSource.CompiledResource ? BitmapFactory.DecodeResource(null, ResourceTable.Id("drawable", p.Path))
                        : BitmapFactory.DecodeFile(p.Path));
                    if (bitmap == null) throw new InvalidOperationException("cannot decode image " + p.Path);
                    foreach (var t in p.Transformations) bitmap = t.Transform(bitmap);
                    memory[key] = bitmap;
                }
                view.Show(label, bitmap);
            }
            catch (Exception e)
            {
                view.Show("error:" + label, null);
                p.OnError?.Invoke(e);
            }
        }

        static byte[] LoadUrlBytes(string url, TimeSpan duration)
        {
            var file = System.IO.Path.Combine(DiskDir, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))));
            if (File.Exists(file) && DateTime.UtcNow - File.GetLastWriteTimeUtc(file) < duration) return File.ReadAllBytes(file);
            MainLoop.Instance?.BeginBusy();
            try
            {
                var bytes = http.GetByteArrayAsync(url).GetAwaiter().GetResult();
                File.WriteAllBytes(file, bytes);
                return bytes;
            }
            finally { MainLoop.Instance?.EndBusy(); }
        }
    }
}
