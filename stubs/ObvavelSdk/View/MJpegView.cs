// Stands in for the camera SDK's MJPEG preview classes (com.obvavel.v2.view): MJpegInputStream reads the JPEG frames of a
// multipart/x-mixed-replace response body; MJpegView plays them on a background thread and keeps the latest frame.
using System;
using System.IO;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Com.Obvavel.V2.View
{
    public class MJpegInputStream : IDisposable
    {
        readonly Stream _Source;

        public MJpegInputStream(Stream source)
        {
            _Source = source;
        }

        /// <summary>The next frame, or null at the end of the stream. Each part's headers must carry its Content-Length.</summary>
        public Bitmap ReadFrame()
        {
            int length = -1;
            for (string line; (line = ReadLine()) != null;)
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                else if (line.Length == 0 && length >= 0)
                {
                    var jpeg = new byte[length];
                    for (int read = 0, n; read < length; read += n)
                        if ((n = _Source.Read(jpeg, read, length - read)) <= 0) return null;
                    return BitmapFactory.DecodeByteArray(jpeg, 0, length);
                }
            }
            return null;
        }

        string ReadLine()
        {
            var sb = new StringBuilder();
            for (int b; (b = _Source.ReadByte()) != '\n'; sb.Append((char)b))
                if (b < 0) return null;
            return sb.ToString().TrimEnd('\r');
        }

        public void Close() => _Source.Dispose();
        public void Dispose() => Close();
    }

    [Register("com/obvavel/v2/view/MJpegView")]
    public class MJpegView : Android.Views.View
    {
        readonly object _Gate = new();
        MJpegInputStream _Source;
        volatile bool _Playing;

        public MJpegView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Bitmap LatestFrame { get; private set; }
        public int FrameCount { get; private set; }

        public void SetSource(MJpegInputStream source)
        {
            StopPlay();
            lock (_Gate) { _Source = source; _Playing = true; FrameCount = 0; }
            new Thread(() => Play(source)) { IsBackground = true, Name = "mjpeg-view" }.Start();
        }

        void Play(MJpegInputStream source)
        {
            try
            {
                for (Bitmap frame; _Playing && _Source == source && (frame = source.ReadFrame()) != null;)
                {
                    LatestFrame = frame;
                    FrameCount++;
                    PostInvalidate();
                }
            }
            catch (Exception) { }
            lock (_Gate) if (_Source == source) _Playing = false;
            source.Close();
        }

        public void StopPlay()
        {
            lock (_Gate)
            {
                _Playing = false;
                _Source?.Close();
                _Source = null;
            }
        }

        public override string ToString() =>
            $"{(_Playing ? "playing" : "stopped")}, frames: {FrameCount}" + (LatestFrame != null ? $", {LatestFrame.Width}x{LatestFrame.Height}" : "");
    }
}
